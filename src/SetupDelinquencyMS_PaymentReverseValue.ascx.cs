/*
 * Code-behind for the payment-reverse value panel. It exposes one edit box for the reverse-payment
 * milestone, and its Page_Load is empty.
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
    public class SetupDelinquencyMS_PaymentReverseValue : System.Web.UI.UserControl {
#region Controls
        protected Welririx.UI.Web.Controls.EditBox ebReversePaymentMilestone ;

#endregion
    
        protected void Page_Load(object sender, EventArgs e) {
        }
    }
}
