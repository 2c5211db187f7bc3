using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    #region Interfaces
    /// <summary>The key of a bill type.</summary>
    public interface IBillTypeBase
    {
        int BillTypeKey { get; set; }
    }

    /// <summary>A bill type.</summary>
    public interface IBillType : IBillTypeBase, IComponent
    {
        string BillType { get; set; }
        string Description { get; }
        BillingFamily BillingFamily { get; }
    }

    /// <summary>The bill types.</summary>
    public interface IBillTypeCollection : IComponentCollection
    {
        Result Load(DBOperativeCollection p_Where);
    }

    /// <summary>A line item setup (a charge).</summary>
    public interface ILineItemSetup : IComponent
    {
        int LineItemSetupKey { get; set; }
        string Code { get; set; }
    }

    /// <summary>The line item setups.</summary>
    public interface ILineItemSetupCollection : IComponentCollection
    {
        ILineItemSetup this[int p_Index] { get; }
        Result LoadLineItemSetupCodeForOneoffCharge(string p_Code);
        Result LoadLineItemSetupCodeForDepositCharge(string p_Code);
    }

    /// <summary>The delinquencies of accounts, filtered by bill type.</summary>
    public interface IAccountDelinquencyCollection : IComponentCollection
    {
        int BillType { get; set; }
    }

    /// <summary>A delinquency resolution code.</summary>
    public interface IDelinquencyResolution : IComponent
    {
        string Code { get; set; }
    }

    /// <summary>A log type.</summary>
    public interface ILogType : IComponent
    {
        string Code { get; set; }
    }

    /// <summary>An alert definition.</summary>
    public interface IAlertDefinition : IComponent
    {
        string Code { get; set; }
    }

    /// <summary>An alert reason.</summary>
    public interface IAlertReason : IComponent
    {
        string Code { get; set; }
    }

    /// <summary>A credit rating points code.</summary>
    public interface ICreditRatingPointsCode : IComponent
    {
        string Code { get; set; }
    }
    #endregion

    #region Bill type
    /// <summary>A bill type; the exempt ones cannot be held by a delinquency setup.</summary>
    public class BillType : BillingComponent, IBillType
    {
        public BillType()
            : base("BillType")
        {
        }

        /// <summary>Whether the bill type is exempt from delinquency.</summary>
        internal static bool IsExempt(int p_BillTypeKey)
        {
            BillType l_BillType = new BillType();
            l_BillType.BillTypeKey = p_BillTypeKey;
            return l_BillType.LoadByKey().IsSuccess && l_BillType.IsDelinquencyExempt;
        }

        public int BillTypeKey
        {
            get { return Key; }
            set { Key = value; }
        }

        string IBillType.BillType
        {
            get { return GetValue<string>("BillType"); }
            set { SetValue("BillType", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
            set { SetValue("Description", value); }
        }

        public BillingFamily BillingFamily
        {
            get { return GetValue<BillingFamily>("BillingFamily"); }
            set { SetValue("BillingFamily", value); }
        }

        /// <summary>Stored as 'Y' / 'N'.</summary>
        public bool IsDelinquencyExempt
        {
            get { return GetValue<bool>("IsDelinquencyExempt"); }
            set { SetValue("IsDelinquencyExempt", value ? "Y" : "N"); }
        }
    }

    /// <summary>The bill types.</summary>
    public class BillTypeCollection : BusinessCollection<BillType>, IBillTypeCollection
    {
        public BillTypeCollection()
            : base("BillType")
        {
        }
    }
    #endregion

    #region Line item setup
    /// <summary>A line item setup: a one-off or deposit charge.</summary>
    public class LineItemSetup : BillingComponent, ILineItemSetup
    {
        public LineItemSetup()
            : base("LineItemSetup")
        {
        }

        public int LineItemSetupKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        public LineItemSetupTypeIndicator TypeIndicator
        {
            get { return GetValue<LineItemSetupTypeIndicator>("TypeIndicator"); }
            set { SetValue("TypeIndicator", value); }
        }
    }

    /// <summary>The line item setups.</summary>
    public class LineItemSetupCollection : BusinessCollection<LineItemSetup>, ILineItemSetupCollection
    {
        public LineItemSetupCollection()
            : base("LineItemSetup")
        {
        }

        ILineItemSetup ILineItemSetupCollection.this[int p_Index]
        {
            get { return this[p_Index]; }
        }

        /// <summary>Loads the one-off line item setup with this code.</summary>
        public Result LoadLineItemSetupCodeForOneoffCharge(string p_Code)
        {
            return LoadByCode(p_Code, LineItemSetupTypeIndicator.OneOff);
        }

        /// <summary>Loads the deposit line item setup with this code.</summary>
        public Result LoadLineItemSetupCodeForDepositCharge(string p_Code)
        {
            return LoadByCode(p_Code, LineItemSetupTypeIndicator.Deposit);
        }

        private Result LoadByCode(string p_Code, LineItemSetupTypeIndicator p_Type)
        {
            return LoadWhere(r => DataValues.Equal(r["Code"], p_Code) && DataValues.Equal(r["TypeIndicator"], p_Type));
        }
    }
    #endregion

    #region Account delinquency
    /// <summary>The delinquency of an account under a bill type (column BillType).</summary>
    public class AccountDelinquency : BillingComponent
    {
        public AccountDelinquency()
            : base("AccountDelinquency")
        {
        }
    }

    /// <summary>The delinquencies of accounts; BillType filters them by bill type key.</summary>
    public class AccountDelinquencyCollection : BusinessCollection<AccountDelinquency>, IAccountDelinquencyCollection
    {
        private int m_BillType;

        public AccountDelinquencyCollection()
            : base("AccountDelinquency")
        {
        }

        public int BillType
        {
            get { return m_BillType; }
            set
            {
                m_BillType = value;
                SetProperty("BillType", value);
            }
        }
    }
    #endregion

    #region Codes
    /// <summary>A delinquency resolution code; Load finds it by Code when one is set.</summary>
    public class DelinquencyResolution : BillingComponent, IDelinquencyResolution
    {
        public DelinquencyResolution()
            : base("DelinquencyResolution")
        {
        }

        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        protected override string[] IDColumns
        {
            get { return new[] { "Code" }; }
        }

        public override Result Load()
        {
            return Code.Length > 0 ? LoadByID() : base.Load();
        }
    }

    /// <summary>A log type, found by Code.</summary>
    public class LogType : BillingComponent, ILogType
    {
        public LogType()
            : base("LogType")
        {
        }

        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        protected override string[] IDColumns
        {
            get { return new[] { "Code" }; }
        }
    }

    /// <summary>An alert definition, found by Code.</summary>
    public class AlertDefinition : BillingComponent, IAlertDefinition
    {
        public AlertDefinition()
            : base("AlertDefinition")
        {
        }

        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        protected override string[] IDColumns
        {
            get { return new[] { "Code" }; }
        }
    }

    /// <summary>An alert reason, found by Code.</summary>
    public class AlertReason : BillingComponent, IAlertReason
    {
        public AlertReason()
            : base("AlertReason")
        {
        }

        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        protected override string[] IDColumns
        {
            get { return new[] { "Code" }; }
        }
    }

    /// <summary>A credit rating points code: its key is its code, so LoadByKey finds it by Code when one is set.</summary>
    public class CreditRatingPointsCode : BillingComponent, ICreditRatingPointsCode
    {
        public CreditRatingPointsCode()
            : base("CreditRatingPointsCode")
        {
        }

        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        protected override string[] IDColumns
        {
            get { return new[] { "Code" }; }
        }

        public override Result LoadByKey()
        {
            return Code.Length > 0 ? LoadByID() : base.LoadByKey();
        }
    }
    #endregion
}
