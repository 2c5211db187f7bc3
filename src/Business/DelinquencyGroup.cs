/*
 * Maps a delinquency group to a DelinquencyGroup row. GroupKey is the row key, Code and
 * DisplayOrder are plain columns, and DelinquencySetup and EntrySchemeFormula are references read
 * through GetReference. Validate refuses a code that another group of the same setup already
 * holds, and the collection loads one setup's groups sorted by DisplayOrder.
 */
using Welririx.Billing.Common;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    #region Interfaces
    /// <summary>A delinquency group of a setup.</summary>
    public interface IDelinquencyGroup : IComponent
    {
        int GroupKey { get; set; }
        string Code { get; set; }
        IDelinquencySetup DelinquencySetup { get; }
        IEventHandler EntrySchemeFormula { get; }
    }

    /// <summary>The delinquency groups.</summary>
    public interface IDelinquencyGroupCollection : IComponentCollection
    {
        Result LoadDelinquencyGroupBySetup(int p_SetupKey);
    }
    #endregion

    /// <summary>
    /// A delinquency group. Its code is unique within its setup.
    /// </summary>
    public class DelinquencyGroup : BillingComponent, IDelinquencyGroup
    {
        public DelinquencyGroup()
            : base("DelinquencyGroup")
        {
        }

        public int GroupKey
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

        public IDelinquencySetup DelinquencySetup
        {
            get { return GetReference<DelinquencySetup>("DelinquencySetup"); }
        }

        public IEventHandler EntrySchemeFormula
        {
            get { return GetReference<WelririxEventHandler>("EntrySchemeFormula"); }
        }

        /// <summary>The code is unique within the setup.</summary>
        protected override Result Validate(bool p_Adding)
        {
            // CountOthers skips this row's own key and needs both columns to match. Re-saving G1
            // in setup North therefore passes, but a second G1 in North counts 1 and fails with
            // DuplicateGroupCode. A G1 in another setup is not counted.
            if (CountOthers("Code", "DelinquencySetup") > 0)
            {
                return new Result(this, Errors.DuplicateGroupCode, ResultSeverity.Error, "The delinquency group code '" + Code + "' is already used in this setup.");
            }
            return Result.Success;
        }
    }

    /// <summary>The delinquency groups.</summary>
    public class DelinquencyGroupCollection : BusinessCollection<DelinquencyGroup>, IDelinquencyGroupCollection
    {
        public DelinquencyGroupCollection()
            : base("DelinquencyGroup")
        {
        }

        /// <summary>Loads the groups of a setup in display order.</summary>
        public Result LoadDelinquencyGroupBySetup(int p_SetupKey)
        {
            // Keeps the rows whose DelinquencySetup equals p_SetupKey and orders them by
            // DisplayOrder cast to int, so groups stored with orders 2 and 1 load as 1, 2.
            return LoadWhere(r => DataValues.Equal(r["DelinquencySetup"], p_SetupKey), r => Converter.CastToInt(r["DisplayOrder"]));
        }
    }
}
