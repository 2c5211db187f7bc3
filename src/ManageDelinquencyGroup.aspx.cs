using System;
using Welririx.UI.Web.Controls;


namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for ManageDelinquencyGroup.
	/// </summary>
	public class ManageDelinquencyGroup : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Each protected control field is filled in by control ID when the page is built. Renaming
		/// a field without renaming its control leaves the field null.
		/// </summary>
		protected EditBox ebGroupKey;
		protected Welririx.UI.Web.Controls.GroupArea graDelinquencyGroup;
		protected Welririx.UI.Web.Controls.NavigationBar nbDelinquencyGroup;
		protected Welririx.UI.Web.Controls.EditBox ebEntrySchemeFormula;
		protected Welririx.UI.Web.Controls.EditBox ebHiddenFormulaKey;
		protected Welririx.UI.Web.Controls.GroupArea graDelinquencyGroupComments;
		protected Welririx.UI.Web.Controls.GroupArea GroupArea1;
		protected Welririx.UI.Web.Controls.TextTemplate ttCommentsLink;
		protected Welririx.UI.Web.Controls.UserControlContainer uccComments;
		protected Welririx.UI.Web.Controls.EditBox ebDisplayOrder;

		/// <summary>
		/// Wired in InitializeComponent. It runs on first requests and postbacks alike, before
		/// child controls run their own Load.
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
