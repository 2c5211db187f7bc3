/*
 * Defines the eight kinds of action a delinquency milestone can carry: service request, one-off
 * charge, log, notice, alert, deposit, one-off penalty and credit rating points. Each kind is
 * stored in its own table and reached through a matching interface and collection. The shared base
 * DelinquencyMSAction holds the Milestone reference, PerformOn, DisplayOrder and ConditionFormula,
 * plus CountSameCode, which each kind's count method calls with its own code column. Those count
 * methods report through a ref argument how many other rows of the same milestone point at the
 * same code. Of these kinds, only the alert overrides Validate, where it reloads its resolution
 * and reason references.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Correspondence;
using Welririx.CRM;

namespace Welririx.Billing
{
    #region Interfaces
    /// <summary>An action a delinquency milestone performs.</summary>
    public interface IDelinquencyMSAction : IComponent
    {
        IDelinquencyMilestone Milestone { get; }
        PerformDMSActionType PerformOn { get; set; }
        int DisplayOrder { get; set; }
        IEventHandler ConditionFormula { get; }
    }

    /// <summary>A service request a milestone raises.</summary>
    public interface IDelinquencyMSServiceRequest : IDelinquencyMSAction
    {
        int MilestoneServiceRequestKey { get; set; }
        bool AutoGenerate { get; set; }
        IServiceRequestType ServiceRequest { get; }
        /// <summary>
        /// The count comes back through p_Count while the returned Result gives the outcome; each
        /// action interface below follows the same pattern.
        /// </summary>
        Result GetDelinquencyMSServiceRequestsCount(ref int p_Count);
    }

    /// <summary>A one-off charge a milestone bills.</summary>
    public interface IDelinquencyMSOneoffCharge : IDelinquencyMSAction
    {
        int DelinquencyMSOneoffChargeKey { get; set; }
        ILineItemSetup OneoffCharge { get; }
        Result GetDelinquencyMSOneoffChargesCount(ref int p_Count);
    }

    /// <summary>A log entry a milestone writes.</summary>
    public interface IDelinquencyMSLog : IDelinquencyMSAction
    {
        int MilestoneLogKey { get; set; }
        ILogType LogType { get; }
        Result GetDelinquencyMSLogsCount(ref int p_Count);
    }

    /// <summary>A notice a milestone sends.</summary>
    public interface IDelinquencyMSNotice : IDelinquencyMSAction
    {
        int MilestoneNoticeKey { get; set; }
        ICorrespondenceProcessSetup CorrespondenceProcessSetup { get; }
        Result GetDelinquencyMSNoticeCount(ref int p_Count);
    }

    /// <summary>An alert a milestone raises.</summary>
    public interface IDelinquencyMSAlert : IDelinquencyMSAction
    {
        int MilestoneAlertKey { get; set; }
        IAlertDefinition Alert { get; }
        IDelinquencyResolution IncrementResolution { get; }
        IDelinquencyResolution DecrementResolution { get; }
        IDelinquencyResolution BelowResolution { get; }
        IDelinquencyResolution PaidOffResolution { get; }
        IAlertReason Reason { get; }
        bool ApplyToAccount { get; set; }
        bool ApplyToContact { get; set; }
        Result GetDelinquencyMSAlertsCount(ref int p_Count);
    }

    /// <summary>A deposit a milestone demands.</summary>
    public interface IDelinquencyMSDeposit : IDelinquencyMSAction
    {
        int DelinquencyMSDepositKey { get; set; }
        ILineItemSetup DepositCharge { get; }
        Result GetDelinquencyMSDepositChargesCount(ref int p_Count);
    }

    /// <summary>A one-off penalty a milestone bills.</summary>
    public interface IDelinquencyMSOneoffPenalty : IDelinquencyMSAction
    {
        int DelinquencyMSOneoffPenaltyKey { get; set; }
        ILineItemSetup OneOffCharge { get; }
        Result GetDelinquencyMSOneoffPenaltiesCount(ref int p_Count);
    }

    /// <summary>Credit rating points a milestone gives.</summary>
    public interface IDelinquencyMSCreditRate : IDelinquencyMSAction
    {
        int DelinquencyMSCreditRateKey { get; set; }
        ICreditRatingPointsCode CreditRatingPointsCode { get; }
        Result GetDelinquencyMSCreditRateCount(ref int p_Count);
    }

    /// <summary>The service requests of milestones.</summary>
    public interface IDelinquencyMSServiceRequestCollection : IComponentCollection
    {
    }

    /// <summary>The one-off charges of milestones.</summary>
    public interface IDelinquencyMSOneoffChargeCollection : IComponentCollection
    {
    }

    /// <summary>The logs of milestones.</summary>
    public interface IDelinquencyMSLogCollection : IComponentCollection
    {
    }

    /// <summary>The notices of milestones.</summary>
    public interface IDelinquencyMSNoticeCollection : IComponentCollection
    {
    }

    /// <summary>The alerts of milestones.</summary>
    public interface IDelinquencyMSAlertCollection : IComponentCollection
    {
    }

    /// <summary>The deposit demands of milestones.</summary>
    public interface IDelinquencyMSDepositCollection : IComponentCollection
    {
    }

    /// <summary>The one-off penalties of milestones.</summary>
    public interface IDelinquencyMSOneoffPenaltyCollection : IComponentCollection
    {
    }

    /// <summary>The credit ratings of milestones.</summary>
    public interface IDelinquencyMSCreditRateCollection : IComponentCollection
    {
    }
    #endregion

    /// <summary>
    /// Base of the milestone actions: the milestone, when it is performed, the display order and the condition formula.
    /// A milestone holds a code (request type, line item, log type, ...) in one action row only.
    /// </summary>
    public abstract class DelinquencyMSAction : BillingComponent, IDelinquencyMSAction
    {
        /// <summary>
        /// p_TableName goes straight to BillingComponent, so each kind's constructor sets the table
        /// its rows live in and that CountSameCode compares against.
        /// </summary>
        protected DelinquencyMSAction(string p_TableName)
            : base(p_TableName)
        {
        }

        /// <summary>
        /// Read from the Milestone column; CountSameCode matches this same column so that counts
        /// stay within one milestone.
        /// </summary>
        public IDelinquencyMilestone Milestone
        {
            get { return GetReference<DelinquencyMilestone>("Milestone"); }
        }

        /// <summary>
        /// Stored as a PerformDMSActionType, where Undefined, NullDef and INVALID are all 0; the
        /// gdPerformOn grid posts names such as Day.
        /// </summary>
        public PerformDMSActionType PerformOn
        {
            get { return GetValue<PerformDMSActionType>("PerformOn"); }
            set { SetValue("PerformOn", value); }
        }

        public int DisplayOrder
        {
            get { return GetValue<int>("DisplayOrder"); }
            set { SetValue("DisplayOrder", value); }
        }

        public IEventHandler ConditionFormula
        {
            get { return GetReference<WelririxEventHandler>("ConditionFormula"); }
        }

        /// <summary>Counts the other rows of this milestone holding the same code (the reference column p_CodeColumn).</summary>
        protected Result CountSameCode(string p_CodeColumn, ref int p_Count)
        {
            // CountOthers leaves out this row's own key and requires both Milestone and the code
            // column to match. Example: milestone 3 holds log rows 10 and 11 with LOG1 and row 12
            // with LOG2. For row 10 the count is 1 (row 11), for row 12 it is 0, and a LOG1 row
            // under milestone 4 is never counted.
            p_Count = CountOthers("Milestone", p_CodeColumn);
            // The Result is always success, so a duplicate shows up only as p_Count above 0; this
            // method does not refuse one itself.
            return Result.Success;
        }
    }

    #region Service request
    /// <summary>A service request (CRM request type) a milestone raises.</summary>
    public class DelinquencyMSServiceRequest : DelinquencyMSAction, IDelinquencyMSServiceRequest
    {
        public DelinquencyMSServiceRequest()
            : base("DelinquencyMSServiceRequest")
        {
        }

        /// <summary>
        /// Another name for the base Key; each action kind exposes its row key under its own name
        /// in the same way.
        /// </summary>
        public int MilestoneServiceRequestKey
        {
            get { return Key; }
            set { Key = value; }
        }

        /// <summary>
        /// Written through SetValue as a bool, unlike BillType.IsDelinquencyExempt, which writes
        /// 'Y' or 'N'.
        /// </summary>
        public bool AutoGenerate
        {
            get { return GetValue<bool>("AutoGenerate"); }
            set { SetValue("AutoGenerate", value); }
        }

        public IServiceRequestType ServiceRequest
        {
            get { return GetReference<ServiceRequestType>("ServiceRequest"); }
        }

        public Result GetDelinquencyMSServiceRequestsCount(ref int p_Count)
        {
            // Duplicates are judged on the ServiceRequest column alone, so two rows for the same
            // request type still count even if their AutoGenerate or PerformOn settings differ.
            return CountSameCode("ServiceRequest", ref p_Count);
        }
    }

    /// <summary>The service requests of milestones.</summary>
    public class DelinquencyMSServiceRequestCollection : BusinessCollection<DelinquencyMSServiceRequest>, IDelinquencyMSServiceRequestCollection
    {
        /// <summary>
        /// Like each action collection here, it adds nothing to BusinessCollection but the table
        /// name, which must match the table of its component.
        /// </summary>
        public DelinquencyMSServiceRequestCollection()
            : base("DelinquencyMSServiceRequest")
        {
        }
    }
    #endregion

    #region One-off charge
    /// <summary>A one-off charge (line item setup) a milestone bills.</summary>
    public class DelinquencyMSOneoffCharge : DelinquencyMSAction, IDelinquencyMSOneoffCharge
    {
        public DelinquencyMSOneoffCharge()
            : base("DelinquencyMSOneoffCharge")
        {
        }

        public int DelinquencyMSOneoffChargeKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public ILineItemSetup OneoffCharge
        {
            // One-off charges, deposits and penalties all point at LineItemSetup rows;
            // LineItemSetupCollection tells one-off and deposit setups apart by TypeIndicator when
            // loading by Code.
            get { return GetReference<LineItemSetup>("OneoffCharge"); }
        }

        public Result GetDelinquencyMSOneoffChargesCount(ref int p_Count)
        {
            // The column name passed here must match the one OneoffCharge reads, or the count
            // compares a different column.
            return CountSameCode("OneoffCharge", ref p_Count);
        }
    }

    /// <summary>The one-off charges of milestones.</summary>
    public class DelinquencyMSOneoffChargeCollection : BusinessCollection<DelinquencyMSOneoffCharge>, IDelinquencyMSOneoffChargeCollection
    {
        public DelinquencyMSOneoffChargeCollection()
            : base("DelinquencyMSOneoffCharge")
        {
        }
    }
    #endregion

    #region Log
    /// <summary>A log entry (log type) a milestone writes.</summary>
    public class DelinquencyMSLog : DelinquencyMSAction, IDelinquencyMSLog
    {
        public DelinquencyMSLog()
            : base("DelinquencyMSLog")
        {
        }

        public int MilestoneLogKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public ILogType LogType
        {
            // Returned as the Billing LogType, whose ID column is Code, as with LOG1 in the
            // example session.
            get { return GetReference<LogType>("LogType"); }
        }

        public Result GetDelinquencyMSLogsCount(ref int p_Count)
        {
            // Example: if milestone M1 holds two LOG1 rows, the count for each of them is 1.
            return CountSameCode("LogType", ref p_Count);
        }
    }

    /// <summary>The logs of milestones.</summary>
    public class DelinquencyMSLogCollection : BusinessCollection<DelinquencyMSLog>, IDelinquencyMSLogCollection
    {
        public DelinquencyMSLogCollection()
            : base("DelinquencyMSLog")
        {
        }
    }
    #endregion

    #region Notice
    /// <summary>A notice (correspondence process setup) a milestone sends.</summary>
    public class DelinquencyMSNotice : DelinquencyMSAction, IDelinquencyMSNotice
    {
        public DelinquencyMSNotice()
            : base("DelinquencyMSNotice")
        {
        }

        public int MilestoneNoticeKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public ICorrespondenceProcessSetup CorrespondenceProcessSetup
        {
            get { return GetReference<Welririx.Core.Notice.CorrespondenceProcessSetup>("CorrespondenceProcessSetup"); }
        }

        public Result GetDelinquencyMSNoticeCount(ref int p_Count)
        {
            // Duplicate notices are judged on the CorrespondenceProcessSetup column alone.
            return CountSameCode("CorrespondenceProcessSetup", ref p_Count);
        }
    }

    /// <summary>The notices of milestones.</summary>
    public class DelinquencyMSNoticeCollection : BusinessCollection<DelinquencyMSNotice>, IDelinquencyMSNoticeCollection
    {
        public DelinquencyMSNoticeCollection()
            : base("DelinquencyMSNotice")
        {
        }
    }
    #endregion

    #region Alert
    /// <summary>An alert (alert definition) a milestone raises, with its resolutions and reason.</summary>
    public class DelinquencyMSAlert : DelinquencyMSAction, IDelinquencyMSAlert
    {
        public DelinquencyMSAlert()
            : base("DelinquencyMSAlert")
        {
        }

        public int MilestoneAlertKey
        {
            get { return Key; }
            set { Key = value; }
        }

        /// <summary>
        /// Alert is the only column the alert count compares; the four resolutions and the reason
        /// are not part of that comparison.
        /// </summary>
        public IAlertDefinition Alert
        {
            get { return GetReference<AlertDefinition>("Alert"); }
        }

        public IDelinquencyResolution IncrementResolution
        {
            get { return GetReference<DelinquencyResolution>("IncrementResolution"); }
        }

        public IDelinquencyResolution DecrementResolution
        {
            get { return GetReference<DelinquencyResolution>("DecrementResolution"); }
        }

        public IDelinquencyResolution BelowResolution
        {
            get { return GetReference<DelinquencyResolution>("BelowResolution"); }
        }

        public IDelinquencyResolution PaidOffResolution
        {
            get { return GetReference<DelinquencyResolution>("PaidOffResolution"); }
        }

        public IAlertReason Reason
        {
            get { return GetReference<AlertReason>("Reason"); }
        }

        public bool ApplyToAccount
        {
            get { return GetValue<bool>("ApplyToAccount"); }
            set { SetValue("ApplyToAccount", value); }
        }

        public bool ApplyToContact
        {
            get { return GetValue<bool>("ApplyToContact"); }
            set { SetValue("ApplyToContact", value); }
        }

        public Result GetDelinquencyMSAlertsCount(ref int p_Count)
        {
            return CountSameCode("Alert", ref p_Count);
        }

        /// <summary>The resolutions and the reason point at the rows of their Codes (none when unknown).</summary>
        protected override Result Validate(bool p_Adding)
        {
            // The array fixes the order as the four resolutions, then the reason. All five are
            // IComponent, so one loop reloads each through LoadByID, which for
            // DelinquencyResolution and AlertReason looks the row up by its Code ID column.
            foreach (IComponent l_Code in new IComponent[] { IncrementResolution, DecrementResolution, BelowResolution, PaidOffResolution, Reason })
            {
                l_Code.LoadByID();
            }
            return Result.Success;
        }
    }

    /// <summary>The alerts of milestones.</summary>
    public class DelinquencyMSAlertCollection : BusinessCollection<DelinquencyMSAlert>, IDelinquencyMSAlertCollection
    {
        public DelinquencyMSAlertCollection()
            : base("DelinquencyMSAlert")
        {
        }
    }
    #endregion

    #region Deposit
    /// <summary>A deposit (line item setup) a milestone demands.</summary>
    public class DelinquencyMSDeposit : DelinquencyMSAction, IDelinquencyMSDeposit
    {
        public DelinquencyMSDeposit()
            : base("DelinquencyMSDeposit")
        {
        }

        public int DelinquencyMSDepositKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public ILineItemSetup DepositCharge
        {
            // DepositCharge points at the same LineItemSetup table the one-off charges use;
            // LoadLineItemSetupCodeForDepositCharge picks the deposit setups by TypeIndicator.
            get { return GetReference<LineItemSetup>("DepositCharge"); }
        }

        public Result GetDelinquencyMSDepositChargesCount(ref int p_Count)
        {
            return CountSameCode("DepositCharge", ref p_Count);
        }
    }

    /// <summary>The deposit demands of milestones.</summary>
    public class DelinquencyMSDepositCollection : BusinessCollection<DelinquencyMSDeposit>, IDelinquencyMSDepositCollection
    {
        public DelinquencyMSDepositCollection()
            : base("DelinquencyMSDeposit")
        {
        }
    }
    #endregion

    #region One-off penalty
    /// <summary>A one-off penalty (line item setup) a milestone bills.</summary>
    public class DelinquencyMSOneoffPenalty : DelinquencyMSAction, IDelinquencyMSOneoffPenalty
    {
        public DelinquencyMSOneoffPenalty()
            : base("DelinquencyMSOneoffPenalty")
        {
        }

        public int DelinquencyMSOneoffPenaltyKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public ILineItemSetup OneOffCharge
        {
            // This table's column is spelled OneOffCharge, unlike OneoffCharge in
            // DelinquencyMSOneoffCharge; the reference here and the count below must use the same
            // spelling.
            get { return GetReference<LineItemSetup>("OneOffCharge"); }
        }

        public Result GetDelinquencyMSOneoffPenaltiesCount(ref int p_Count)
        {
            return CountSameCode("OneOffCharge", ref p_Count);
        }
    }

    /// <summary>The one-off penalties of milestones.</summary>
    public class DelinquencyMSOneoffPenaltyCollection : BusinessCollection<DelinquencyMSOneoffPenalty>, IDelinquencyMSOneoffPenaltyCollection
    {
        public DelinquencyMSOneoffPenaltyCollection()
            : base("DelinquencyMSOneoffPenalty")
        {
        }
    }
    #endregion

    #region Credit rate
    /// <summary>Credit rating points (a credit rating points code) a milestone gives.</summary>
    public class DelinquencyMSCreditRate : DelinquencyMSAction, IDelinquencyMSCreditRate
    {
        public DelinquencyMSCreditRate()
            : base("DelinquencyMSCreditRate")
        {
        }

        public int DelinquencyMSCreditRateKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public ICreditRatingPointsCode CreditRatingPointsCode
        {
            // CreditRatingPointsCode has Code as its ID column, and its LoadByKey loads by that
            // Code whenever one is set.
            get { return GetReference<CreditRatingPointsCode>("CreditRatingPointsCode"); }
        }

        public Result GetDelinquencyMSCreditRateCount(ref int p_Count)
        {
            // Counts the other rows of this milestone that give the same credit rating points
            // code.
            return CountSameCode("CreditRatingPointsCode", ref p_Count);
        }
    }

    /// <summary>The credit ratings of milestones.</summary>
    public class DelinquencyMSCreditRateCollection : BusinessCollection<DelinquencyMSCreditRate>, IDelinquencyMSCreditRateCollection
    {
        public DelinquencyMSCreditRateCollection()
            : base("DelinquencyMSCreditRate")
        {
        }
    }
    #endregion
}
