/*
 * Code-behind for an ASP.NET page built on the Welririx Page base class, declaring its edit boxes,
 * group areas, navigation bar, comments control, text template and user-control container as
 * protected fields filled from markup controls with matching IDs; Page_Load is empty and is wired
 * to Load during OnInit.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for ManageDelinquencyScheme.
	/// </summary>
	public class ManageDelinquencyScheme : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebEntryMilestoneFormula;
		protected Welririx.UI.Web.Controls.EditBox ebDisplayOrder;
		protected Welririx.UI.Web.Controls.GroupArea graDelinquencyScheme;
		protected Welririx.UI.Web.Controls.GroupArea graDelinquencySchemeComments;
		protected Welririx.UI.Web.Controls.NavigationBar nbDelinquencyScheme;
		protected Welririx.UI.Web.Controls.EditBox ebHiddenFormulaKey;
		protected Welririx.UI.Web.Controls.HTMLComments cmtSchemeComments;
		protected Welririx.UI.Web.Controls.TextTemplate ttCommentsLink;
		protected Welririx.UI.Web.Controls.UserControlContainer uccComments;
		protected Welririx.UI.Web.Controls.EditBox ebSchemeKey;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
				
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Called ahead of base.OnInit so the Load handler is in place before the Load event
			// fires.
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
