using System.Linq;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    /// <summary>
    /// Base of the Billing components: look-ups among the other rows of the component's table.
    /// </summary>
    public abstract class BillingComponent : BusinessComponent
    {
        protected BillingComponent(string p_TableName)
            : base(p_TableName)
        {
        }

        /// <summary>Counts the other rows of the table that hold this component's values in these columns
        /// (references compare by key, text ignoring case).</summary>
        protected int CountOthers(params string[] p_Columns)
        {
            int l_Key = Key;
            return Rows(TableName).Count(r => r.Key != l_Key && p_Columns.All(c => DataValues.Equal(r[c], GetValue(c))));
        }
    }
}
