// Stand-in for the Welririx business component base (Welririx.Core.Business): a component kept as one row of its table.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Data;
using Welririx.Security;

namespace Welririx.Core.Business
{
    // the namespace Welririx.Database (imported by the module) hides the class Database inside namespace Welririx
    using Database = Welririx.Core.Data.Database;

    /// <summary>A component whose properties are the columns of one record of its table; key 0 when new.</summary>
    public abstract class BusinessComponent : IComponent, IReadOnlyComponent
    {
        internal int m_Key;
        private Record m_Values;
        private readonly Dictionary<string, BusinessComponent> m_References = new Dictionary<string, BusinessComponent>(StringComparer.OrdinalIgnoreCase);

        protected BusinessComponent(string p_TableName)
        {
            TableName = p_TableName;
            m_Values = new Record(p_TableName);
        }

        public string TableName { get; private set; }
        public IUser CurrentUser { get; set; }

        /// <summary>The record key (an int); 0 when new.</summary>
        public virtual object PrimaryKey
        {
            get { return m_Key; }
            set { m_Key = Converter.CastToInt(value); }
        }

        protected int Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        /// <summary>The columns that identify a record for LoadByID.</summary>
        protected virtual string[] IDColumns { get { return new string[0]; } }

        /// <summary>A column's value; a held reference gives its RecordRef.</summary>
        protected object GetValue(string p_Column)
        {
            BusinessComponent l_Reference;
            return m_References.TryGetValue(p_Column, out l_Reference) ? RefTo(l_Reference) : m_Values[p_Column];
        }

        /// <summary>A column's value converted to T; default(T) when unset ("" for a string).</summary>
        protected T GetValue<T>(string p_Column)
        {
            object l_Value = GetValue(p_Column);
            Type l_Type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (l_Value is T) return (T)l_Value;
            if (typeof(T) == typeof(string)) return (T)(object)Converter.CastToString(l_Value);
            if (l_Value == null || "".Equals(l_Value)) return default(T);
            if (l_Type == typeof(int)) return (T)(object)Converter.CastToInt(l_Value);
            if (l_Type == typeof(decimal)) return (T)(object)Converter.CastToDecimal(l_Value);
            if (l_Type == typeof(bool)) return (T)(object)Converter.CastToBool(l_Value);
            if (l_Type.IsEnum) return (T)(l_Value is string ? Enum.Parse(l_Type, (string)l_Value, true) : Enum.ToObject(l_Type, Converter.CastToInt(l_Value)));
            return (T)Convert.ChangeType(l_Value, l_Type, System.Globalization.CultureInfo.InvariantCulture);
        }

        protected void SetValue(string p_Column, object p_Value)
        {
            m_Values[p_Column] = p_Value;
            BusinessComponent l_Reference;
            if (m_References.TryGetValue(p_Column, out l_Reference)) Sync(p_Column, l_Reference);
        }

        /// <summary>The component a reference column points at, created on first use and loaded by the stored key;
        /// saved as a RecordRef (null when its key is &lt;= 1).</summary>
        protected T GetReference<T>(string p_Column) where T : BusinessComponent, new()
        {
            BusinessComponent l_Reference;
            if (!m_References.TryGetValue(p_Column, out l_Reference))
            {
                l_Reference = new T { CurrentUser = CurrentUser };
                Sync(p_Column, l_Reference);
                m_References.Add(p_Column, l_Reference);
            }
            return (T)l_Reference;
        }

        /// <summary>The stored records of a table.</summary>
        protected IEnumerable<Record> Rows(string p_Table)
        {
            return Database.Current.Table(p_Table).Records;
        }

        /// <summary>Business rules checked by Add and Update before writing.</summary>
        protected virtual Result Validate(bool p_Adding)
        {
            return Result.Success;
        }

        /// <summary>Called after Add or Update wrote the record.</summary>
        protected virtual Result OnSaved()
        {
            return Result.Success;
        }

        /// <summary>Clears values, references and key.</summary>
        public virtual Result Clear()
        {
            m_Key = 0;
            m_Values = new Record(TableName);
            foreach (BusinessComponent l_Reference in m_References.Values) l_Reference.Clear();
            return Result.Success;
        }

        public virtual Result Load()
        {
            return LoadByKey();
        }

        /// <summary>Loads the record of PrimaryKey; NoDataFound (values cleared, key kept) when there is none.</summary>
        public virtual Result LoadByKey()
        {
            Record l_Record = m_Key > 1 ? Database.Current.Table(TableName).Find(m_Key) : null;
            if (l_Record == null)
            {
                int l_Key = m_Key;
                Clear();
                m_Key = l_Key;
                return Result.NoDataFound;
            }
            Fill(l_Record);
            return Result.Success;
        }

        /// <summary>Loads the record whose IDColumns hold this component's values; NoDataFound (key 0) when there is none.</summary>
        public virtual Result LoadByID()
        {
            Record l_Values = Snapshot();
            Record l_Record = IDColumns.Length == 0 ? null
                : Rows(TableName).FirstOrDefault(r => IDColumns.All(c => DataValues.Equal(r[c], l_Values[c])));
            if (l_Record == null)
            {
                m_Key = 0;
                return Result.NoDataFound;
            }
            Fill(l_Record);
            return Result.Success;
        }

        /// <summary>Validates and stores the component as a new record with a new key.</summary>
        public virtual Result Add()
        {
            Result l_Result = Validate(true);
            if (!l_Result.IsSuccess) return l_Result;
            Record l_Record = Snapshot();
            l_Record.Key = 0;
            m_Key = Database.Current.Table(TableName).Insert(l_Record);
            return l_Result + OnSaved();
        }

        /// <summary>Validates and rewrites the component's record; an error when it is not stored.</summary>
        public virtual Result Update()
        {
            if (Database.Current.Table(TableName).Find(m_Key) == null) return Missing("update");
            Result l_Result = Validate(false);
            if (!l_Result.IsSuccess) return l_Result;
            Database.Current.Table(TableName).Update(Snapshot());
            return l_Result + OnSaved();
        }

        /// <summary>Deletes the component's record; an error when it is not stored.</summary>
        public virtual Result Delete()
        {
            return Database.Current.Table(TableName).Delete(m_Key) ? Result.Success : Missing("delete");
        }

        /// <summary>Copies the values and the key of another component.</summary>
        public virtual Result CopyFrom(IComponent p_Source)
        {
            return CopyFrom(p_Source, true);
        }

        /// <summary>Copies the values of another component, and its key when p_CopyKey.</summary>
        public virtual Result CopyFrom(IComponent p_Source, bool p_CopyKey)
        {
            BusinessComponent l_Source = p_Source as BusinessComponent;
            if (l_Source == null) return new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, "Cannot copy from " + p_Source);
            Record l_Record = l_Source.Snapshot();
            l_Record.Key = p_CopyKey ? l_Source.m_Key : m_Key;
            Fill(l_Record);
            return Result.Success;
        }

        public virtual Result BeginTransaction()
        {
            return Database.Current.BeginTransaction();
        }

        public virtual Result CommitTransaction()
        {
            return Database.Current.CommitTransaction();
        }

        public virtual Result RollBackTransaction()
        {
            return Database.Current.RollBackTransaction();
        }

        /// <summary>The record as it would be written: values, held references as RecordRefs, the key.</summary>
        internal Record Snapshot()
        {
            Record l_Record = m_Values.Copy();
            l_Record.Key = m_Key;
            foreach (KeyValuePair<string, BusinessComponent> l_Pair in m_References) l_Record[l_Pair.Key] = RefTo(l_Pair.Value);
            return l_Record;
        }

        private void Fill(Record p_Record)
        {
            m_Key = p_Record.Key;
            m_Values = p_Record.Copy();
            m_Values.Table = TableName;
            foreach (KeyValuePair<string, BusinessComponent> l_Pair in m_References) Sync(l_Pair.Key, l_Pair.Value);
        }

        private void Sync(string p_Column, BusinessComponent p_Reference)
        {
            object l_Stored = m_Values[p_Column];
            int l_Key = l_Stored is RecordRef ? ((RecordRef)l_Stored).Key : Converter.CastToInt(l_Stored);
            p_Reference.Clear();
            if (l_Key > 1)
            {
                p_Reference.m_Key = l_Key;
                p_Reference.LoadByKey();
            }
        }

        private static RecordRef RefTo(BusinessComponent p_Reference)
        {
            return p_Reference.m_Key > 1 ? new RecordRef(p_Reference.TableName, p_Reference.m_Key) : null;
        }

        private Result Missing(string p_Action)
        {
            return new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error,
                "Cannot " + p_Action + ": no " + TableName + " record with key " + m_Key + ".");
        }
    }
}
