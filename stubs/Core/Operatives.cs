// Stand-in for the Welririx query layer (Welririx.Core.Data): where-operatives by CommonID, schemas and counting, run on the in-memory Database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welririx.Core.Data
{
    /// <summary>How an operative compares a column with its value.</summary>
    public enum ComparisonOperator { Equal, NotEq, NotIn, GreaterThan, IsNull, LessThanEqualNull }

    /// <summary>How a nested collection joins its neighbours.</summary>
    public enum Concatinator { NULL, AND }

    /// <summary>One condition on a record.</summary>
    public abstract class DBOperative
    {
        /// <summary>True when the record of the operative's table meets the condition.</summary>
        public abstract bool Matches(Record p_Record);
    }

    /// <summary>Operatives that all must match (AND).</summary>
    public class DBOperativeCollection : IEnumerable<DBOperative>
    {
        private readonly List<DBOperative> m_Operatives = new List<DBOperative>();

        public void Add(DBOperative p_Operative)
        {
            m_Operatives.Add(p_Operative);
        }

        public int Count { get { return m_Operatives.Count; } }

        /// <summary>True when every operative matches the record.</summary>
        public bool Matches(Record p_Record)
        {
            return m_Operatives.All(o => o.Matches(p_Record));
        }

        public IEnumerator<DBOperative> GetEnumerator()
        {
            return m_Operatives.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A column named by CommonID ("Table.Column[.Column...]", references followed), alone (a selected column,
    /// always true) or compared with a value.</summary>
    public class IDOperativeByCommonID : DBOperative
    {
        public IDOperativeByCommonID(string p_FamilyName, string p_CommonID)
        {
            FamilyName = p_FamilyName;
            CommonID = p_CommonID;
        }

        public IDOperativeByCommonID(string p_FamilyName, string p_CommonID, ComparisonOperator p_Operator, object p_Value)
            : this(p_FamilyName, p_CommonID)
        {
            Operator = p_Operator;
            Value = p_Value;
        }

        public string FamilyName { get; private set; }
        public string CommonID { get; private set; }
        /// <summary>The comparison; null for a selected column.</summary>
        public ComparisonOperator? Operator { get; private set; }
        public object Value { get; private set; }

        /// <summary>The table: the CommonID's first segment.</summary>
        public string TableName { get { return CommonID.Split('.')[0]; } }

        public override bool Matches(Record p_Record)
        {
            if (Operator == null) return true;
            object l_Column = Database.Current.Resolve(p_Record, CommonID);
            bool l_IsNull = l_Column == null || l_Column is DBNull || "".Equals(l_Column);
            switch (Operator.Value)
            {
                case ComparisonOperator.Equal: return DataValues.Equal(l_Column, Value);
                case ComparisonOperator.NotEq: return !DataValues.Equal(l_Column, Value);
                case ComparisonOperator.NotIn: return !((IEnumerable)Value).Cast<object>().Any(v => DataValues.Equal(l_Column, v));
                case ComparisonOperator.GreaterThan: return !l_IsNull && DataValues.Compare(l_Column, Value) > 0;
                case ComparisonOperator.IsNull: return l_IsNull;
                default:
                    // LessThanEqualNull: unset, or not after the value; a "null" value stands for now.
                    object l_Bound = Value == null || "null".Equals(Value) ? (object)DateTime.Now : Value;
                    return l_IsNull || DataValues.Compare(l_Column, l_Bound) <= 0;
            }
        }
    }

    /// <summary>A group of alternatives: matches when any of its operatives matches (an empty group always).
    /// p_Before joins it to the operatives before it, p_After to those after it; a collection joins with AND.</summary>
    public class IDOpNestCollection : DBOperative
    {
        private readonly DBOperativeCollection m_Operatives;

        public IDOpNestCollection(DBOperativeCollection p_Operatives, Concatinator p_Before, Concatinator p_After)
        {
            m_Operatives = p_Operatives;
        }

        public override bool Matches(Record p_Record)
        {
            return m_Operatives.Count == 0 || m_Operatives.Any(o => o.Matches(p_Record));
        }
    }

    /// <summary>What a statement reads: the table of a CommonID.</summary>
    public class CDBSchema
    {
        public string TableName { get; set; }
    }

    /// <summary>Builds schemas from CommonIDs.</summary>
    public class SchemaLoader
    {
        public SchemaLoader(IDataProvider p_Provider)
        {
        }

        /// <summary>A new schema for the table the CommonID (or table name) starts with.</summary>
        public Result GenerateSchemaByCommonID(string p_FamilyName, string p_CommonID, out CDBSchema p_Schema)
        {
            p_Schema = new CDBSchema();
            return AddToSchemaByCommonID(p_FamilyName, p_CommonID, ref p_Schema);
        }

        /// <summary>Adds the CommonID's table to the schema (a schema reads one table).</summary>
        public Result AddToSchemaByCommonID(string p_FamilyName, string p_CommonID, ref CDBSchema p_Schema)
        {
            string l_Table = (p_CommonID ?? "").Split('.')[0];
            if (p_Schema == null || l_Table.Length == 0 || (p_Schema.TableName != null && !p_Schema.TableName.Equals(l_Table, StringComparison.OrdinalIgnoreCase)))
            {
                return new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, "Cannot add '" + p_CommonID + "' to the schema.");
            }
            p_Schema.TableName = l_Table;
            return Result.Success;
        }
    }

    /// <summary>Runs statements on a schema's table.</summary>
    public class DataSource
    {
        private CDBSchema m_Schema;

        public Result Init(CDBSchema p_Schema, IDataProvider p_Provider)
        {
            m_Schema = p_Schema;
            return p_Schema == null || p_Schema.TableName == null
                ? new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, "No schema.")
                : Result.Success;
        }

        /// <summary>Counts the rows of the schema's table that match the where operatives (the columns are the select list).</summary>
        public Result SelectCount(DBOperativeCollection p_Columns, DBOperativeCollection p_Where, out int p_Count)
        {
            p_Count = Database.Current.Table(m_Schema.TableName).Records.Count(r => p_Where == null || p_Where.Matches(r));
            return Result.Success;
        }
    }
}
