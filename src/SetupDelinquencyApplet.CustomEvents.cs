/*
 * Implements the custom events of the delinquency setup applet: a row count helper, the save
 * command, view swaps between formula and value editors for milestone fields, tab filling, the
 * correspondence process setup lookup, and building nodes for the delinquency tree. Save reads the
 * "Action", "ParentId" and "ChildId" state values and dispatches to the matching save routine for
 * setup, group, scheme or milestone records. The selection handlers share the milestone component
 * held in CompList under m_DELINQUENCYMILESTONE. On each swap they clear whichever representation
 * is no longer shown, so a milestone field keeps either a formula or a value. The tree helpers
 * build node ids from m_SelectedNode and pair a fixed list of node prefixes with a fixed list of
 * display names by index.
 */
using System;

using Welririx.AccessSecurity;
using Welririx.Billing;
using Welririx.Common;
using Welririx.Common.DataAccess;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.Master;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Popups;
using Welririx.Core.Search;
using Welririx.Core.Region;
using Welririx.Collections;

namespace Welririx.Billing
{
	/// <summary>
	/// Delinquency Setup Applet object.
	/// </summary>
	public partial class SetupDelinquencyApplet : VisualApplet
	{
		#region Custom Event
		/// <summary>
		/// GetCountNumber( p_TableColumn, p_WhereParameter, out p_iChildCount )
		/// </summary>
		/// <returns> a Result object indicates success or failure. 
		/// p_TableColumn table name & column names are seperated by comma.
		/// p_WhereParameter table name & value seperated by comma.
		/// p_iChildCount return count number.
		/// </returns>
		public Result GetCountNumber(string p_TableColumn, string p_WhereParameter, out int p_iChildCount)
		{
			Result l_Result = Result.Success;
			// Only the part before the first '.' is used as the table name for loading the schema.
			// For example "Table.Column" gives "Table", while the full string is still passed as
			// the column.
			string[] l_TableName=p_TableColumn.Split('.');
			// Starts at zero, so the caller sees 0 whenever schema loading or data source setup
			// fails before SelectCount runs.
			p_iChildCount=0;
			DBOperativeCollection l_ColumnColl = new DBOperativeCollection();
			if (l_ColumnColl != null)
			{
				l_ColumnColl.Add(new IDOperativeByCommonID(m_FamilyNAME, p_TableColumn));
			}
			DBOperativeCollection l_WhereColl = new DBOperativeCollection();
			// With no filter value, the where collection stays empty and SelectCount counts across
			// the whole table.
			if ((p_WhereParameter != null) && (p_WhereParameter != NullDefault.StringDefault))
			{
				// The filter compares the same column named in p_TableColumn for equality with
				// p_WhereParameter.
				l_WhereColl.Add(new  IDOperativeByCommonID(m_FamilyNAME, p_TableColumn, ComparisonOperator.Equal, p_WhereParameter));
			}
			CDBSchema l_Schema = new CDBSchema();
			DataSource l_DataSource = new DataSource();
			SchemaLoader l_Loader = new SchemaLoader(CurrentUser.GetProvider());
			// The schema is generated and then extended for the same table, and the data source is
			// initialised only after both succeed. If generation fails, no extra message is added
			// and the loader's result is returned unchanged.
			l_Result += l_Loader.GenerateSchemaByCommonID(m_FamilyNAME, l_TableName[0], out l_Schema);	
			if (l_Result.IsSuccess)
			{
				l_Result += l_Loader.AddToSchemaByCommonID(m_FamilyNAME, l_TableName[0], ref l_Schema);
				if (l_Result.IsSuccess)
				{
					l_Result += l_DataSource.Init(l_Schema, CurrentUser.GetProvider());
					if (l_Result.IsSuccess)
					{
						l_Result += l_DataSource.SelectCount(l_ColumnColl,l_WhereColl,   out p_iChildCount);
					}
					else
					{
						l_Result += new Result(this,ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("GetCountNumberUnabletoRunStatement"));
					}
				}
				else
				{
					l_Result += new Result(this,ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("GetCountNumberUnabletoLoadSchema"));
				}
			}
			return l_Result;
		}
		/// <summary>
		/// OnSaveRecord()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnSaveRecord() 
		{
			Result l_Result = Result.Success;
			// When page validation fails, nothing is saved and a successful result is returned, so
			// the modal window stays open.
			if (ValidatePageControls())
			{
				string l_sAction =NullDefault.StringDefault;
				int l_iParentId = NullDefault.IntDefault;
				int l_iNodeId = NullDefault.IntDefault;
				object l_oAction = GetStateValue("Action");
				object l_oParentId =GetStateValue("ParentId");
				object l_oNodeId = GetStateValue("ChildId");
				// A new top-level setup has no parent or child, so both ids are replaced with the
				// integer default. This keeps missing "ParentId" or "ChildId" state from failing
				// the null check below.
				if (Converter.CastToString(l_oAction).ToUpper().Equals("ADDDELINQUENCYSETUP"))
				{
					l_oParentId =NullDefault.IntDefault;
					l_oNodeId =NullDefault.IntDefault;
				}
				if ((l_oAction!=null) && (l_oParentId!=null) && (l_oNodeId!=null))
				{
					// The action is trimmed and upper-cased here, so the comparisons below match
					// regardless of case or surrounding spaces.
					l_sAction = Converter.CastToString(l_oAction).Trim().ToUpper();
					l_iParentId= Converter.CastToInt(Converter.CastToString(l_oParentId));
					l_iNodeId =Converter.CastToInt(Converter.CastToString(l_oNodeId));
				}
				else
				{
					l_Result += new Result(this,ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("OnSaveRecordUnabletoGetSessionValue"));	
				}
				if (l_Result.IsSuccess)
				{
					// The current page is stored before dispatching, so it is already recorded
					// whichever save routine runs.
					SaveStateValue("CurrentPage",m_DELINQUENCY_Page);
					if (l_sAction.Equals("ADDDELINQUENCYSETUP")
						|| l_sAction.Equals("UPDATEDELINQUENCYSETUP"))
					{
						l_Result += OnSaveDelinquencySetupRecord(l_sAction);
					}
					else if (l_sAction.Equals("ADDDELINQUENCYGROUP")
						|| l_sAction.Equals("UPDATEDELINQUENCYGROUP"))
					{
						l_Result += OnSaveDelinquencyGroupRecord(l_sAction, l_iParentId, l_iNodeId);
					}
					else if (l_sAction.Equals("ADDDELINQUENCYSCHEME") 
						|| l_sAction.Equals("UPDATEDELINQUENCYSCHEME"))
					{
						l_Result += OnSaveDelinquencySchemeRecord(l_sAction, l_iParentId, l_iNodeId);
					}
					else if (l_sAction.Equals("ADDDELINQUENCYMILESTONE") 
						|| l_sAction.Equals("UPDATEDELINQUENCYMILESTONE"))
					{
                        // Milestone saves require formula names. If the check fails, a message box
                        // is shown and the method returns at once, skipping both the save and the
                        // closing of the modal view.
                        if (!ValidateFormulaNames())
                        {
                            String l_Text = NullDefault.StringDefault;
                            LoadLocalString(ref l_Text, "FormulaNameNotProvided");
                            l_Result += this.OpenMessageBox(l_Text, CmdShowMessageBox.MessageBoxType.OK);
                            return l_Result;
                        }
						l_Result += OnSaveDelinquencyMilestoneRecord(l_sAction, l_iParentId, l_iNodeId);
					}
					// Only a fully successful save closes the modal view. An action matching none
					// of the branches also reaches this point with a success result and closes it.
					if (l_Result.IsSuccess)
					{
						l_Result += CloseModalView("OnCloseWindow");
					}
					else
					{
						// The accumulated result is replaced by what CheckFailure returns for the
						// failing code and description.
						l_Result = CheckFailure(l_Result.Code, l_Result.Description);
					}
				}
			}
			return l_Result;
		}
		/// <summary>
		/// OnSelectDuration()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnSelectDuration()
		{
			Result l_Result = Result.Success;
			// Each selection handler clears "SelectedNodeName" before swapping the editor view.
			this.SaveStateValue("SelectedNodeName",NullDefault.StringDefault);
			IDelinquencyMilestone l_Milestone = (IDelinquencyMilestone)this.CompList.GetByID(m_DELINQUENCYMILESTONE);
			// The specifier is compared by its string form, so only the exact text "Formula" picks
			// the formula editor, and any other value falls back to the value editor.
			string l_sDurationSpecifier = l_Milestone.DurationSpecifier.ToString();
			string l_sControlContainerId = this.GetControlContainerId("uccDuration");
			// The container for "uccDuration" receives one of two user controls under PagePath,
			// chosen by the milestone's duration specifier.
			if(l_sDurationSpecifier.Equals("Formula"))
			{
				l_Result += this.SwapView(l_sControlContainerId, this.PagePath + "\\SetupDelinquencyMS_DurationFormula.ascx");
			}
			else
			{
				l_Result += this.SwapView(l_sControlContainerId, this.PagePath + "\\SetupDelinquencyMS_DurationValue.ascx");
			}
			return l_Result;
		}
		/// <summary>
		/// OnSelectCreditPoint()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnSelectCreditPoint()
		{
			Result l_Result = Result.Success;
			this.SaveStateValue("SelectedNodeName",NullDefault.StringDefault);
			IDelinquencyMilestone l_Milestone = (IDelinquencyMilestone)this.CompList.GetByID(m_DELINQUENCYMILESTONE);
			if (l_Milestone != null)
			{
				string l_sCreditPointSpecifier = Converter.CastToString(l_Milestone.CreditRatingPointsSpecifier);
				string l_sControlContainerId = this.GetControlContainerId("uccCreditPoint");
				// Switching to formula resets the fixed points to the integer default, and
				// switching to value clears the formula. The milestone therefore holds only the
				// representation being edited.
				if(l_sCreditPointSpecifier.Equals("Formula"))
				{
					l_Milestone.CreditRatingPoints= NullDefault.IntDefault;
					l_Result += this.SwapView(l_sControlContainerId, this.PagePath + "\\SetupDelinquencyMS_CreditPointFormula.ascx");
				}
				else
				{
					l_Milestone.CreditRatingPointsFormula.Clear();
					l_Result += this.SwapView(l_sControlContainerId, this.PagePath + "\\SetupDelinquencyMS_CreditPointValue.ascx");
				}
			}
			else
			{
				l_Result += new Result(this,ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("OnSelectDurationUnabletoLoadObj"));	
			}
			return l_Result;
		}
		/// <summary>
		/// OnSelectNextFormula()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnSelectNextFormula()
		{
			Result l_Result = Result.Success;
			this.SaveStateValue("SelectedNodeName",NullDefault.StringDefault);
			IDelinquencyMilestone l_Milestone = (IDelinquencyMilestone)this.CompList.GetByID(m_DELINQUENCYMILESTONE);
			if (l_Milestone != null)
			{
				string l_sNextMilestoneSpecifier = Converter.CastToString(l_Milestone.NextMilestoneSpecifier);
				string l_sControlContainerId = this.GetControlContainerId("uccNextFormula");
				if(l_sNextMilestoneSpecifier.Equals("Formula"))
				{
					// In formula mode the fixed next-milestone key is reset to the default. In
					// value mode the formula is cleared instead.
					l_Milestone.NextMilestone.MilestoneKey= Welririx.Core.Business.NullDefault.IntDefault;
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_NextFormula.ascx");
				}
				else
				{
					l_Result += l_Milestone.NextMilestoneFormula.Clear();
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_NextValue.ascx");
					// After swapping to the value editor, a previously chosen milestone (key above
					// zero) is shown again by loading its code into the "ebNextMilestone" control.
					if ((l_Result.IsSuccess) && (l_Milestone.NextMilestone.MilestoneKey >0))
					{
						l_Result += DisplayMilestoneCode( GetDecoratedName("ebNextMilestone"), l_Milestone.NextMilestone.MilestoneKey);		
					}
				}
			}
			else
			{
				l_Result += new Result(this,ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("OnSelectNextFormulaUnabletoLoadObj"));	
			}
			return l_Result;
		}
		/// <summary>
		/// OnSelectDecrementFormula()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnSelectDecrementFormula()
		{
			Result l_Result = Result.Success;
			this.SaveStateValue("SelectedNodeName",NullDefault.StringDefault);
			IDelinquencyMilestone l_Milestone = (IDelinquencyMilestone)this.CompList.GetByID(m_DELINQUENCYMILESTONE);
			if (l_Milestone != null)
			{
				string l_sControlContainerId = this.GetControlContainerId("uccDecrementFormula");
				// Follows the same pattern as the next-milestone handler, but for the decrement
				// milestone and the "ebDecrementMilestone" control.
				if(l_Milestone.DecrementMilestoneSpecifier ==FormulaOrValue.Formula )
				{
					l_Milestone.DecrementMilestone.MilestoneKey=Welririx.Core.Business.NullDefault.IntDefault;
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_DecrementFormula.ascx");
				}
				else
				{
					l_Result += l_Milestone.DecrementMilestoneFormula.Clear();
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_DecrementValue.ascx");
					if ((l_Result.IsSuccess) && (l_Milestone.DecrementMilestone.MilestoneKey >0))
					{
						l_Result += DisplayMilestoneCode( GetDecoratedName("ebDecrementMilestone"), l_Milestone.DecrementMilestone.MilestoneKey);		
					}
				}
			}
			else
			{
				l_Result += new Result(this,ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("OnSelectDecrementFormulaUnabletoLoadObj"));	
			}
			return l_Result;
		}
		/// <summary>
		/// OnSelectReversePaymentFormula()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnSelectReversePaymentFormula()
		{
			Result l_Result = Result.Success;
			this.SaveStateValue("SelectedNodeName",NullDefault.StringDefault);
			// Uses an "as" cast, so a component of another type gives null and leads to the
			// NOComponent error below rather than an exception.
			IDelinquencyMilestone l_Milestone = this.CompList.GetByID(m_DELINQUENCYMILESTONE) as IDelinquencyMilestone;
			if (l_Milestone != null)
			{
				string l_sControlContainerId = this.GetControlContainerId("uccPaymentReversal");
				// Formula mode resets the reverse-payment milestone key. Value mode clears its
				// formula and re-displays any existing milestone code.
				if(l_Milestone.ReversePayMilestoneSpecifier ==FormulaOrValue.Formula )
				{
					l_Milestone.ReversePayMilestone.MilestoneKey=Welririx.Core.Business.NullDefault.IntDefault;
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_PaymentReverseFormula.ascx");
				}
				else
				{
					l_Result += l_Milestone.ReversePayMilestoneFormula.Clear();
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_PaymentReverseValue.ascx");
					if ((l_Result.IsSuccess) && (l_Milestone.ReversePayMilestone.MilestoneKey >0))
					{
						l_Result += DisplayMilestoneCode( GetDecoratedName("ebReversePaymentMilestone"), l_Milestone.ReversePayMilestone.MilestoneKey);		
					}
				}
			}
			else
			{
				l_Result += new Result(this,ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnSelectReversePaymentFormulaUnabletoLoadObj"));	
			}
			return l_Result;
		}
		/// <summary>
		/// OnSelectAutoDecrementFormula()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnSelectAutoDecrementFormula()
		{
			Result l_Result = Result.Success;
			this.SaveStateValue("SelectedNodeName",NullDefault.StringDefault);
			IDelinquencyMilestone l_Milestone = this.CompList.GetByID(m_DELINQUENCYMILESTONE) as IDelinquencyMilestone;
			if (l_Milestone != null)
			{
				string l_sControlContainerId = this.GetControlContainerId("uccAutoDecrementFormula");
				// Formula mode resets both the auto-decrement milestone key and the below-amount
				// threshold, because both are replaced by the formula.
				if(l_Milestone.AutoDecrementMSSpecifier ==FormulaOrValue.Formula )
				{
					l_Milestone.AutoDecrementMilestone.MilestoneKey= Welririx.Core.Business.NullDefault.IntDefault;
					l_Milestone.AutoDecrementBelowAmount= Welririx.Core.Business.NullDefault.DecimalDefault;
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_AutoDecrementFormula.ascx");
				}
				else
				{
					l_Result += l_Milestone.AutoDecrementMSFormula.Clear();
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_AutoDecrementValue.ascx");
					if ((l_Result.IsSuccess) && (l_Milestone.AutoDecrementMilestone.MilestoneKey >0))
					{
						l_Result += DisplayMilestoneCode( GetDecoratedName("ebAutoDecrementMilestone"), l_Milestone.AutoDecrementMilestone.MilestoneKey);		
					}
				}
			}
			else
			{
				l_Result += new Result(this,ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnSelectAutoDecrementFormulaUnabletoLoadObj"));	
			}
			return l_Result;
		}
		/// <summary>
		/// OnSelectResolveFormula()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnSelectResolveFormula()
		{
			Result l_Result = Result.Success;
			this.SaveStateValue("SelectedNodeName",NullDefault.StringDefault);
			IDelinquencyMilestone l_Milestone = this.CompList.GetByID(m_DELINQUENCYMILESTONE) as IDelinquencyMilestone;
			if (l_Milestone != null)
			{
				string l_sControlContainerId = this.GetControlContainerId("uccResolveFormula");
				// Formula mode resets the fixed resolve-below amount. Value mode clears the
				// resolve formula, and no control is refilled afterwards.
				if(l_Milestone.ResolveSpecifier ==FormulaOrValue.Formula )
				{
					l_Milestone.ResolveBelowAmount = NullDefault.DecimalDefault;
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_ResolveFormula.ascx");
				}
				else
				{
					l_Result += l_Milestone.ResolveFormula.Clear();
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_ResolveValue.ascx");
				}
			}
			else
			{
				l_Result += new Result(this,ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnSelectResolveFormulaUnabletoLoadObj"));	
			}
			return l_Result;
		}
		/// <summary>
		/// OnSelectResolutionCodeFormula()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnSelectResolutionCodeFormula()
		{
			Result l_Result = Result.Success;
			this.SaveStateValue("SelectedNodeName",NullDefault.StringDefault);
			IDelinquencyMilestone l_Milestone = this.CompList.GetByID(m_DELINQUENCYMILESTONE) as IDelinquencyMilestone;
			if (l_Milestone != null)
			{
				string l_sControlContainerId = this.GetControlContainerId("uccResolutionCode");
				// Formula mode blanks the resolution code. Value mode clears the formula and, when
				// a code is present, writes it back into the m_ebRESOLUTIONCODE control.
				if(l_Milestone.ResolutionCodeSpecifier ==FormulaOrValue.Formula )
				{
					l_Milestone.ResolutionCode.Code = NullDefault.StringDefault;
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_ResolutionCodeFormula.ascx");
				}
				else
				{
					l_Result += l_Milestone.ResolutionCodeFormula.Clear();
					l_Result += this.SwapView(l_sControlContainerId, PagePath + "\\SetupDelinquencyMS_ResolutionCodeValue.ascx");
					if ((l_Result.IsSuccess) && (l_Milestone.ResolutionCode.Code !=NullDefault.StringDefault))
					{
						l_Result += this.SetControlValue(GetDecoratedName(m_ebRESOLUTIONCODE), l_Milestone.ResolutionCode.Code);		
					}
				}
			}
			else
			{
				l_Result += new Result(this,ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnSelectResolutionCodeFormulaUnabletoLoadObj"));	
			}
			return l_Result;
		}
		/// <summary>
		/// OnClickBillTypeTabPage()
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		public Result OnClickBillTypeTabPage(params object[] p_BillDetails)
		{
			Result l_Result = Result.Success;
			// The first event argument is passed to FillTab as a string, and the bill type grid is
			// loaded only if the tab was filled successfully.
			l_Result += FillTab(this.VContext.SourceID, Converter.CastToString(p_BillDetails[0]), this.PagePath + "/SetupDelinquency_BillTypes.ascx");
			if(l_Result.IsSuccess)
			{
				l_Result += LoadDelinquencySetupBillTypeGrid();
			}
			// When the event comes from a source whose id contains "tbDelinquencySwap", the grid
			// is disabled whatever the earlier steps returned.
			if (VContext.SourceID.Contains("tbDelinquencySwap"))
			{
				l_Result += this.EnableControl("gdBillType", false);
			}
			return l_Result;
		}
        /// <summary>
        /// OnClickCommentsTabPage()
        /// </summary>
        /// <returns> a Result object indicates success or failure. </returns>
        public Result OnClickCommentsTabPage(params object[] p_BillDetails)
		{
			Result l_Result = Result.Success;
			// Fills the comments tab the same way as the bill type tab, disabling "HTMLComments"
			// for sources whose id contains "tbDelinquencySwap".
			l_Result += FillTab(this.VContext.SourceID, Converter.CastToString(p_BillDetails[0]), this.PagePath + "/SetupDelinquencyComments.ascx");
			if (VContext.SourceID.Contains("tbDelinquencySwap"))
			{
				l_Result += this.EnableControl("HTMLComments", false);
			}
			return l_Result;
		}
        /// <summary>
        /// OnCorrespondenceProcessSetupPopup()
        /// </summary>
        /// <returns> a Result object indicates success or failure. </returns>
        public Result OnCorrespondenceProcessSetupPopup()
        {
            Result l_Result = Result.Success;
            Int32 l_CorrespondenceProcessSetupKey = NullDefault.IntDefault;

            IDelinquencyMSNotice l_Notice = (IDelinquencyMSNotice)this.CompList.GetByID(m_DelinquencyMSNoticeComp);

            GridState l_Grid = (GridState)GetControlValueContaining("grdMSNotice");
            // When a row is selected in "grdMSNotice", the notice component is reloaded for that
            // row's key, so the setup key read next belongs to the selected notice.
            if (l_Notice != null && l_Grid != null && l_Grid.SelectedKey != null)
            {
                l_Notice.MilestoneNoticeKey = Converter.CastToInt(l_Grid.SelectedKey);
                l_Result += l_Notice.LoadByKey();
            }

            if (l_Notice != null)
                l_CorrespondenceProcessSetupKey = l_Notice.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey;
            else
                l_Result += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, "CorrespondenceProcessSetup component is NULL in OnCorrespondenceProcessSetupZoom().", l_Result.Exception);

            // A defined key above CPSETKeyNotDefined opens the lookup applet with that key and 0.
            // Otherwise the accumulated result is reset to success, which drops any earlier
            // errors, and the lookup opens with 1 and 1.
            if (l_CorrespondenceProcessSetupKey != NullDefault.IntDefault && l_CorrespondenceProcessSetupKey > (int)Common.SandMSetupKeyValues.CPSETKeyNotDefined)
                l_Result += CallChildApplet("Welririx.Core.Correspondence.CorrespondenceSetupLookupApplet", new EventDelegate(this.OnCorrespondenceProcessSetupPopupClose), true, l_CorrespondenceProcessSetupKey, 0);
            else
            {
                l_Result = Result.Success;
                l_Result += CallChildApplet("Welririx.Core.Correspondence.CorrespondenceSetupLookupApplet", new EventDelegate(this.OnCorrespondenceProcessSetupPopupClose), true, 1, 1);
            }

            return l_Result;
        }
        /// <summary>
        /// OnCorrespondenceProcessSetupPopupClose()
        /// </summary>
        /// <returns> a Result object indicates success or failure. </returns>
        public Result OnCorrespondenceProcessSetupPopupClose(params object[] p_Return)
        {
            Result l_Result = Result.Success;
            // The first returned value is treated as the chosen setup key. A missing array, an
            // empty array or the integer default leaves the notice and grid untouched and returns
            // success.
            if (p_Return != null && p_Return.Length > 0 && Converter.CastToInt(p_Return[0]) != NullDefault.IntDefault)
            {
                IDelinquencyMSNotice l_Notice = this.CompList.GetByID(m_DelinquencyMSNoticeComp) as IDelinquencyMSNotice;
                if (l_Notice != null)
                {
                    l_Notice.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey = Converter.CastToInt(p_Return[0]);
                    GridState l_Grid = (GridState)GetControlValueContaining("grdMSNotice");
                    if (l_Grid != null)
                    {
                        // Both cells are written on the "_EDITOR_RECORD_" row: the setup name into
                        // the m_CORRESPONDENCESETUPGridColumn column and the key into
                        // "gcCorrespondenceProcessSetupKey".
                        l_Result += l_Grid.SetCellValue("_EDITOR_RECORD_", l_Grid.Columns[m_CORRESPONDENCESETUPGridColumn], l_Notice.CorrespondenceProcessSetup.Name);
                        l_Result += l_Grid.SetCellValue("_EDITOR_RECORD_", l_Grid.Columns["gcCorrespondenceProcessSetupKey"], l_Notice.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey);
                    }
                    else
                        l_Result += new Result(this, ResultCodesApplet.NOGridState, ResultSeverity.Error, LoadLocalString("CannotFindGridState", "grdMSNotice"));
                }
            }
            return l_Result;
        }

        #endregion

        #region private methods
        ///<summary>
        /// DisplayMilestoneCode
        ///</summary>
        private Result DisplayMilestoneCode(string p_ControlName, int p_MilestoneKey)
		{
			Result l_Result = Result.Success;
			String l_MileStoneCode = NullDefault.StringDefault;
			// The control is written only when the milestone code was loaded, so a failed lookup
			// leaves the control's current text unchanged.
			l_Result +=GetMilestoneCode(p_MilestoneKey, out l_MileStoneCode);
			if (l_Result.IsSuccess)
			{
				l_Result +=  this.SetControlValueContaining(p_ControlName, l_MileStoneCode);		
			}
			return l_Result;
		}
		/// <summary>
		/// <para>
		/// Get Milstone Code.
		/// </para>
		/// </summary>
		/// <param name="p_MilestoneKey">Milstone Key.</param>
		/// <param name="p_MilestoneCode">to store Milstone Code.</param>
		/// <returns> a Result object indicates success or failure.</returns>
		private Result GetMilestoneCode(int p_MilestoneKey,out String p_MilestoneCode)
		{
			Result l_Result=Result.Success;
			p_MilestoneCode = NullDefault.StringDefault;
			// A separate component is created for the lookup, so loading by key does not overwrite
			// the milestone being edited in CompList.
			IDelinquencyMilestone l_Milestone = (IDelinquencyMilestone) NewComponent(m_DELINQUENCYMILESTONEMoniker);
			if (l_Milestone!=null)
			{
				l_Milestone.MilestoneKey=p_MilestoneKey;
				l_Result+=l_Milestone.LoadByKey();
				if (l_Result.IsSuccess)
				{
					// The out value stays at the string default unless LoadByKey succeeds.
					p_MilestoneCode =l_Milestone.Code;					
				}
				else
				{
					l_Result +=new Result(this,ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("GetMilestoneCodeUnabletoLoadByKey"));	
				}
			}
			else
			{
				l_Result +=new Result(this,ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("GetMilestoneCodeUnabletoCreateComponent"));	
			}
			return l_Result;
		}
		/// <summary>
		/// <para>
		/// Add Action Tree node.
		/// </para>
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		private Result AddSchemeActionNodes()
		{
			Result l_Result = Result.Success;
			// Eight prefixes whose positions must match the eight display names in
			// AddHardCodedNodes. Without the "Utility Billing" licence, the deposit demand entry
			// is null.
			string[] l_NodePrefix = { Converter.CastToString(DELINQUENCY_NODE_TYPE.DAServiceRequest),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.DAOneoffCharge),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.DAAlert),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.DANotice),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.DALog),
											   this.CurrentUser.HasLicense("Utility Billing")? Converter.CastToString(DELINQUENCY_NODE_TYPE.DADepositDemand):null,
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.DAOneoffPenalty),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.DACreditRating)
										   };
			l_Result += AddHardCodedNodes(l_NodePrefix);
			return l_Result;
		}
		/// <summary>
		/// <para>
		/// Add Milestone Tree node.
		/// </para>
		/// </summary>
		/// <returns> a Result object indicates success or failure. </returns>
		private Result AddSchemeMilestoneNodes()
		{
			Result l_Result = Result.Success;
			// Milestone prefixes follow the same order as the action prefixes. The deposit demand
			// prefix is always present here, but its node is still skipped without the licence
			// because its display name is null.
			string[] l_NodePrefix = { Converter.CastToString(DELINQUENCY_NODE_TYPE.MLServiceRequest),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.MLOneoffCharge),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.MLAlert),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.MLNotice),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.MLLog),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.MLDepositDemand),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.MLOneoffPenalty),
											   Converter.CastToString(DELINQUENCY_NODE_TYPE.MLCreditRating)
										   };
			l_Result += AddHardCodedNodes(l_NodePrefix);
			return l_Result;
		}
		/// <summary>
		/// Adds one child node under m_SelectedNode for each display name, using the prefix at the
		/// same index. p_NodePrefix must have at least as many entries as there are names (eight).
		/// </summary>
		private Result AddHardCodedNodes( string[] p_NodePrefix )
		{
			Result l_Result = Result.Success;
			SetupDelinquencyApplet.DELINQUENCY_NODE l_DelinquencySetupNodeInfo = new DELINQUENCY_NODE();
			string[] l_sCodeDes = new string[]{m_ServiceRequestName,
												   m_OneoffChargesName,
												   m_AlertsName,
												   m_NoticesName,
												   m_LogsName,
												   this.CurrentUser.HasLicense("Utility Billing")?m_DepositDemand:null,
												   m_OneoffPenalty,
												   _CREDITRATING_NAME};
			// The selected node id is split on '_', and the loop reads the fourth segment,
			// l_NodeId[3], into each child id.
			string[] l_NodeId = m_SelectedNode.NodeId.Split('_');
			if(l_NodeId.Length>0)
			{	
				for(int l_i=0;l_i <l_sCodeDes.Length;l_i++)
				{
					// For example, with prefix P, NodeKey 7, index 2, selected node id "S_7_0_9"
					// and ParentKey 3, the id becomes "P_7_2_9|S:3".
					l_DelinquencySetupNodeInfo.NodeId =p_NodePrefix[l_i]+ "_" + m_SelectedNode.NodeKey + "_" + l_i +"_"+ l_NodeId[3] + "|" + l_NodeId[0] + ":" + this.m_SelectedNode.ParentKey;
					l_DelinquencySetupNodeInfo.NodeText =l_sCodeDes[l_i];
					l_DelinquencySetupNodeInfo.ParentNodeId =m_SelectedNode.NodeId;
					// Entries with an empty or null name, such as deposit demand without the
					// licence, get no node but still take up their index.
					if (!string.IsNullOrEmpty(l_DelinquencySetupNodeInfo.NodeText) )
					{
						l_Result+=AddCodeNode(l_DelinquencySetupNodeInfo);
					}
					// The check runs after every index against the accumulated result. Once a
					// failure is present, each later pass appends this message again.
					if (!l_Result.IsSuccess)
					{
						l_Result += new Result(this,4, ResultSeverity.Error, LoadLocalString("AddHardCodedNodesErrrorCheckingChildrenNode"));
					}
				}
			}
			return l_Result;
		}
		/// <summary>
		/// AddPredefinedNodes
		/// </summary>
		/// <param name="p_ParentnodeId"></param>
		/// <param name="p_NodeId"></param>
		/// <param name="p_NodeDisplayName"></param>
		/// <returns> a Result object indicates success or failure. </returns>
		private Result AddPredefinedNodes( string p_ParentnodeId,string p_NodeId, string p_NodeDisplayName)
		{
			Result l_Result = Result.Success;
			// The node gets no icon, and a no-more-nodes command follows only if adding the node
			// succeeded, so the tree shows it as a leaf.
			TreeNodeWeb l_TreeNode = new TreeNodeWeb(p_NodeId, p_NodeDisplayName);
			l_TreeNode.IconUrl = "none";
			l_Result += this.Page.AddCommand(new  CmdAddTreeNode(m_Delinquency_Tree_Id, p_ParentnodeId ,l_TreeNode,true));
			if(l_Result.IsSuccess)
			{
				l_Result += this.Page.AddCommand(new  CmdNoMoreTreeNodes(m_Delinquency_Tree_Id,p_NodeId));
			}
			return l_Result;
		}

		/// <summary>
		/// Adds a node under p_NodeInfo.ParentNodeId with the given icon, marking it expandable
		/// when CheckforChildren succeeds for its id.
		/// </summary>
		private Result AddCodeNode(SetupDelinquencyApplet.DELINQUENCY_NODE p_NodeInfo, 
															  string p_MenuFirstOption ,int p_iFirstAccessId , string p_MenuSecondOption, int p_iSecondAccessId, string p_IconUrl)
		{
			Result l_Result = Result.Success;
			TreeNodeWeb l_TreeNode = new TreeNodeWeb(p_NodeInfo.NodeId, p_NodeInfo.NodeText);
			l_TreeNode.IconUrl = p_IconUrl;
			//if there is children, mark that child has children so that the POC icon can be displayed.
			if( this.CheckforChildren( p_NodeInfo.NodeId ).IsSuccess == true )
			{
				l_TreeNode.MightHaveChildren = true;	
			}
			else
			{
				l_TreeNode.MightHaveChildren = false;
			}
			l_Result +=this.Page.AddCommand(new  CmdAddTreeNode(m_Delinquency_Tree_Id, p_NodeInfo.ParentNodeId,l_TreeNode));
			if(l_Result.IsSuccess)
			{
				// Each context menu is added only after the node itself was added, and only when
				// its option is not the string default. AddContextMenu's return value is not
				// combined into the result.
				if(!p_MenuFirstOption.Equals(NullDefault.StringDefault))
				{
					AddContextMenu(p_MenuFirstOption ,l_TreeNode,p_iFirstAccessId);
				}
				if(!p_MenuSecondOption.Equals(NullDefault.StringDefault))
				{
					AddContextMenu(p_MenuSecondOption,l_TreeNode,p_iSecondAccessId);
				}
			}
			return l_Result;
		}
        #endregion
    }
}
