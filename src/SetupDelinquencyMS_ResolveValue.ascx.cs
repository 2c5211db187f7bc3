/*
 * Code-behind for the resolve value panel. It holds a below-amount edit box and the
 * graResolveValue group area, and its Page_Load does nothing.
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
    public class SetupDelinquencyMS_ResolveValue : System.Web.UI.UserControl {
#region Controls
        protected Welririx.UI.Web.Controls.EditBox ebResolveBelowAmount;
        protected Welririx.UI.Web.Controls.GroupArea graResolveValue;

#endregion
    
        protected void Page_Load(object sender, EventArgs e) {
        }
    }
}
