/*
 * Models a delinquency scheme that belongs to a delinquency group, holding its code, display
 * order, comments and an entry milestone formula by column name. Validate refuses a code already
 * used by another scheme of the same group. The collection loads one group's schemes sorted by
 * DisplayOrder.
 */
using Welririx.Billing.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    #region Interfaces
    /// <summary>A delinquency scheme of a group.</summary>
    public interface IDelinquencyScheme : IComponent
    {
        /// <summary>
        /// Reads and writes the base Key directly.
        /// </summary>
        int SchemeKey { get; set; }
        string Code { get; set; }
        IDelinquencyGroup Group { get; }
        IEventHandler EntryMilestoneFormula { get; }
    }

    /// <summary>The delinquency schemes.</summary>
    public interface IDelinquencySchemeCollection : IComponentCollection
    {
        Result LoadDelinquencySchemeByGroup(int p_GroupKey);
    }
    #endregion

    /// <summary>
    /// A delinquency scheme. Its code is unique within its group.
    /// </summary>
    public class DelinquencyScheme : BillingComponent, IDelinquencyScheme
    {
        public DelinquencyScheme()
            : base("DelinquencyScheme")
        {
        }

        public int SchemeKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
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

        public IDelinquencyGroup Group
        {
            get { return GetReference<DelinquencyGroup>("Group"); }
        }

        /// <summary>
        /// Fetched as a WelririxEventHandler and handed out as IEventHandler.
        /// </summary>
        public IEventHandler EntryMilestoneFormula
        {
            get { return GetReference<WelririxEventHandler>("EntryMilestoneFormula"); }
        }

        /// <summary>The code is unique within the group.</summary>
        protected override Result Validate(bool p_Adding)
        {
            // Counts other records with the same Code and Group. Example: code A in groups 1 and 2
            // passes, but a second A in group 1 fails.
            if (CountOthers("Code", "Group") > 0)
            {
                return new Result(this, Errors.DuplicateSchemeCode, ResultSeverity.Error, "The delinquency scheme code '" + Code + "' is already used in this group.");
            }
            return Result.Success;
        }
    }

    /// <summary>The delinquency schemes.</summary>
    public class DelinquencySchemeCollection : BusinessCollection<DelinquencyScheme>, IDelinquencySchemeCollection
    {
        public DelinquencySchemeCollection()
            : base("DelinquencyScheme")
        {
        }

        /// <summary>Loads the schemes of a group in display order.</summary>
        public Result LoadDelinquencySchemeByGroup(int p_GroupKey)
        {
            // Keeps rows whose Group equals p_GroupKey and sorts them by DisplayOrder cast to int.
            return LoadWhere(r => DataValues.Equal(r["Group"], p_GroupKey), r => Converter.CastToInt(r["DisplayOrder"]));
        }
    }
}
