// Stand-in for the Welririx platform's Result type (Welririx.Core): the outcome of every platform and business call.
using System;

namespace Welririx.Core
{
    /// <summary>Severity of a <see cref="Result"/>; Warning and above are not a success.</summary>
    public enum ResultSeverity { Info = 0, Warning = 1, Error = 2, Severe = 3, Failure = 4, ErrorUser = 5 }

    /// <summary>Severity codes of the older message API, cast to <see cref="ResultSeverity"/>.</summary>
    public enum Severity { Error = ResultSeverity.Error }

    /// <summary>Message codes used as Result codes.</summary>
    public enum MessageSeverityCode { Failed = 1 }

    /// <summary>The outcome of a call: success, "no data found" (still a success), or a failure with its code.</summary>
    public class Result
    {
        /// <summary>Code of the "no data found" outcome.</summary>
        public const long NoDataFoundCode = -1;

        public Result(object p_Sender, long p_Code, ResultSeverity p_Severity, string p_Description)
            : this(p_Sender, p_Code, p_Severity, p_Description, null)
        {
        }

        public Result(object p_Sender, long p_Code, ResultSeverity p_Severity, string p_Description, Exception p_Exception)
        {
            Code = p_Code;
            Severity = p_Severity;
            Description = p_Description;
            Exception = p_Exception;
        }

        /// <summary>A new successful result.</summary>
        public static Result Success
        {
            get { return new Result(null, 0, ResultSeverity.Info, null); }
        }

        /// <summary>A new "no data found" result: a success that found nothing.</summary>
        public static Result NoDataFound
        {
            get { return new Result(null, NoDataFoundCode, ResultSeverity.Info, "No data found"); }
        }

        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }
        public Exception Exception { get; private set; }

        public bool IsSuccess { get { return Severity < ResultSeverity.Warning; } }
        public bool HasFailed { get { return !IsSuccess; } }
        public bool IsNoDataFound { get { return IsSuccess && Code == NoDataFoundCode; } }

        /// <summary>Combines two results: the more severe one wins, a plain success gives way to another result of its severity;
        /// a failure keeps its code and description.</summary>
        public static Result operator +(Result p_Left, Result p_Right)
        {
            if (p_Left == null) return p_Right;
            if (p_Right == null) return p_Left;
            if (p_Right.Severity > p_Left.Severity) return p_Right;
            if (p_Left.Severity > p_Right.Severity) return p_Left;
            if (p_Left.IsSuccess && (p_Left.Code == 0 || p_Right.Code == NoDataFoundCode)) return p_Right;
            return p_Left;
        }

        public static bool operator ==(Result p_Left, Result p_Right)
        {
            if (ReferenceEquals(p_Left, p_Right)) return true;
            if ((object)p_Left == null || (object)p_Right == null) return false;
            return p_Left.Severity == p_Right.Severity && p_Left.Code == p_Right.Code;
        }

        public static bool operator !=(Result p_Left, Result p_Right)
        {
            return !(p_Left == p_Right);
        }

        public override bool Equals(object p_Other)
        {
            return this == (p_Other as Result);
        }

        public override int GetHashCode()
        {
            return ((int)Severity * 397) ^ Code.GetHashCode();
        }

        public override string ToString()
        {
            return Severity + " " + Code + (Description == null ? "" : ": " + Description);
        }
    }
}
