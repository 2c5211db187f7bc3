using System;

using Welririx.Core;
using Welririx.Core.Business;

using Welririx.UI.Web.Controls;



namespace Welririx.Billing
{
    /// <summary>
    /// SetupDelinquencyComments class - This page creates an popup window and hosts SetupDelinquencySetup_Comments page
    /// </summary>
    /// <remarks>This page creates an popup window and hosts SetupDelinquencySetup_Comments page</remarks>
    public class SetupDelinquencyComments : System.Web.UI.UserControl
    {
        protected HTMLComments HTMLComments;

        public SetupDelinquencyComments()
        {
        }

        private void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Page_Load is attached here, during Init, so it runs in the Load phase; without
        /// InitializeComponent it is never called.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(Page_Load);
        }
    }
}
