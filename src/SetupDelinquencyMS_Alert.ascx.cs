/*
 * Code-behind for a user control that holds the milestone alert grid gridMSAlert and its columns.
 * These include alert key, condition formula, advancement, decrement, full payment, formula, the
 * account, address and contact targets, and display order. OnInit subscribes Page_Load to the Load
 * event, and Page_Load is empty, so nothing runs on load beyond the base user control's behaviour.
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
    public class SetupDelinquencyMS_Alert : System.Web.UI.UserControl {


        protected Welririx.UI.Web.Controls.GridColumn    gridColumn1 ;
        protected Welririx.UI.Web.Controls.GridColumn    gridColumn2 ;
        protected Welririx.UI.Web.Controls.GridColumn    gridColumn3 ;
        protected Welririx.UI.Web.Controls.GridColumn    gcAlertDefineKey ;
        protected Welririx.UI.Web.Controls.GridColumn    gcConditionFormula ;
        protected Welririx.UI.Web.Controls.GridColumn    gcAdvancement ;
        protected Welririx.UI.Web.Controls.GridColumn    gcDecrement ;
        protected Welririx.UI.Web.Controls.GridColumn    gcFullPayment ;
        protected Welririx.UI.Web.Controls.GridColumn    gcFormula ;
        protected Welririx.UI.Web.Controls.GridColumn    gcApplyToAccount ;
        protected Welririx.UI.Web.Controls.GridColumn    gcApplyToAddress ;
        protected Welririx.UI.Web.Controls.GridColumn    gcApplyToContact ;
        protected Welririx.UI.Web.Controls.GridColumn    gcDisplayorder ;

        /// <summary>
        /// ASP.NET binds this protected field to the markup control with the same ID, and the
        /// column fields above are bound the same way.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid    gridMSAlert ;

        private void Page_Load(object sender, EventArgs e) {
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Subscribing in OnInit attaches Page_Load before the Load phase of the page lifecycle
            // is reached.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
