// Stand-in for the Welririx business collection base (Welririx.Core.Business): components loaded from the rows of a table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Security;

namespace Welririx.Core.Business
{
    // the namespace Welririx.Database (imported by the module) hides the class Database inside namespace Welririx
    using Database = Welririx.Core.Data.Database;

    /// <summary>A list of components of one table; SetProperty sets filters, Load replaces the contents.</summary>
    public abstract class BusinessCollection<T> : IComponentCollection, IEnumerable<T>, IPager where T : BusinessComponent, new()
    {
        private List<T> m_Items = new List<T>();
        private readonly Dictionary<string, object> m_Filters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private Func<Result> m_LastLoad;

        protected BusinessCollection(string p_TableName)
        {
            TableName = p_TableName;
        }

        public string TableName { get; private set; }
        public IUser CurrentUser { get; set; }
        public virtual object PrimaryKey { get; set; }
        public int Count { get { return m_Items.Count; } }
        public T this[int p_Index] { get { return m_Items[p_Index]; } }

        public void Add(T p_Item)
        {
            m_Items.Add(p_Item);
        }

        /// <summary>A filter for Load: the column (or dotted path) equals the value, or one of a list's values; references compare by key.</summary>
        public virtual Result SetProperty(string p_Name, object p_Value)
        {
            m_Filters[p_Name] = p_Value;
            return Result.Success;
        }

        /// <summary>Empties contents and filters.</summary>
        public virtual Result Clear()
        {
            m_Items.Clear();
            m_Filters.Clear();
            return Result.Success;
        }

        /// <summary>Replaces the contents with the records matching the filters; NoDataFound when none.</summary>
        public virtual Result Load()
        {
            KeyValuePair<string, object>[] l_Filters = m_Filters.ToArray();
            return LoadWhere(r => l_Filters.All(f => f.Value is ICollection
                ? ((ICollection)f.Value).Cast<object>().Any(v => DataValues.Equal(r.Follow(f.Key), v))
                : DataValues.Equal(r.Follow(f.Key), f.Value)));
        }

        /// <summary>Replaces the contents with the records matching the operatives; NoDataFound when none.</summary>
        public virtual Result Load(DBOperativeCollection p_Where)
        {
            return LoadWhere(r => p_Where == null || p_Where.Matches(r));
        }

        /// <summary>Replaces the contents with the matching records (in key order unless p_OrderBy); NoDataFound when none.</summary>
        protected Result LoadWhere(Func<Record, bool> p_Filter, Func<Record, object> p_OrderBy = null)
        {
            m_LastLoad = () => LoadWhere(p_Filter, p_OrderBy);
            IEnumerable<Record> l_Records = Database.Current.Table(TableName).Records.Where(p_Filter).ToList();
            if (p_OrderBy != null) l_Records = l_Records.OrderBy(p_OrderBy);
            Result l_Result = Result.Success;
            m_Items = new List<T>();
            foreach (Record l_Record in l_Records)
            {
                T l_Item = new T { CurrentUser = CurrentUser };
                l_Item.m_Key = l_Record.Key;
                l_Result += l_Item.LoadByKey();
                m_Items.Add(l_Item);
            }
            return m_Items.Count == 0 ? Result.NoDataFound : l_Result;
        }

        /// <summary>Reloads with the last load's filters.</summary>
        public void RefreshPage()
        {
            if (m_LastLoad != null) m_LastLoad();
            else Load();
        }

        public virtual Result LoadByKey()
        {
            return Load();
        }

        public virtual Result LoadByID()
        {
            return Load();
        }

        /// <summary>Adds every item.</summary>
        public virtual Result Add()
        {
            Result l_Result = Result.Success;
            foreach (T l_Item in m_Items) l_Result += l_Item.Add();
            return l_Result;
        }

        /// <summary>Updates every item.</summary>
        public virtual Result Update()
        {
            Result l_Result = Result.Success;
            foreach (T l_Item in m_Items) l_Result += l_Item.Update();
            return l_Result;
        }

        /// <summary>Deletes every item and empties the contents.</summary>
        public virtual Result Delete()
        {
            Result l_Result = Result.Success;
            foreach (T l_Item in m_Items) l_Result += l_Item.Delete();
            m_Items.Clear();
            return l_Result;
        }

        public virtual Result CopyFrom(IComponent p_Source)
        {
            return CopyFrom(p_Source, true);
        }

        /// <summary>Replaces the contents with copies of another collection's items.</summary>
        public virtual Result CopyFrom(IComponent p_Source, bool p_CopyKey)
        {
            BusinessCollection<T> l_Source = p_Source as BusinessCollection<T>;
            if (l_Source == null) return new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, "Cannot copy from " + p_Source);
            Result l_Result = Result.Success;
            m_Items = new List<T>();
            foreach (T l_Item in l_Source)
            {
                T l_Copy = new T { CurrentUser = CurrentUser };
                l_Result += l_Copy.CopyFrom(l_Item, p_CopyKey);
                m_Items.Add(l_Copy);
            }
            return l_Result;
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

        public IEnumerator<T> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
