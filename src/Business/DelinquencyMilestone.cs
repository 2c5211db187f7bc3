/*
 * Models a delinquency milestone as a record-backed component. Plain values such as Code, Level,
 * Duration and the two amounts are read and written by column name through GetValue and SetValue.
 * The linked scheme, the follow-on milestones, the resolution and the formulas are fetched as
 * referenced components through GetReference. Each rule a milestone carries comes as a pair: an
 * IEventHandler formula and a FormulaOrValue specifier stored beside it. Validate refuses a second
 * milestone with the same Code in the same Scheme and then looks up the resolution. The collection
 * loads one scheme's milestones sorted by Level.
 */
using Welririx.Billing.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    #region Interfaces
    /// <summary>A milestone of a delinquency scheme.</summary>
    public interface IDelinquencyMilestone : IComponent
    {
        /// <summary>
        /// Reads and writes the base Key directly, so MilestoneKey and Key can never differ.
        /// </summary>
        int MilestoneKey { get; set; }
        string Code { get; set; }
        int Level { get; set; }
        /// <summary>
        /// The linked scheme, milestones, resolution and formulas have no setters on the interface
        /// and are reached only through their references.
        /// </summary>
        IDelinquencyScheme Scheme { get; }
        IDelinquencyMilestone NextMilestone { get; }
        IDelinquencyMilestone DecrementMilestone { get; }
        IDelinquencyMilestone ReversePayMilestone { get; }
        IDelinquencyMilestone AutoDecrementMilestone { get; }
        IDelinquencyResolution ResolutionCode { get; }
        /// <summary>
        /// Each formula below pairs with a stored specifier of the same stem ending in Specifier,
        /// AutoDecrementMS standing for the auto decrement milestone rule.
        /// </summary>
        IEventHandler DurationFormula { get; }
        IEventHandler CreditRatingPointsFormula { get; }
        IEventHandler NextMilestoneFormula { get; }
        IEventHandler DecrementMilestoneFormula { get; }
        IEventHandler ReversePayMilestoneFormula { get; }
        IEventHandler AutoDecrementMSFormula { get; }
        IEventHandler ResolveFormula { get; }
        IEventHandler ResolutionCodeFormula { get; }
        FormulaOrValue DurationSpecifier { get; set; }
        FormulaOrValue CreditRatingPointsSpecifier { get; set; }
        FormulaOrValue NextMilestoneSpecifier { get; set; }
        FormulaOrValue DecrementMilestoneSpecifier { get; set; }
        FormulaOrValue ReversePayMilestoneSpecifier { get; set; }
        FormulaOrValue AutoDecrementMSSpecifier { get; set; }
        FormulaOrValue ResolveSpecifier { get; set; }
        FormulaOrValue ResolutionCodeSpecifier { get; set; }
        /// <summary>
        /// Duration exists on the class but not on this interface, so a caller holding an
        /// IDelinquencyMilestone sees only DurationFormula and DurationSpecifier.
        /// </summary>
        int CreditRatingPoints { get; set; }
        decimal AutoDecrementBelowAmount { get; set; }
        decimal ResolveBelowAmount { get; set; }
    }

    /// <summary>The delinquency milestones.</summary>
    public interface IDelinquencyMilestoneCollection : IComponentCollection
    {
        /// <summary>
        /// Takes the scheme's integer key rather than an IDelinquencyScheme.
        /// </summary>
        Result LoadDelinquencyMilestoneByScheme(int p_SchemeKey);
    }
    #endregion

    /// <summary>
    /// A delinquency milestone. Its code is unique within its scheme; LoadByID finds it by Code and Scheme.
    /// </summary>
    public class DelinquencyMilestone : BillingComponent, IDelinquencyMilestone
    {
        /// <summary>
        /// Passes the same name, DelinquencyMilestone, that DelinquencyMilestoneCollection passes
        /// to its base.
        /// </summary>
        public DelinquencyMilestone()
            : base("DelinquencyMilestone")
        {
        }

        #region Properties
        public int MilestoneKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        public int Level
        {
            get { return GetValue<int>("Level"); }
            set { SetValue("Level", value); }
        }

        /// <summary>
        /// Stored under the Duration column, beside DurationSpecifier and DurationFormula.
        /// </summary>
        public int Duration
        {
            get { return GetValue<int>("Duration"); }
            set { SetValue("Duration", value); }
        }

        public int CreditRatingPoints
        {
            get { return GetValue<int>("CreditRatingPoints"); }
            set { SetValue("CreditRatingPoints", value); }
        }

        public decimal AutoDecrementBelowAmount
        {
            get { return GetValue<decimal>("AutoDecrementBelowAmount"); }
            set { SetValue("AutoDecrementBelowAmount", value); }
        }

        public decimal ResolveBelowAmount
        {
            get { return GetValue<decimal>("ResolveBelowAmount"); }
            set { SetValue("ResolveBelowAmount", value); }
        }

        /// <summary>
        /// The Scheme column also forms half of the ID columns and half of the uniqueness check in
        /// Validate.
        /// </summary>
        public IDelinquencyScheme Scheme
        {
            get { return GetReference<DelinquencyScheme>("Scheme"); }
        }

        /// <summary>
        /// Next, decrement, reverse pay and auto decrement transitions each come from their own
        /// column, each resolved as a DelinquencyMilestone.
        /// </summary>
        public IDelinquencyMilestone NextMilestone
        {
            get { return GetReference<DelinquencyMilestone>("NextMilestone"); }
        }

        public IDelinquencyMilestone DecrementMilestone
        {
            get { return GetReference<DelinquencyMilestone>("DecrementMilestone"); }
        }

        public IDelinquencyMilestone ReversePayMilestone
        {
            get { return GetReference<DelinquencyMilestone>("ReversePayMilestone"); }
        }

        public IDelinquencyMilestone AutoDecrementMilestone
        {
            get { return GetReference<DelinquencyMilestone>("AutoDecrementMilestone"); }
        }

        public IDelinquencyResolution ResolutionCode
        {
            // Fetched as a DelinquencyResolution, the object on which Validate calls LoadByID.
            get { return GetReference<DelinquencyResolution>("ResolutionCode"); }
        }
        #endregion

        #region Formulas and their specifiers
        /// <summary>
        /// Each formula getter asks GetReference for a WelririxEventHandler and hands it out as
        /// IEventHandler.
        /// </summary>
        public IEventHandler DurationFormula
        {
            get { return GetReference<WelririxEventHandler>("DurationFormula"); }
        }

        public IEventHandler CreditRatingPointsFormula
        {
            get { return GetReference<WelririxEventHandler>("CreditRatingPointsFormula"); }
        }

        public IEventHandler NextMilestoneFormula
        {
            get { return GetReference<WelririxEventHandler>("NextMilestoneFormula"); }
        }

        public IEventHandler DecrementMilestoneFormula
        {
            get { return GetReference<WelririxEventHandler>("DecrementMilestoneFormula"); }
        }

        public IEventHandler ReversePayMilestoneFormula
        {
            get { return GetReference<WelririxEventHandler>("ReversePayMilestoneFormula"); }
        }

        public IEventHandler AutoDecrementMSFormula
        {
            get { return GetReference<WelririxEventHandler>("AutoDecrementMSFormula"); }
        }

        public IEventHandler ResolveFormula
        {
            get { return GetReference<WelririxEventHandler>("ResolveFormula"); }
        }

        public IEventHandler ResolutionCodeFormula
        {
            get { return GetReference<WelririxEventHandler>("ResolutionCodeFormula"); }
        }

        /// <summary>
        /// Unlike the formulas, the specifiers are stored values with setters, written through
        /// SetValue like plain fields.
        /// </summary>
        public FormulaOrValue DurationSpecifier
        {
            get { return GetValue<FormulaOrValue>("DurationSpecifier"); }
            set { SetValue("DurationSpecifier", value); }
        }

        public FormulaOrValue CreditRatingPointsSpecifier
        {
            get { return GetValue<FormulaOrValue>("CreditRatingPointsSpecifier"); }
            set { SetValue("CreditRatingPointsSpecifier", value); }
        }

        public FormulaOrValue NextMilestoneSpecifier
        {
            get { return GetValue<FormulaOrValue>("NextMilestoneSpecifier"); }
            set { SetValue("NextMilestoneSpecifier", value); }
        }

        public FormulaOrValue DecrementMilestoneSpecifier
        {
            get { return GetValue<FormulaOrValue>("DecrementMilestoneSpecifier"); }
            set { SetValue("DecrementMilestoneSpecifier", value); }
        }

        public FormulaOrValue ReversePayMilestoneSpecifier
        {
            get { return GetValue<FormulaOrValue>("ReversePayMilestoneSpecifier"); }
            set { SetValue("ReversePayMilestoneSpecifier", value); }
        }

        public FormulaOrValue AutoDecrementMSSpecifier
        {
            get { return GetValue<FormulaOrValue>("AutoDecrementMSSpecifier"); }
            set { SetValue("AutoDecrementMSSpecifier", value); }
        }

        public FormulaOrValue ResolveSpecifier
        {
            get { return GetValue<FormulaOrValue>("ResolveSpecifier"); }
            set { SetValue("ResolveSpecifier", value); }
        }

        public FormulaOrValue ResolutionCodeSpecifier
        {
            get { return GetValue<FormulaOrValue>("ResolutionCodeSpecifier"); }
            set { SetValue("ResolutionCodeSpecifier", value); }
        }
        #endregion

        #region Methods
        /// <summary>LoadByID finds the milestone of Scheme with this Code.</summary>
        protected override string[] IDColumns
        {
            // A new array is built on each read, so changing a returned array does not change the
            // ID columns.
            get { return new[] { "Code", "Scheme" }; }
        }

        /// <summary>The code is unique within the scheme; ResolutionCode points at the row of its Code (none when unknown).</summary>
        protected override Result Validate(bool p_Adding)
        {
            // CountOthers looks for other records sharing both Code and Scheme, and a single match
            // is enough to refuse. Example: code L1 in schemes 7 and 8 passes, but a second L1 in
            // scheme 7 fails.
            if (CountOthers("Code", "Scheme") > 0)
            {
                return new Result(this, Errors.DuplicateMilestoneCode, ResultSeverity.Error, "The delinquency milestone code '" + Code + "' is already used in this scheme.");
            }

            // Runs only after the duplicate check passes. Its Result is not read, so Validate
            // returns Success whether or not the lookup found a row.
            ResolutionCode.LoadByID();
            return Result.Success;
        }
        #endregion
    }

    /// <summary>The delinquency milestones.</summary>
    public class DelinquencyMilestoneCollection : BusinessCollection<DelinquencyMilestone>, IDelinquencyMilestoneCollection
    {
        public DelinquencyMilestoneCollection()
            : base("DelinquencyMilestone")
        {
        }

        /// <summary>Loads the milestones of a scheme by level.</summary>
        public Result LoadDelinquencyMilestoneByScheme(int p_SchemeKey)
        {
            // Keeps rows whose Scheme value equals p_SchemeKey under DataValues.Equal, and orders
            // them by Level passed through Converter.CastToInt.
            return LoadWhere(r => DataValues.Equal(r["Scheme"], p_SchemeKey), r => Converter.CastToInt(r["Level"]));
        }
    }
}
