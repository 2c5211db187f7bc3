using System;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for ManageDelinquencySetup.
	/// </summary>
	public class ManageDelinquencySetup : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Filled in by control ID when the page is built. A field whose name matches no control
		/// stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea graDelinquencySetup;
		protected Welririx.UI.Web.Controls.GroupArea graDelinquencySetupComments;
		protected Welririx.UI.Web.Controls.NavigationBar nbDelinquencySetup;
		protected Welririx.UI.Web.Controls.EditBox ebHiddenFormulaKey;
		protected Welririx.UI.Web.Controls.TextTemplate ttCommentsLink;
		protected Welririx.UI.Web.Controls.UserControlContainer uccComments;
		protected Welririx.UI.Web.Controls.EditBox ebEntryGroupFormula;

		/// <summary>
		/// Runs on first requests and postbacks alike, before child controls run their own Load.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{

		}
				
		#region Web Form Designer generated code
		/// <summary>
		/// Raises OnInit event
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
