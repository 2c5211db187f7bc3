// Stand-in for the Welririx database (Welririx.Core.Data): an in-memory store of tables and rows, one per process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Welririx.Core.Data
{
    /// <summary>The process's database: named tables of records, with snapshot transactions.</summary>
    public sealed class Database
    {
        private static readonly Database m_Current = new Database();
        private readonly Dictionary<string, DataTableStore> m_Tables = new Dictionary<string, DataTableStore>(StringComparer.OrdinalIgnoreCase);
        private readonly Stack<Dictionary<string, DataTableStore>> m_Snapshots = new Stack<Dictionary<string, DataTableStore>>();

        /// <summary>The one database of the process.</summary>
        public static Database Current { get { return m_Current; } }

        /// <summary>Empties every table and drops open transactions.</summary>
        public static void Reset()
        {
            m_Current.m_Tables.Clear();
            m_Current.m_Snapshots.Clear();
        }

        /// <summary>The table of that name, created on first use.</summary>
        public DataTableStore Table(string p_Name)
        {
            DataTableStore l_Table;
            if (!m_Tables.TryGetValue(p_Name, out l_Table))
            {
                l_Table = new DataTableStore(p_Name);
                m_Tables.Add(p_Name, l_Table);
            }
            return l_Table;
        }

        /// <summary>The value a CommonID "Table.Column[.Column...]" names in a record of that table.</summary>
        public object Resolve(Record p_Record, string p_CommonId)
        {
            int l_Dot = p_CommonId.IndexOf('.');
            return l_Dot < 0 ? null : p_Record.Follow(p_CommonId.Substring(l_Dot + 1));
        }

        /// <summary>Keeps a snapshot of every table; RollBackTransaction returns to it.</summary>
        public Result BeginTransaction()
        {
            m_Snapshots.Push(m_Tables.ToDictionary(p => p.Key, p => p.Value.Copy(), StringComparer.OrdinalIgnoreCase));
            return Result.Success;
        }

        /// <summary>Keeps the changes made since BeginTransaction.</summary>
        public Result CommitTransaction()
        {
            if (m_Snapshots.Count == 0) return NoTransaction();
            m_Snapshots.Pop();
            return Result.Success;
        }

        /// <summary>Restores the tables as they were at BeginTransaction.</summary>
        public Result RollBackTransaction()
        {
            if (m_Snapshots.Count == 0) return NoTransaction();
            Dictionary<string, DataTableStore> l_Snapshot = m_Snapshots.Pop();
            m_Tables.Clear();
            foreach (KeyValuePair<string, DataTableStore> l_Pair in l_Snapshot) m_Tables.Add(l_Pair.Key, l_Pair.Value);
            return Result.Success;
        }

        private Result NoTransaction()
        {
            return new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, "No transaction is open.");
        }
    }

    /// <summary>One table: records by key; new keys start at 2 (1 means "not defined").</summary>
    public sealed class DataTableStore
    {
        private readonly SortedDictionary<int, Record> m_Rows = new SortedDictionary<int, Record>();
        private int m_NextKey = 2;

        public DataTableStore(string p_Name)
        {
            Name = p_Name;
        }

        public string Name { get; private set; }

        /// <summary>The stored records in key order (write changes back with Update).</summary>
        public IEnumerable<Record> Records { get { return m_Rows.Values; } }

        /// <summary>The record with that key, or null.</summary>
        public Record Find(int p_Key)
        {
            Record l_Record;
            return m_Rows.TryGetValue(p_Key, out l_Record) ? l_Record : null;
        }

        /// <summary>Stores a copy of the record; keeps a free key > 1 it already has, else assigns the next key. Returns the key.</summary>
        public int Insert(Record p_Record)
        {
            if (p_Record.Key <= 1 || m_Rows.ContainsKey(p_Record.Key)) p_Record.Key = m_NextKey;
            m_NextKey = Math.Max(m_NextKey, p_Record.Key + 1);
            p_Record.Table = Name;
            m_Rows[p_Record.Key] = p_Record.Copy();
            return p_Record.Key;
        }

        /// <summary>Replaces the stored record that has the record's key.</summary>
        public void Update(Record p_Record)
        {
            p_Record.Table = Name;
            m_Rows[p_Record.Key] = p_Record.Copy();
        }

        /// <summary>Removes a record; false when there was none.</summary>
        public bool Delete(int p_Key)
        {
            return m_Rows.Remove(p_Key);
        }

        internal DataTableStore Copy()
        {
            DataTableStore l_Copy = new DataTableStore(Name) { m_NextKey = m_NextKey };
            foreach (Record l_Record in m_Rows.Values) l_Copy.m_Rows.Add(l_Record.Key, l_Record.Copy());
            return l_Copy;
        }
    }

    /// <summary>A row: a key and column values; a reference to another row is a <see cref="RecordRef"/>.</summary>
    public class Record
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public Record(string p_Table)
        {
            Table = p_Table;
        }

        public int Key { get; set; }
        public string Table { get; internal set; }

        /// <summary>A column's value; null when absent.</summary>
        public object this[string p_Column]
        {
            get { object l_Value; return m_Values.TryGetValue(p_Column, out l_Value) ? l_Value : null; }
            set { m_Values[p_Column] = value; }
        }

        public IEnumerable<string> Columns { get { return m_Values.Keys; } }

        public Record Copy()
        {
            Record l_Copy = new Record(Table) { Key = Key };
            foreach (KeyValuePair<string, object> l_Pair in m_Values) l_Copy.m_Values.Add(l_Pair.Key, l_Pair.Value);
            return l_Copy;
        }

        /// <summary>The value of a dotted column path ("Scheme.Group.Code"), following references; a "...Key" column
        /// that is not stored names the record's key. Null when a step is missing.</summary>
        public object Follow(string p_Path)
        {
            Record l_Record = this;
            string[] l_Steps = p_Path.Split('.');
            for (int l_Index = 0; ; l_Index++)
            {
                object l_Value = l_Record[l_Steps[l_Index]];
                if (l_Value == null && !l_Record.m_Values.ContainsKey(l_Steps[l_Index])
                    && l_Steps[l_Index].EndsWith("Key", StringComparison.OrdinalIgnoreCase))
                {
                    l_Value = l_Record.Key;
                }
                if (l_Index == l_Steps.Length - 1) return l_Value;
                RecordRef l_Ref = l_Value as RecordRef;
                l_Record = l_Ref == null ? null : Database.Current.Table(l_Ref.Table).Find(l_Ref.Key);
                if (l_Record == null) return null;
            }
        }
    }

    /// <summary>A stored reference to a row of another table; it compares with an int by its key.</summary>
    public sealed class RecordRef
    {
        public RecordRef(string p_Table, int p_Key)
        {
            Table = p_Table;
            Key = p_Key;
        }

        public string Table { get; private set; }
        public int Key { get; private set; }

        public override string ToString()
        {
            return Key.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>How stored values compare: references and components by key, text case-insensitively, 'N' = "N",
    /// numbers, dates and booleans by value, null = "".</summary>
    public static class DataValues
    {
        public static bool Equal(object p_Left, object p_Right)
        {
            return Compare(p_Left, p_Right) == 0;
        }

        /// <summary>Orders two values; null when they cannot be ordered (a null against a value).</summary>
        public static int? Compare(object p_Left, object p_Right)
        {
            object l_Left = Plain(p_Left), l_Right = Plain(p_Right);
            if (l_Left == null || l_Right == null)
            {
                return (l_Left ?? "").Equals(l_Right ?? "") ? 0 : (int?)null;
            }
            if (l_Left is bool || l_Right is bool)
            {
                return Converter.CastToBool(l_Left).CompareTo(Converter.CastToBool(l_Right));
            }
            DateTime l_LeftDate, l_RightDate;
            if ((l_Left is DateTime || l_Right is DateTime) && ToDate(l_Left, out l_LeftDate) && ToDate(l_Right, out l_RightDate))
            {
                return l_LeftDate.CompareTo(l_RightDate);
            }
            if (l_Left is Enum && IsNumber(l_Right)) l_Left = Convert.ToInt32(l_Left);
            if (l_Right is Enum && IsNumber(l_Left)) l_Right = Convert.ToInt32(l_Right);
            decimal l_LeftNumber, l_RightNumber;
            if ((IsNumber(l_Left) || IsNumber(l_Right)) && ToNumber(l_Left, out l_LeftNumber) && ToNumber(l_Right, out l_RightNumber))
            {
                return l_LeftNumber.CompareTo(l_RightNumber);
            }
            return string.Compare(Converter.CastToString(l_Left), Converter.CastToString(l_Right), StringComparison.OrdinalIgnoreCase);
        }

        private static object Plain(object p_Value)
        {
            if (p_Value is RecordRef) return ((RecordRef)p_Value).Key;
            if (p_Value is IComponent) return Converter.CastToInt(((IComponent)p_Value).PrimaryKey);
            if (p_Value is char) return p_Value.ToString();
            return p_Value is DBNull ? null : p_Value;
        }

        private static bool IsNumber(object p_Value)
        {
            return p_Value is int || p_Value is long || p_Value is short || p_Value is byte || p_Value is decimal
                || p_Value is double || p_Value is float;
        }

        private static bool ToNumber(object p_Value, out decimal p_Number)
        {
            return decimal.TryParse(Converter.CastToString(p_Value), NumberStyles.Number, CultureInfo.InvariantCulture, out p_Number);
        }

        private static bool ToDate(object p_Value, out DateTime p_Date)
        {
            if (p_Value is DateTime)
            {
                p_Date = (DateTime)p_Value;
                return true;
            }
            return DateTime.TryParse(Converter.CastToString(p_Value), CultureInfo.InvariantCulture, DateTimeStyles.None, out p_Date);
        }
    }
}

namespace Welririx.Core.Data.Paging
{
    /// <summary>A paged data source that can reload its current page.</summary>
    public interface IPager
    {
        void RefreshPage();
    }
}
