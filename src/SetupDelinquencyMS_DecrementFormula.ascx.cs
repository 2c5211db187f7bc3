/*
 * Code-behind for the decrement milestone formula panel. It holds the formula edit box and a
 * second edit box for the formula's key, and its Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;

namespace Welririx.Billing {
    public class SetupDelinquencyMS_DecrementFormula : System.Web.UI.UserControl {
#region Controls
        protected Welririx.UI.Web.Controls.EditBox ebDecrementMilestoneFormula ;
        protected Welririx.UI.Web.Controls.EditBox ebHiddenDecrementMilestoneFormulaKey ;

#endregion
    
        protected void Page_Load(object sender, EventArgs e) {
        }
    }
}
