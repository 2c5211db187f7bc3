/*
 * Code-behind for an ASP.NET page built on the Welririx Page base class, exposing its edit boxes,
 * drop-down boxes, check boxes, group boxes and user-control containers as protected fields. The
 * fields hold no values of their own; the page framework fills them when the markup declares
 * controls whose IDs match their names. OnInit wires Page_Load to the Load event and then runs the
 * base class initialization. Page_Load does nothing, so all behavior comes from the base class and
 * the controls.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for ManageDelinquencyMilestone.
	/// </summary>
	public class ManageDelinquencyMilestone : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Each field name must stay identical to its control ID in the markup, because the match
		/// is by name; renaming a field here alone leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbDelinquencyMilestone;
		protected Welririx.UI.Web.Controls.EditBox ebLevel;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFindValidEndDate;
		protected Welririx.UI.Web.Controls.DropDownBox ddEndOn;
		protected Welririx.UI.Web.Controls.DropDownBox ddCreditHistoryPoint;
		protected Welririx.UI.Web.Controls.EditBox ebMilestoneCode;
		protected Welririx.UI.Web.Controls.DropDownBox ddDurationDayType;
		protected Welririx.UI.Web.Controls.DropDownBox ddDurationSpecifier;
		protected Welririx.UI.Web.Controls.DropDownBox ddDueAfterDateType;
		protected Welririx.UI.Web.Controls.EditBox ebDueAfter;
		protected Welririx.UI.Web.Controls.CheckBox chkDisconnectMilestone;
		protected Welririx.UI.Web.Controls.GroupArea graMilestone;
		protected Welririx.UI.Web.Controls.DropDownBox ddNextMileStone;
		protected Welririx.UI.Web.Controls.EditBox ebAutoDecrementFormula;
		protected Welririx.UI.Web.Controls.EditBox ebResolveFormula;
		protected Welririx.UI.Web.Controls.EditBox ebDecrementMilestone;
		protected Welririx.UI.Web.Controls.EditBox ebFullPayment;
		protected Welririx.UI.Web.Controls.CheckBox chkEntry;
		protected Welririx.UI.Web.Controls.CheckBox chkIncrement;
		protected Welririx.UI.Web.Controls.CheckBox chkDecrement;
		protected Welririx.UI.Web.Controls.EditBox ebDisplayOrder;
		protected Welririx.UI.Web.Controls.DropDownBox ddCreditRatingApplyto;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected Welririx.UI.Web.Controls.UserControlContainer uccDuration;
		protected Welririx.UI.Web.Controls.UserControlContainer uccNextFormula;
		protected Welririx.UI.Web.Controls.EditBox ebDecrementMilestoneValue;
		protected Welririx.UI.Web.Controls.EditBox ebNextMilestoneValue;
		protected Welririx.UI.Web.Controls.UserControlContainer uccCreditPoint;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
				
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the Load event is raised; without this call Page_Load would never be invoked.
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
