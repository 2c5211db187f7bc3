/*
 * Code-behind that only declares a bill type grid and its five columns for the page markup to use;
 * Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    public class SetupDelinquency_BillTypes : System.Web.UI.UserControl
    {
        protected Grid gdBillType;
        protected GridColumn gcBillTypeKey;
        protected GridColumn gcBillType;
        protected GridColumn gcDescription;
        protected GridColumn gcBillingFamily;
        protected GridColumn gcStatus;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
