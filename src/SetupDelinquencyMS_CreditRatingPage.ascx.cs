/*
 * Code-behind for the credit-rating milestone page. Its grid grdCreditRate has columns for the
 * milestone credit-rate key, milestone key, credit rating point code, request condition formula,
 * perform-on, auto-generate, display order and handler key. Page_Load is empty, so the control
 * only declares these fields.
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
    public class SetupDelinquencyMS_CreditRatingPage : System.Web.UI.UserControl {
#region Controls

        protected Welririx.UI.Web.Controls.Grid              grdCreditRate ;
    
        protected Welririx.UI.Web.Controls.GridColumn        gcMilestoneCreditRateKey ;
        protected Welririx.UI.Web.Controls.GridColumn        gcMileStoneKey ;
        protected Welririx.UI.Web.Controls.GridColumn        gcCreditRatingPointCode ;
        protected Welririx.UI.Web.Controls.GridColumn        gcRequestConditionalFormula ;
        /// <summary>
        /// gdPerformOn and gdDisplayOrder use a gd prefix but are GridColumn fields like the gc
        /// ones.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn        gdPerformOn ;
        protected Welririx.UI.Web.Controls.GridColumn        gcAutoGenerate ;
        protected Welririx.UI.Web.Controls.GridColumn        gdDisplayOrder ;
        protected Welririx.UI.Web.Controls.GridColumn        gcHandlerKey ;

#endregion
    
        protected void Page_Load(object sender, EventArgs e) {
        }
    }
}
