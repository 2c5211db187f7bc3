/*
 * Maintains delinquency setups and the bill types each one holds; each bill type is a separate
 * DelinquencySetupBillType record linking a setup key to a bill type key. Update(DataTable,
 * string) turns rows marked ADD into unsaved links in the cached collection, gathers the DELETE
 * keys, saves the setup, and deletes the gathered links last. Validate checks the name and refuses
 * exempt bill types, and OnSaved adds the new links under the setup's key. New links are
 * considered only while ProcessCollectionsRecursively is set. The cached collection is rebuilt
 * whenever it is dropped or the setup's Key changes.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Billing.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    #region Interfaces
    /// <summary>A delinquency setup: the top of the delinquency tree, holding its bill types.</summary>
    public interface IDelinquencySetup : IComponent
    {
        int DelinquencySetupKey { get; set; }
        string DelinquencySetupName { get; set; }
        int DisplayOrder { get; set; }
        bool ProcessCollectionsRecursively { get; set; }
        IEventHandler EntryGroupFormula { get; }
        IBillType BillType { get; }
        IDelinquencySetupBillTypeCollection DelinquencySetupBillTypes { get; }
        Result Update(DataTable p_BillTypes, string p_OtherName);
    }

    /// <summary>The delinquency setups.</summary>
    public interface IDelinquencySetupCollection : IComponentCollection
    {
        IDelinquencySetup this[int p_Index] { get; }
        Result LoadDelinquencySetupByDisplayOrder();
    }

    /// <summary>A bill type held by a delinquency setup.</summary>
    public interface IDelinquencySetupBillType : IComponent
    {
        IBillType BillType { get; }
        IDelinquencySetup DelinquencySetup { get; }
    }

    /// <summary>The bill types held by delinquency setups.</summary>
    public interface IDelinquencySetupBillTypeCollection : IComponentCollection
    {
        void Add(IDelinquencySetupBillType p_BillType);
    }
    #endregion

    /// <summary>
    /// A delinquency setup. Its name is unique; the bill types it holds are saved with it.
    /// </summary>
    public class DelinquencySetup : BillingComponent, IDelinquencySetup
    {
        /// <summary>
        /// Values of the gcStatus column read by Update; any other status is ignored.
        /// </summary>
        private const string m_ADD = "ADD";
        private const string m_DELETE = "DELETE";
        /// <summary>
        /// Cache of the setup's bill types; m_BillTypesKey records the Key the cache was built for.
        /// </summary>
        private DelinquencySetupBillTypeCollection m_BillTypes;
        private int m_BillTypesKey;

        public DelinquencySetup()
            : base("DelinquencySetup")
        {
        }

        #region Properties
        public int DelinquencySetupKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public string DelinquencySetupName
        {
            get { return GetValue<string>("DelinquencySetupName"); }
            set { SetValue("DelinquencySetupName", value); }
        }

        public int DisplayOrder
        {
            get { return GetValue<int>("DisplayOrder"); }
            set { SetValue("DisplayOrder", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        /// <summary>When set, Add and Update also save the new bill types of DelinquencySetupBillTypes.</summary>
        public bool ProcessCollectionsRecursively { get; set; }

        public IEventHandler EntryGroupFormula
        {
            get { return GetReference<WelririxEventHandler>("EntryGroupFormula"); }
        }

        public IBillType BillType
        {
            get { return GetReference<BillType>("BillType"); }
        }

        /// <summary>The bill types of this setup, loaded with it.</summary>
        public IDelinquencySetupBillTypeCollection DelinquencySetupBillTypes
        {
            get
            {
                // Rebuilt when never built, when dropped by Clear or OnSaved, or when Key has
                // changed since, so an object reused for another record does not show the previous
                // record's bill types.
                if (m_BillTypes == null || m_BillTypesKey != Key)
                {
                    m_BillTypes = new DelinquencySetupBillTypeCollection();
                    m_BillTypes.CurrentUser = CurrentUser;
                    m_BillTypesKey = Key;
                    // A Key of 1 or less is treated as unsaved, the same test NewBillTypes uses.
                    // Such a setup gets an empty collection with no load; for example, a new setup
                    // with Key 0 starts with no bill types.
                    if (Key > 1)
                    {
                        m_BillTypes.SetProperty("DelinquencySetup", Key);
                        m_BillTypes.Load();
                    }
                }
                return m_BillTypes;
            }
        }
        #endregion

        #region Methods
        /// <summary>LoadByID finds the setup by its name.</summary>
        protected override string[] IDColumns
        {
            get { return new[] { "DelinquencySetupName" }; }
        }

        public override Result Clear()
        {
            // Drops the cached bill types so the next read rebuilds them.
            m_BillTypes = null;
            return base.Clear();
        }

        /// <summary>
        /// Updates the setup and its bill types from the bill type table: ADD rows are added, DELETE rows removed,
        /// NONE rows left as they are. The "Other" setup (p_OtherName) holds no bill types.
        /// </summary>
        public Result Update(DataTable p_BillTypes, string p_OtherName)
        {
            List<int> l_Deleted = new List<int>();

            // Skipped for a null table or for the setup named p_OtherName; in that case only the
            // plain Update runs and ProcessCollectionsRecursively is left as it was.
            if (p_BillTypes != null && DelinquencySetupName != p_OtherName)
            {
                // Set before any ADD row is added so that NewBillTypes, and through it Validate
                // and OnSaved, see the new links; it stays set after this call.
                ProcessCollectionsRecursively = true;
                foreach (DataRow l_Row in p_BillTypes.Rows)
                {
                    // ADO.NET does not allow reading fields of a deleted DataRow, so such rows are
                    // passed over before gcStatus is read.
                    if (l_Row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }

                    string l_Status = Converter.CastToString(l_Row["gcStatus"]);
                    int l_BillTypeKey = Converter.CastToInt(l_Row["gcBillTypeKey"]);
                    // An ADD for a bill type key already in the collection adds nothing, so
                    // repeated ADD rows for key 5 give a single link. Reading the collection
                    // through the property loads it on first use.
                    if (l_Status == m_ADD && !DelinquencySetupBillTypes.Cast<IDelinquencySetupBillType>().Any(b => b.BillType.BillTypeKey == l_BillTypeKey))
                    {
                        DelinquencySetupBillType l_BillType = new DelinquencySetupBillType();
                        l_BillType.CurrentUser = CurrentUser;
                        // Only the bill type key is set here; OnSaved fills in the setup key once
                        // the setup has its Key.
                        l_BillType.BillType.BillTypeKey = l_BillTypeKey;
                        DelinquencySetupBillTypes.Add(l_BillType);
                    }
                    else if (l_Status == m_DELETE)
                    {
                        // Only the bill type key is kept; the matching link rows are looked up
                        // after the save.
                        l_Deleted.Add(l_BillTypeKey);
                    }
                }
            }

            // The setup is saved before any delete, so no link row has been deleted yet when this
            // runs.
            Result l_Result = Update();
            // Each DELETE key expands to all of this setup's link rows holding that bill type. The
            // rows are read after the save and copied with ToList before any is deleted. Example:
            // a DELETE for key 9 held in link rows 40 and 41 deletes both.
            foreach (int l_Key in l_Deleted.SelectMany(HeldBillTypes).ToList())
            {
                // Once the combined result stops reporting success, the remaining deletes are
                // skipped.
                if (l_Result.IsSuccess)
                {
                    DelinquencySetupBillType l_BillType = new DelinquencySetupBillType();
                    l_BillType.CurrentUser = CurrentUser;
                    l_BillType.PrimaryKey = l_Key;
                    l_Result += l_BillType.Delete();
                }
            }
            return l_Result;
        }

        /// <summary>The name is unique; an exempt bill type cannot be added.</summary>
        protected override Result Validate(bool p_Adding)
        {
            if (CountOthers("DelinquencySetupName") > 0)
            {
                return new Result(this, Errors.DuplicateSetupName, ResultSeverity.Error, "The delinquency setup name '" + DelinquencySetupName + "' is already used.");
            }

            // Checks only unsaved links, and none at all unless ProcessCollectionsRecursively is
            // set; the first exempt bill type fails the whole validation.
            foreach (DelinquencySetupBillType l_BillType in NewBillTypes())
            {
                // Fully qualified because inside this class the name BillType refers to the
                // property, not the type.
                if (Welririx.Billing.BillType.IsExempt(l_BillType.BillType.BillTypeKey))
                {
                    return new Result(this, Errors.BILLTYPEINEXEMPTION, ResultSeverity.Error, "The bill type is exempt from delinquency.");
                }
            }
            return Result.Success;
        }

        /// <summary>Adds the new bill types that the setup does not hold yet.</summary>
        protected override Result OnSaved()
        {
            Result l_Result = Result.Success;

            // Copied with ToList before the loop, and a bill type already stored for this setup is
            // skipped.
            foreach (DelinquencySetupBillType l_BillType in NewBillTypes().ToList())
            {
                if (!HeldBillTypes(l_BillType.BillType.BillTypeKey).Any())
                {
                    l_BillType.CurrentUser = CurrentUser;
                    // Key is read here, after the save, so a new setup passes its assigned key to
                    // the links.
                    l_BillType.DelinquencySetup.DelinquencySetupKey = Key;
                    l_Result += l_BillType.Add();
                }
            }
            // Dropping the cache makes the next read of DelinquencySetupBillTypes reload, now
            // including the links just added.
            m_BillTypes = null;
            return l_Result;
        }

        /// <summary>The bill types of the collection not saved yet (none unless ProcessCollectionsRecursively).</summary>
        private IEnumerable<DelinquencySetupBillType> NewBillTypes()
        {
            // Reads the field rather than the property, so it never triggers a load; if nothing
            // touched the collection, there is nothing new.
            if (!ProcessCollectionsRecursively || m_BillTypes == null)
            {
                return Enumerable.Empty<DelinquencySetupBillType>();
            }
            // A PrimaryKey of 1 or less marks a link as unsaved, matching the Key > 1 test used
            // before loading.
            return m_BillTypes.Where(b => Converter.CastToInt(b.PrimaryKey) <= 1);
        }

        /// <summary>The keys of this setup's rows holding the bill type.</summary>
        private IEnumerable<int> HeldBillTypes(int p_BillTypeKey)
        {
            // Key is copied once, so the deferred query compares against the value Key had when
            // this was called.
            int l_Key = Key;
            return Rows("DelinquencySetupBillType")
                .Where(r => DataValues.Equal(r["DelinquencySetup"], l_Key) && DataValues.Equal(r["BillType"], p_BillTypeKey))
                .Select(r => r.Key);
        }
        #endregion
    }

    /// <summary>The delinquency setups.</summary>
    public class DelinquencySetupCollection : BusinessCollection<DelinquencySetup>, IDelinquencySetupCollection
    {
        public DelinquencySetupCollection()
            : base("DelinquencySetup")
        {
        }

        IDelinquencySetup IDelinquencySetupCollection.this[int p_Index]
        {
            // Exposes the base indexer's DelinquencySetup as IDelinquencySetup.
            get { return this[p_Index]; }
        }

        /// <summary>Loads every setup in display order.</summary>
        public Result LoadDelinquencySetupByDisplayOrder()
        {
            // The filter accepts every row, so only the DisplayOrder sort applies.
            return LoadWhere(r => true, r => Converter.CastToInt(r["DisplayOrder"]));
        }
    }

    /// <summary>A bill type held by a delinquency setup.</summary>
    public class DelinquencySetupBillType : BillingComponent, IDelinquencySetupBillType
    {
        public DelinquencySetupBillType()
            : base("DelinquencySetupBillType")
        {
        }

        public IBillType BillType
        {
            get { return GetReference<BillType>("BillType"); }
        }

        public IDelinquencySetup DelinquencySetup
        {
            get { return GetReference<DelinquencySetup>("DelinquencySetup"); }
        }
    }

    /// <summary>The bill types held by delinquency setups.</summary>
    public class DelinquencySetupBillTypeCollection : BusinessCollection<DelinquencySetupBillType>, IDelinquencySetupBillTypeCollection
    {
        public DelinquencySetupBillTypeCollection()
            : base("DelinquencySetupBillType")
        {
        }

        public void Add(IDelinquencySetupBillType p_BillType)
        {
            // The cast throws InvalidCastException for any other IDelinquencySetupBillType
            // implementation.
            base.Add((DelinquencySetupBillType)p_BillType);
        }
    }
}
