/*
 * Code-behind for the delinquency schemes popup. It declares a search grid layout, edit boxes for
 * setup, group and scheme, and a grid whose columns show the scheme key, setup, group and scheme.
 * Page_Load is empty, so the control only exposes these fields.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Billing {
    public class SetupDelinquencySchemesPopup : System.Web.UI.UserControl {
#region Controls

		protected SearchGridLayout sglSchemes ;
		
        /// <summary>
        /// The three edit boxes match the setup, group and scheme columns of gdDelinquencySchemes,
        /// and the key column has no matching box.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox               ebDelinquencySetup ;
        protected Welririx.UI.Web.Controls.EditBox               ebDelinquencyGroup ;
        protected Welririx.UI.Web.Controls.EditBox               ebDelinquencyScheme ;
        protected Welririx.UI.Web.Controls.Grid                  gdDelinquencySchemes ;

        protected Welririx.UI.Web.Controls.GridColumn            gcDelinquencySchemeKey ;
        protected Welririx.UI.Web.Controls.GridColumn            gcDelinquencySetup ;
        protected Welririx.UI.Web.Controls.GridColumn            gcDelinquencyGroup ;
        protected Welririx.UI.Web.Controls.GridColumn            gcDelinquencyScheme ;

        protected void Page_Load(object sender, EventArgs e) {
        }

#endregion
    }
}
