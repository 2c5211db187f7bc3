/*
 * Code-behind for the auto-decrement value panel. It exposes edit boxes for the milestone and the
 * below-amount value inside the graAutoDecrementValue group area, and its Page_Load does nothing.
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
    public class SetupDelinquencyMS_AutoDecrementValue : System.Web.UI.UserControl {
#region Controls
        protected Welririx.UI.Web.Controls.EditBox ebAutoDecrementMilestone;
        protected Welririx.UI.Web.Controls.EditBox ebAutoDecrementBelowAmount;

        protected Welririx.UI.Web.Controls.GroupArea graAutoDecrementValue;

#endregion
    
        protected void Page_Load(object sender, EventArgs e) {
        }
    }
}
