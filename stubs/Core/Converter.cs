// Stand-in for the Welririx platform's value conversions (Welririx.Core.Converter) and null defaults (Welririx.Core.Business.NullDefault).
using System;
using System.Globalization;

namespace Welririx.Core
{
    /// <summary>Lenient conversions: null and unparsable values give the null defaults.</summary>
    public static class Converter
    {
        /// <summary>null gives ""; an enum gives its member name.</summary>
        public static string CastToString(object p_Value)
        {
            if (p_Value == null || p_Value is DBNull) return Business.NullDefault.StringDefault;
            return Convert.ToString(p_Value, CultureInfo.InvariantCulture);
        }

        public static int CastToInt(object p_Value)
        {
            if (p_Value == null || p_Value is DBNull) return Business.NullDefault.IntDefault;
            if (p_Value is Enum) return Convert.ToInt32(p_Value);
            int l_Int;
            if (int.TryParse(CastToString(p_Value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l_Int)) return l_Int;
            decimal l_Dec;
            if (decimal.TryParse(CastToString(p_Value).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out l_Dec)) return (int)l_Dec;
            return Business.NullDefault.IntDefault;
        }

        public static decimal CastToDecimal(object p_Value)
        {
            decimal l_Dec;
            if (p_Value != null && decimal.TryParse(CastToString(p_Value).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out l_Dec)) return l_Dec;
            return Business.NullDefault.DecimalDefault;
        }

        /// <summary>"Y", "YES", "TRUE", "1" and "ON" are true.</summary>
        public static bool StringToBoolean(string p_Value)
        {
            string l_Value = (p_Value ?? "").Trim().ToUpperInvariant();
            return l_Value == "Y" || l_Value == "YES" || l_Value == "TRUE" || l_Value == "1" || l_Value == "ON";
        }

        public static bool CastToBool(object p_Value)
        {
            if (p_Value is bool) return (bool)p_Value;
            return StringToBoolean(CastToString(p_Value));
        }
    }
}

namespace Welririx.Core.Business
{
    /// <summary>The values that stand for "not set".</summary>
    public static class NullDefault
    {
        public static string StringDefault { get { return ""; } }
        public static int IntDefault { get { return 0; } }
        public static bool BoolDefault { get { return false; } }
        public static decimal DecimalDefault { get { return 0m; } }
    }
}
