namespace Welririx.Billing
{
    /// <summary>When a milestone action is performed; the names are the values the gdPerformOn grid columns post.</summary>
    public enum PerformDMSActionType
    {
        /// <summary>Not set (NullDef and INVALID are the same value).</summary>
        Undefined = 0,
        NullDef = Undefined,
        INVALID = Undefined,
        /// <summary>When the account enters the milestone.</summary>
        Entry = 1,
        /// <summary>When the account leaves the milestone.</summary>
        Exit = 2,
        /// <summary>On each day the account stays in the milestone.</summary>
        Day = 3
    }

    /// <summary>Whether a milestone setting is a value or a formula.</summary>
    public enum FormulaOrValue
    {
        Value = 0,
        Formula = 1
    }

    /// <summary>Result codes of the delinquency setup applet's own failures.</summary>
    public enum DelinquencyError
    {
        UNABLE_TO_GET_FORMULA_KEY = 200,
        UNABLE_TO_GET_FORMULA_RECORDS = 201,
        UNABLE_TO_GET_OBJ = 202,
        UNABLE_TO_GET_CTRL = 203,
        UNABLE_TO_GET_SOURCE = 204,
        EXCEPTION_OCCURE = 205
    }

    /// <summary>The billing family of a bill type or line item.</summary>
    public enum BillingFamily
    {
        Null = 0,
        Utility = 1,
        Property = 2
    }

    /// <summary>The kind of a line item setup.</summary>
    public enum LineItemSetupTypeIndicator
    {
        Null = 0,
        OneOff = 1,
        Deposit = 2
    }

    /// <summary>The use of a one-off line item setup.</summary>
    public enum LineItemSetupOneOffOption
    {
        Null = 0,
        Charge = 1,
        Penalty = 2
    }
}

namespace Welririx.Billing.Common
{
    /// <summary>Result codes of the Billing business rules.</summary>
    public static class Errors
    {
        public const long DuplicateGroupCode = 9;
        public const long DuplicateSchemeCode = 10;
        public const long DuplicateMilestoneCode = 11;
        public const long BILLTYPEINEXEMPTION = 12;
        public const long DuplicateSetupName = 13;
        public const long ERROR = 100;
        public const long DUPLICATEKEY = 101;
        public const long RECORDCHANGED = 102;
        public const long OBJECTISNULL = 103;
        public const long VALUENOTSET = 104;
        public const long SQLFUNCTIONCALLFAILED = 105;
        public const long NOCHILDREN = 106;
    }

    /// <summary>Key values of the setup tables that mean "not defined".</summary>
    public enum SandMSetupKeyValues
    {
        CPSETKeyNotDefined = 1,
        BillTypeNotDefined = 1
    }
}
