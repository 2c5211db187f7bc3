using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;


namespace Welririx.Billing
{
    /// <summary>
    /// SetupDelinquencyFormulaPopup class - This page creates an popup window and hosts SetupDelinquencySetup_FormulaPopup page
    /// </summary>
    /// <remarks>This page creates an popup window and hosts SetupDelinquencySetup_FormulaPopup page</remarks>
    public class SetupDelinquencyFormulaPopup : Page
    {
        protected Grid CalcGrid;
        protected NavigationBar PageNavBar;
        protected Button button1;
        protected Button button2;
        protected Button button3;

        public SetupDelinquencyFormulaPopup()
        {
        }

        private void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// public Grid SelectionGrid obj
        /// </summary>
        public Grid SelectionGrid
        {
            // Returns CalcGrid itself, not a copy, so callers change this page's grid; it is null
            // until ASP.NET binds the field from the markup.
            get
            {
                return CalcGrid;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Wires Page_Load during Init so it runs at Load.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(Page_Load);
        }
    }
}
