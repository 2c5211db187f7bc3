/*
 * Event handlers for a delinquency setup page, covering three areas. Bill types linked to a setup
 * are edited in a page-state DataTable under "DelinquencySetupBillTypes", where a gcStatus of ADD
 * or DELETE marks pending changes; OnClickAssociateBillType feeds a bill type popup, whose close
 * callback adds rows, and OnRemoveAssociatedBillType removes or flags rows. Both add and remove
 * first ask ValidateBillType whether account delinquency records already use the bill type.
 * Milestone, resolution code and formula text boxes are checked when edited, and problems are
 * queued as validation-message commands rather than failures. Tree handlers run ParseNode to fill
 * m_SelectedNode before acting on it, and share page-state keys such as "SelectedNodeInfo",
 * "SelectedNodeName" and "Action".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Business.Standard;
using Welririx.Core.Data;
using Welririx.Core.Internationalization;
using Welririx.Services.Framework;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using System.Web.UI;
using Welririx.Billing;

using Welririx.UI.Web;
using System.Web;

namespace Welririx.Billing
{
    public partial class SetupDelinquencyApplet : VisualApplet
    {
        /// <summary>
        /// Builds the list of bill type keys currently associated with the setup and opens the bill
        /// type popup with it. It starts from the persisted collection, then applies the pending
        /// edits in the page-state table. For example, persisted keys {10, 20} plus a DELETE row
        /// for 20 and an ADD row for 30 give {10, 30}.
        /// </summary>
        public Result OnClickAssociateBillType()
        {
            Result lobjResult       = Result.Success;          
            // The component is created by type name; `as` gives null when the created object does
            // not implement the interface, which the outer else reports as NOComponent.
            IDelinquencySetupBillTypeCollection lobjDSBillTypeColl = NewComponent("Welririx.Billing.DelinquencySetupBillTypeCollection" ) as IDelinquencySetupBillTypeCollection;
            DataTable lobjDSBillTypes = null;
            
            if (lobjDSBillTypeColl != null)
            {
                // Results are combined with +=, so the IsSuccess check below reflects the
                // collection load. If the state table is missing, no popup opens and the load's
                // result is returned unchanged.
                lobjResult += lobjDSBillTypeColl.Load(); 
                if (lobjResult.IsSuccess)
                {
                    lobjDSBillTypes = this.GetStateValue("DelinquencySetupBillTypes") as DataTable;
                    if (lobjDSBillTypes != null)
                    {
                        // Key list passed to the popup; it starts as every persisted BillTypeKey,
                        // before pending edits are applied.
                        ArrayList lArListKeys = new ArrayList();
                        foreach (IDelinquencySetupBillType lobjDSBillType in lobjDSBillTypeColl)
                        {
                            lArListKeys.Add(lobjDSBillType.BillType.BillTypeKey);
                        }
                        // The enum values are concatenated into the filter as their names, so only
                        // rows whose gcStatus holds exactly the ADD or DELETE name are selected.
                        // Rows with any other status are left out of the adjustment.
                        string lExpressionFilter = "gcStatus = '" + DelinquencySetupBillTypeMode.DELETE + "' OR gcStatus = '" + DelinquencySetupBillTypeMode.ADD + "'";
                        DataRow[] lRowsToEval = lobjDSBillTypes.Select(lExpressionFilter, "gcBillTypeKey ASC");
                        foreach (DataRow lRowToEval in lRowsToEval)
                        {
                            // Enum.Parse turns the stored status text back into the enum. The
                            // filter above guarantees the text is one of the two names, so the
                            // parse cannot meet an unknown value here.
                            if ((DelinquencySetupBillTypeMode)System.Enum.Parse(typeof(DelinquencySetupBillTypeMode), 
                                Converter.CastToString(lRowToEval["gcStatus"])) == DelinquencySetupBillTypeMode.DELETE)
                            {
                                // ArrayList.Remove matches with Equals and removes only the first
                                // match, doing nothing when the key is absent. The boxed row value
                                // must therefore be of the same type as BillTypeKey for the
                                // removal to take effect.
                                lArListKeys.Remove(lRowToEval["gcBillTypeKey"]);
                            }
                            else if ((DelinquencySetupBillTypeMode)System.Enum.Parse(typeof(DelinquencySetupBillTypeMode), 
                                Converter.CastToString(lRowToEval["gcStatus"])) == DelinquencySetupBillTypeMode.ADD)
                            {
                                lArListKeys.Add(lRowToEval["gcBillTypeKey"]);
                            }
                        }

                        // OnBillTypePopupClose is registered as the callback for when the child
                        // applet closes. The six arguments are positional, so their order must
                        // match what the popup applet reads; the adjusted key list goes in the
                        // second slot.
                        lobjResult += CallChildApplet(m_BILLTYPEPOPUPAPPLET_Moniker, new EventDelegate(OnBillTypePopupClose), new object[6] 
                        {   
                            NullDefault.StringDefault, 
                            lArListKeys, 
                            false, false, true, default(BillingFamily)
                        });
                    }
                }
                else
                {
                    //Failed to retreive Pagestate values
                    lobjResult += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Severe, "Unable to retrieve Datatable from State Values in OnClickAssociateBillType().");
                }
            }
            else
            {
                //Failed to enstantiate object
                lobjResult += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Severe, "Unable to create DelinquencySeBillTypeCollection in OnClickAssociateBillType().");
            }
            return lobjResult;
        }

        /// <summary>
        /// Callback run when the bill type popup closes. It expects a GridState as the first
        /// argument and uses only the first selected row, reading fixed cell positions: 2 is the
        /// key, 0 the bill type, 1 the description and 5 the billing family. A close with no
        /// arguments or no selected row does nothing and returns success.
        /// </summary>
        public Result OnBillTypePopupClose(params object[] p_BillType)
        {
            Result lobjResult = Result.Success;         
            DataTable lDtDSBillTypes = null;            
            if (p_BillType != null && p_BillType.Length > 0)
            {
               GridState lGridState = p_BillType[0] as GridState;
               if (lGridState.SelectedRows.Count > 0)
               {  
                   lDtDSBillTypes = this.GetStateValue("DelinquencySetupBillTypes") as DataTable;
                   if (lDtDSBillTypes != null)
                   {
                       // NewRow only creates a detached row with the table's columns; it joins the
                       // table only after the bill type passes validation.
                       DataRow lRow = lDtDSBillTypes.NewRow(); //Create new row

                       bool lBolIsValidBillTypeToAdd;
                       // ValidateBillType reports through its out flag; a bill type that account
                       // delinquency records already use is refused.
                       lobjResult += ValidateBillType(Converter.CastToInt(lGridState.SelectedRows[0].Cells[2].Value), out lBolIsValidBillTypeToAdd);
                       if (lobjResult.IsSuccess)
                       {
                           if (lBolIsValidBillTypeToAdd)
                           {
                               lRow["gcBillTypeKey"] = Converter.CastToInt(lGridState.SelectedRows[0].Cells[2].Value);
                               lRow["gcBillType"] = Converter.CastToString(lGridState.SelectedRows[0].Cells[0].Value);
                               lRow["gcDescription"] = Converter.CastToString(lGridState.SelectedRows[0].Cells[1].Value);
                               lRow["gcBillingFamily"] = Converter.CastToString(lGridState.SelectedRows[0].Cells[5].Value);                              
                               // Marking the row ADD is what lets OnClickAssociateBillType count
                               // it as associated, and lets OnRemoveAssociatedBillType delete it
                               // outright instead of flagging it.
                               lRow["gcStatus"] = DelinquencySetupBillTypeMode.ADD; 
                               lDtDSBillTypes.Rows.Add(lRow);
                               // AcceptChanges resets the DataRowState of every row, so pending
                               // work is tracked only through gcStatus. The table is then stored
                               // back in page state and the grid is rebound from it.
                               lDtDSBillTypes.AcceptChanges();
                               this.SaveStateValue("DelinquencySetupBillTypes", lDtDSBillTypes);
                               lobjResult += BindAssociatedBillTypes(lDtDSBillTypes);
                           }
                           else
                           {
                               // A rejected bill type leaves the table untouched and only shows
                               // the localized message.
                               lobjResult += DisplayMessage("InvalidBillTypeToAdd");
                           }
                       }                       
                   }
                   else
                   {
                       //Failed to retreive Pagestate values
                       lobjResult += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Severe, "Unable to retrieve Datatable from State Values in OnBillTypePopupClose().");
                   }
               }
            }
            return lobjResult;
        }

        /// <summary>
        /// Handles a row removed from the associated bill type grid. Only the first key in
        /// DeletedKeys is processed, and bill types that account delinquency records already use
        /// cannot be removed.
        /// </summary>
        public Result OnRemoveAssociatedBillType()
        {
            DataTable lDtDSBillTypes = null;   
            Result lobjResult = Result.Success;         
            GridState lobjGridAssociatedBillType = GetControlValueContaining("gdBillType") as GridState;
            if (lobjGridAssociatedBillType != null)
            {
                if (lobjGridAssociatedBillType.DeletedKeys.Count > 0)
                {
                    lDtDSBillTypes = this.GetStateValue("DelinquencySetupBillTypes") as DataTable;
                    if (lDtDSBillTypes != null)
                    {
                        // Rows.Find searches by the table's primary key, so the grid's deleted key
                        // must be that primary-key value for the row to be found.
                        DataRow lRow = lDtDSBillTypes.Rows.Find(lobjGridAssociatedBillType.DeletedKeys[0]);

                        bool lBolIsValidBillTypeToDelete;
                        lobjResult += ValidateBillType(Converter.CastToInt(lRow["gcBillTypeKey"]), out lBolIsValidBillTypeToDelete);
                        if (lobjResult.IsSuccess)
                        {
                            if (lBolIsValidBillTypeToDelete)
                            {
                                // A row still marked ADD exists only in page state, so it is
                                // dropped entirely. Any other row is kept and flagged DELETE, so
                                // that OnClickAssociateBillType subtracts its key from the
                                // persisted set.
                                if (lRow["gcStatus"].Equals(Converter.CastToString(DelinquencySetupBillTypeMode.ADD)))
                                {
                                    lRow.Delete();
                                }
                                else
                                {
                                    lRow["gcStatus"] = DelinquencySetupBillTypeMode.DELETE;
                                }

                                if (lobjResult.IsSuccess)
                                {
                                    // After Delete, AcceptChanges removes the row from the table
                                    // for good. For a row flagged DELETE it only commits the
                                    // status change.
                                    lDtDSBillTypes.AcceptChanges();
                                    this.SaveStateValue("DelinquencySetupBillTypes", lDtDSBillTypes);
                                    lobjResult += BindAssociatedBillTypes(lDtDSBillTypes);
                                }
                            }
                            else
                            {
                                // The grid has already dropped the row on the client side;
                                // rebinding from the unchanged table shows it again before the
                                // refusal message appears.
                                lobjResult += BindAssociatedBillTypes(lDtDSBillTypes);
                                lobjResult += DisplayMessage("InvalidBillTypeToDelete");
                            }
                        }                       
                    }
                    else
                    {
                        //Failed to retreive Pagestate values
                        lobjResult += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Severe, "Unable to retrieve Datatable from State Values in OnBillTypePopupClose().");
                    } 
                }                
            }
            else
            {
                //Failed to retreive Pagestate values
                lobjResult += new Result(this, ResultCodesApplet.NOGridState, ResultSeverity.Severe, "Unable to retrieve Gridstate in OnRemoveAssociateBillType().");
            }
            return lobjResult;
        }

        //Checks to make sure the already existing bill types cannot be added or deleted
        private Result ValidateBillType(int p_iBillTypekey, out bool p_bIsValidBillType)
        {
            // Decides whether a bill type may be added to or removed from the setup. It loads the
            // account delinquency collection filtered by the bill type: any record found makes the
            // flag false, and no data makes it true. For example, bill type 42 with two account
            // delinquency records gives false.
            Result lobjResult = Result.Success;
            p_bIsValidBillType = NullDefault.BoolDefault;

            
           // When the component cannot be created or the load fails, the out flag keeps its
           // default value and a Severe result is appended for the caller to see.
           IAccountDelinquencyCollection lobjAccountDelinquencyColl = NewComponent(m_ACCOUNTDELINQUENCYSMoniker, CurrentUser) as IAccountDelinquencyCollection;
             if (lobjAccountDelinquencyColl != null)
             {
                lobjAccountDelinquencyColl.BillType = p_iBillTypekey;
                lobjResult += lobjAccountDelinquencyColl.Load();
                if (lobjResult.IsSuccess)
                {
                    if (!lobjResult.IsNoDataFound)
                    {
                        p_bIsValidBillType = false;
                    }
                    else
                    {
                        p_bIsValidBillType = true;
                    }
                }
                else
                {
                    lobjResult += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Severe, 
                        "Failed to load the AccountDelinquencyCollection object with the BillTypeKey=" + p_iBillTypekey + " in  ValidateBillType()");
                }
			 }
             else
             {
                 lobjResult += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Severe, 
                     "Failed to instantiate the AccountDelinquencyCollection object in  ValidateBillType()");
             }

            return lobjResult;
        }

        #region validate fields added

        /// <summary>
        /// Looks up a milestone by its code within the current scheme and returns its key through
        /// the ref parameter. When the code is unknown or the lookup fails, a validation message is
        /// queued against the source control and the key is set to 1, the same value
        /// OnValueModeTextChange uses for an empty field. If the component cannot be created, the
        /// key is left unchanged and success is returned.
        /// </summary>
        private Result ValidateMilestone(string p_sSourceId, string p_sMilestoneCode, ref int p_iMilestoneKey)
        {
            Result lobjResult = Result.Success;
            IDelinquencyMilestone lobjDelinquencyMilestone =
                NewComponent(m_DELINQUENCYMILESTONEMoniker, CurrentUser) as IDelinquencyMilestone;
            if (lobjDelinquencyMilestone != null)
            {
                lobjDelinquencyMilestone.Code = p_sMilestoneCode;

                // The scheme comes from the "ParentId" state value. When that value is absent, the
                // lookup runs with whatever scheme key the new component already holds.
                Object oScheme = GetStateValue("ParentId");
                if (oScheme != null)
                {
                    lobjDelinquencyMilestone.Scheme.SchemeKey = Welririx.Core.Converter.CastToInt(oScheme);
                }

                lobjResult += lobjDelinquencyMilestone.LoadByID();
                if (lobjResult.IsSuccess)
                {
                    if (lobjResult.IsNoDataFound)
                    {
                        // Queuing the message does not add a failure by itself, so the caller
                        // still goes on to store the key value 1.
                        lobjResult += this.Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(p_sSourceId), LoadLocalString("InvalidMileStone")));
                        p_iMilestoneKey = 1;
                    }
                    else
                    {
                        p_iMilestoneKey = lobjDelinquencyMilestone.MilestoneKey;
                    }
                }
                else
                {
                    lobjResult += this.Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(p_sSourceId), LoadLocalString("InvalidMileStone")));
                    p_iMilestoneKey = 1;
                }
            }
            return lobjResult;
        }

        /// <summary>
        /// Checks a resolution code text box against stored resolution codes. An empty box is not
        /// checked at all.
        /// </summary>
        private Result ValidateResolutionCodeChange(string p_SourceId)
        {
            Result lobjResult = Result.Success;
            string lsResolutionCode = NullDefault.StringDefault;
            lsResolutionCode = Converter.CastToString(GetControlValue(GetDecoratedName(p_SourceId)));
            if (lsResolutionCode != NullDefault.StringDefault)
            {
                IDelinquencyResolution lobjDelinquencyResolution =
                    ServerApplication.NewComponent(m_DELINQUENCYRESOLUTIONMoniker, null, CurrentUser) as IDelinquencyResolution;
                if (lobjDelinquencyResolution != null)
                {
                    lobjDelinquencyResolution.Code = lsResolutionCode;
                    // Plain assignment replaces the running result; at this point it can only hold
                    // Success, so no earlier outcome is lost.
                    lobjResult = lobjDelinquencyResolution.Load();
                    // Only a not-found result produces the localized message; other load failures
                    // are returned to the caller as they are.
                    if (lobjResult.IsNoDataFound)
                    {
                        lobjResult += this.Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(p_SourceId), LoadLocalString("InvalidResolutionCode")));
                    }
                }
                else
                {
                    lobjResult += new Result
                        (this, ResultCodesApplet.NOComponent,
                        ResultSeverity.Severe, "Fails to load DelinquencyResolution object");
                }
            }
            return lobjResult;
        }
        #endregion

        /// <summary>
        /// This function is executed when a milestone field
        /// exits focus by the user
        /// </summary>
        /// <returns></returns>
        public Result OnValueModeTextChange()
        {
            // The source control id decides the path. An id ending in the resolution code control
            // id is validated as a resolution code. Any other id is treated as a milestone field,
            // and its resolved key is copied into the matching milestone link of the milestone
            // component held in CompList.
            Result lobjResult = Result.Success;

            string lsControlID = VContext.SourceID;
            if (lsControlID.EndsWith(m_ebRESOLUTIONCODE))
            {
                lobjResult += ValidateResolutionCodeChange(lsControlID);
            }
            else
            {
                string lsMilestone = NullDefault.StringDefault;
                int liMilestonekey = NullDefault.IntDefault;

                lsMilestone = Converter.CastToString(GetControlValue(GetDecoratedName(lsControlID)));
                if (lsMilestone == NullDefault.StringDefault)
                {
                    // An empty milestone field is stored as key 1 without any lookup.
                    liMilestonekey = 1;
                }
                else
                {
                    lobjResult += ValidateMilestone(lsControlID, lsMilestone, ref liMilestonekey);
                }

                // ValidateMilestone keeps the result successful after an invalid code, so this
                // block also runs then and writes key 1 into the link.
                if (lobjResult.IsSuccess)
                {
                    IDelinquencyMilestone lobjDelinquencyMilestone = this.CompList.GetByID(m_DELINQUENCYMILESTONE) as IDelinquencyMilestone;
                    if (lobjDelinquencyMilestone != null)
                    {
                        // Only the four listed milestone fields are mapped; a source id matching
                        // none of them writes nothing and returns success.
                        if (lsControlID.Equals(GetDecoratedName("ebDecrementMilestone")))
                        {
                            lobjDelinquencyMilestone.DecrementMilestone.MilestoneKey = liMilestonekey;
                        }
                        else if (lsControlID.Equals(GetDecoratedName("ebNextMilestone")))
                        {
                            lobjDelinquencyMilestone.NextMilestone.MilestoneKey = liMilestonekey;
                        }
                        else if (lsControlID.Equals(GetDecoratedName("ebReversePaymentMilestone")))
                        {
                            lobjDelinquencyMilestone.ReversePayMilestone.MilestoneKey = liMilestonekey;
                        }
                        else if (lsControlID.Equals(GetDecoratedName("ebAutoDecrementMilestone")))
                        {
                            lobjDelinquencyMilestone.AutoDecrementMilestone.MilestoneKey = liMilestonekey;
                        }
                    }
                    else
                    {
                        // The milestone component must already be in CompList; OnClickNode loads
                        // it there for milestone nodes.
                        lobjResult += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Severe, LoadLocalString("OnValueModeTextChangeUnabletoLoadObj"));
                    }
                }
            }
            return lobjResult;
        }

        /// <summary>
        /// Validates the formula name typed into one of the formula text boxes and stores the
        /// resolved handler key. The box is first mapped to its event name, the formula is then
        /// validated for that event, and finally SetFormulaKey records the key.
        /// </summary>
        public Result OnFormulaModeTextChange()
        {
            Result lobjResult = Result.Success;

            string lsControlID = VContext.SourceID;

            int liHandlerKey = NullDefault.IntDefault;
            string lsHandlerDisplayName = NullDefault.StringDefault;
            string lsEventName = NullDefault.StringDefault;

            string lsFormulaName = Converter.CastToString(GetControlValue(GetDecoratedName(lsControlID)));

            // GetEventName always returns success; an unmapped control gives the default event
            // name, which is then passed on to ValidateFormula.
            lobjResult += GetEventName(lsControlID, out lsEventName);


            if (lobjResult.IsSuccess)
            {
                lobjResult += ValidateFormula(lsControlID, lsEventName, lsFormulaName, ref liHandlerKey, ref lsHandlerDisplayName);

                if (lobjResult.IsSuccess)
                {
                    // SetFormulaKey runs whenever the result is still successful. That includes
                    // the case where ValidateFormula only queued an invalid-formula message, in
                    // which liHandlerKey keeps its default value.
                    lobjResult += SetFormulaKey(lsControlID, liHandlerKey);
                }
            }
            return lobjResult;
        }

        /// <summary>
        /// Maps each of the eight decorated formula control ids to the event name used for formula
        /// validation. Some names differ from the control names; for example,
        /// ebCreditHistoryFormula maps to "CreditRatingPointsFormula". Any other id gives the
        /// default string.
        /// </summary>
        private Result GetEventName(string p_sSourceId, out string p_sEventName)
        {
            Result lobjResult = Result.Success;
            string lsEventName = NullDefault.StringDefault;
            if (p_sSourceId.Equals(GetDecoratedName("ebDurationFormula")))
            {
                lsEventName = "DurationFormula";
            }
            else if (p_sSourceId.Equals(GetDecoratedName("ebCreditHistoryFormula")))
            {
                lsEventName = "CreditRatingPointsFormula";
            }
            else if (p_sSourceId.Equals(GetDecoratedName("ebNextMilestoneFormula")))
            {
                lsEventName = "NextMilestoneFormula";
            }
            else if (p_sSourceId.Equals(GetDecoratedName("ebPaymentReverseMilestoneFormula")))
            {
                lsEventName = "ReversePayMilestoneFormula";
            }
            else if (p_sSourceId.Equals(GetDecoratedName("ebDecrementMilestoneFormula")))
            {
                lsEventName = "DecrementMilestoneFormula";
            }
            else if (p_sSourceId.Equals(GetDecoratedName("ebAutoDecrementMilestoneFormula")))
            {
                lsEventName = "AutoDecrementMilestoneFormula";
            }
            else if (p_sSourceId.Equals(GetDecoratedName("ebResolutionCodeFormula")))
            {
                lsEventName = "ResolutionCodeFormula";
            }
            else if (p_sSourceId.Equals(GetDecoratedName("ebResolveFormula")))
            {
                lsEventName = "ResolveFormula";
            }
            p_sEventName = lsEventName;
            return lobjResult;
        }
        
        /// <summary>
        /// Delegates the lookup to AppletUtilities.ValidateFormula for the milestone component and
        /// the given event. A returned handler key greater than 1 is accepted and copied into both
        /// ref parameters. Otherwise a message is queued against the source control and the ref
        /// parameters keep their incoming values.
        /// </summary>
        public Result ValidateFormula(string p_sSourceId, string p_sEventNameCondition, string p_sFormulaNameToValidate, ref int p_iHandlerKey, ref string p_sHandlerDisplayName)
        {
            Result lobjResult = Result.Success;
            int liHandlerKey = NullDefault.IntDefault;
             string lsHandlerDisplayName = NullDefault.StringDefault;

             AppletUtilities lobjUtilities = new AppletUtilities();
            
            lobjResult += lobjUtilities.ValidateFormula
                (CurrentUser, m_DELINQUENCYMILESTONEMoniker, p_sEventNameCondition, p_sFormulaNameToValidate,
                 out liHandlerKey, out lsHandlerDisplayName);

            if (lobjResult.IsSuccess)
            {
                if (liHandlerKey > 1)
                {
                    p_iHandlerKey = liHandlerKey;
                    p_sHandlerDisplayName = lsHandlerDisplayName;
                }
                else
                {
                    lobjResult += this.Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(p_sSourceId), LoadLocalString("InvalidFormula")));
                }
            }
            else
            {
                // When the utility call itself fails, a Severe result with code 6 and a localized
                // text is appended.
                lobjResult += new Result(this, 6, ResultSeverity.Severe, LoadLocalString("OnConditionFormulaChangeCouldnotValidateFormulaName"));
            }

            return lobjResult;
        }

        /// <summary>
        /// Opens the setup popup. At the tree root it opens in add mode with an empty key; on a
        /// setup node it first loads the setup by the node key and opens in update mode, or shows a
        /// no-data message when nothing matches. m_SelectedNode must already be filled by
        /// ParseNode.
        /// </summary>
        public Result OnAddDelinquencySetup()
        {
            Result lobjResult = Result.Success;
            IDelinquencySetup lobjDelinquencySetup = this.CompList.GetByID(m_DELINQUENCYSETUP) as IDelinquencySetup;
            if (lobjDelinquencySetup != null)
            {
                lobjResult += lobjDelinquencySetup.Clear();
                if (lobjResult.IsSuccess)
                {
                    //Removing in case it was inserted previously through scheme page
                    ClearStateValue("SelectedNodeInfo");
                    // When reached through OnContextMenuClick, the "SelectedNodeInfo" saved there
                    // has just been cleared, so OnCloseWindow later resets the setup node rather
                    // than calling RefreshTree.
                    if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DELTREEROOT)
                    {
                        this.SaveStateValue("CurrentPage", CURRENT_PAGE.DelinquencySetup);
                        lobjResult += OpenDelinquencyPopup("/ManageDelinquencySetup.aspx", 650, 582, LoadLocalString(m_DELINQUENCYSETUP), "ADDDELINQUENCYSETUP", NullDefault.StringDefault);
                    }
                    else
                    {
                        lobjDelinquencySetup.DelinquencySetupKey = Converter.CastToInt(m_SelectedNode.NodeKey);
                        // Plain assignment replaces the result from Clear, which is known to be
                        // successful here.
                        lobjResult = lobjDelinquencySetup.Load();
                        if (lobjResult.IsSuccess)
                        {
                            if (lobjResult.IsNoDataFound)
                            {
                                string lsNoData = NullDefault.StringDefault;
                                lobjResult += LoadLocalString(ref lsNoData, "NoDataFound");
                                lobjResult += OpenMessageBox(lsNoData);
                            }
                            else
                            {
                                this.SaveStateValue("CurrentPage", CURRENT_PAGE.DelinquencySetup);
                                lobjResult += OpenDelinquencyPopup("/ManageDelinquencySetup.aspx", 650, 582, LoadLocalString(m_DELINQUENCYSETUP), "UPDATEDELINQUENCYSETUP", m_SelectedNode.NodeKey);
                            }
                        }
                        else
                        {
                            lobjResult += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Severe, LoadLocalString("OnAddDelinquencySetupUnabletoLoadObj"));                            
                        }
                    }
                }                
            }
            else
            {
                //Unabletoload component
                lobjResult += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.ErrorUser, LoadLocalString("OnAddDelinquencySetupUnabletoLoadBusObj"));
            }
            return lobjResult;
        }

        //Decides what action is to be perfromed when a menu item is clicked
        public Result OnContextMenuClick(params object[] p_MenuText)
        {
            // Reacts to a tree context menu choice. It parses the action node into m_SelectedNode,
            // stores it as "SelectedNodeInfo", and dispatches on the trimmed menu text. The node
            // info is saved even if parsing failed. Text matching none of the open or create
            // entries does nothing.
            Result lobjResult = Result.Success;
            string lsContextMenuText = NullDefault.StringDefault;

            if (p_MenuText.Length > 0)
            {
                lsContextMenuText = Converter.CastToString(p_MenuText[0]).Trim();
            }

            // A direct cast is used, so a control value of another type throws
            // InvalidCastException; a null value leaves the method returning success.
            TreeSelectionState lobjTree =
                   (TreeSelectionState)GetControlValue(m_Delinquency_Tree_Id);

            if (lobjTree != null)
            {
                lobjResult += ParseNode(lobjTree.ActionNodeId, ref m_SelectedNode);
                this.SaveStateValue("SelectedNodeInfo", m_SelectedNode);

                if (lobjResult.IsSuccess)
                {
                    if (lsContextMenuText.Equals(m_OpenSetupContextMenu) || lsContextMenuText.Equals(m_CreateSetupContextMenu))
                    {
                        //Handle Open event on Setup node
                        lobjResult += OnAddDelinquencySetup();
                    }
                    else if (lsContextMenuText.Equals(m_CreateGroupContextMenu)
                        || lsContextMenuText.Equals(m_OpenGroupContextMenu))
                    {
                        //Handle Open event on Group node 
                        lobjResult += OnLoadDelinquencyGroupPopup();
                    }
                    else if (lsContextMenuText.Equals(m_OpenSchemeContextMenu) ||
                        lsContextMenuText.Equals(m_CreateSchemeContextMenu))
                    {
                        //Handle Open event on Scheme node
                        lobjResult += OnLoadDelinquencySchemePopup();
                    }
                    else if (lsContextMenuText.Equals(m_CreateMilestoneContextMenu)
                        || lsContextMenuText.Equals(m_OpenMilestoneContextMenu))
                    {
                        //Handle Open event on Milestone node
                        lobjResult += OnLoadDelinquencyMilestonePopup();
                    }
                }
            }
            return lobjResult;
        }

        public Result OnCloseWindow()
        {
            // Clears the stored node name, shows the blank view, then refreshes the tree. It uses
            // the saved "SelectedNodeInfo" when present, and otherwise resets the setup node.
            Result lobjResult = Result.Success;
            //clear selected node name from the state
            this.SaveStateValue("SelectedNodeName", string.Empty);
            lobjResult += this.SwapView("uccTypes", this.PagePath + "/SetupDelinquencyMS_Blank.ascx");
            if (lobjResult.IsSuccess)
            {
                object oSelectedNodeInfo = GetStateValue("SelectedNodeInfo");
                if (oSelectedNodeInfo != null)
                {
                    // The stored object is cast back to DELINQUENCY_NODE, so "SelectedNodeInfo"
                    // must only ever hold that type, as OnContextMenuClick saves it.
                    lobjResult += RefreshTree((DELINQUENCY_NODE)oSelectedNodeInfo);
                }
                else
                {
                    lobjResult += this.Page.AddCommand(new CmdResetNode(m_Delinquency_Tree_Id, m_DelinquencySetup_Node_Id));
                }
            }
            else
            {
                lobjResult += new Result(this, ResultCodesApplet.NORefresh, ResultSeverity.Severe, LoadLocalString("OnCloseWindowUnabletoSwapView"));
            }
            return lobjResult;
        }

        /// <summary>
        /// The generic method is used to load the appropriate setup view
        /// </summary>
        /// <returns></returns>
        private Result LoadSetupView(string complistId, int key, string swapPage)
        {
            // Loads the CompList component registered under complistId by primary key and, if that
            // succeeds, swaps the view to the given control. complistId must be registered in
            // CompList.
            Result lobjResult = Result.Success;
            IComponent lobjComponent = this.CompList.GetByID(complistId);
            lobjComponent.PrimaryKey = key;
            lobjResult += lobjComponent.LoadByKey();
            if (lobjResult.IsSuccess)
            {
                lobjResult += this.SwapView("uccTypes", PagePath + "/" + swapPage);
            }
            return lobjResult;
        }

        public Result OnClickNode()
        {
            // Handles a tree node click. It stores the clicked node id, its parent key and its
            // type name in page state. It then shows the view for that node type: setup, group,
            // scheme and milestone nodes load their component first, DA nodes show an action grid,
            // ML nodes a milestone grid, and any other type the blank view.
            Result lobjResult = Result.Success;
            string lsActiveNodeId = NullDefault.StringDefault;

            TreeSelectionState lobjTree =
                (TreeSelectionState)this.GetControlValueContaining(m_Delinquency_Tree_Id);
            if (lobjTree != null)
            {
                lsActiveNodeId = lobjTree.ActionNodeId;
            }
            else
            {
                // Error code 21 with a localized message is raised when the tree control state
                // cannot be read.
                lobjResult += new Result(this, 21, ResultSeverity.Severe, LoadLocalString("OnClickNodeUnabletoGetTreeState"));
            }

            if (lobjResult.IsSuccess)
            {
                this.SaveStateValue("SelectedNodeName", lsActiveNodeId);
                lobjResult += ParseNode(lsActiveNodeId, ref m_SelectedNode);
                if (lobjResult.IsSuccess)
                {
                    this.SaveStateValue("GridParentNodeID", m_SelectedNode.ParentKey);
                    this.SaveStateValue("SelectedNodeType", m_SelectedNode.NodeType.ToString());

                    switch (m_SelectedNode.NodeType)
                    {
                        // Each of the first three cases loads its component and swaps in its view
                        // through LoadSetupView.
                        case DELINQUENCY_NODE_TYPE.Delinquency: lobjResult += LoadSetupView(m_DELINQUENCYSETUP, Converter.CastToInt(m_SelectedNode.NodeKey), m_PAGE_VIEW_SETUP); break;
                        case DELINQUENCY_NODE_TYPE.Group: lobjResult += LoadSetupView(m_DELINQUENCYGROUP, Converter.CastToInt(m_SelectedNode.NodeKey), m_PAGE_VIEW_GROUP); break;
                        case DELINQUENCY_NODE_TYPE.Scheme: lobjResult += LoadSetupView(m_DELINQUENCYSCHEME, Converter.CastToInt(m_SelectedNode.NodeKey), m_PAGE_VIEW_SCHEME); break;
                        // The milestone view must be loaded and its controls filled before the
                        // controls are disabled. On any failure the method returns early, so
                        // disabling is skipped.
                        case DELINQUENCY_NODE_TYPE.Milestone:
                            lobjResult += LoadSetupView(m_DELINQUENCYMILESTONE, Converter.CastToInt(m_SelectedNode.NodeKey), m_PAGE_VIEW_MILESTONE);
                            if (lobjResult.IsSuccess)
                            {
                                lobjResult += LoadMilestoneControls();  
                            }
                            if (!lobjResult.IsSuccess)
                            {
                                return lobjResult;
                            }
                            //Disable controls on milestone view
                            DisableMilestoneViewControls(); 
                            break;
                        case DELINQUENCY_NODE_TYPE.DAServiceRequest: lobjResult += DisplayActionGrid(m_DelinquencyMSServiceRequestComp, "/SetupDelinquencyMS_ServiceRequest.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.DAOneoffCharge: lobjResult += DisplayActionGrid(m_DelinquencyMSOneoffChargeComp, "/SetupDelinquencyMS_OneoffCharge.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.DALog: lobjResult += DisplayActionGrid(m_DelinquencyMSLogComp, "/SetupDelinquencyMS_Log.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.DANotice: lobjResult += DisplayActionGrid(m_DelinquencyMSNoticeComp, "/SetupDelinquencyMS_Notice.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.DAAlert: lobjResult += DisplayActionGrid(m_DelinquencyMSAlertComp, "/SetupDelinquencyMS_Alert.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.DADepositDemand: lobjResult += DisplayActionGrid(m_DelinquencyMSDepositChargeComp, "/SetupDelinquencyMS_DepositDemand.ascx"); break;
                        // This case passes a literal component id, while the other action cases
                        // use fields or constants.
                        case DELINQUENCY_NODE_TYPE.DAOneoffPenalty: lobjResult += DisplayActionGrid("DelinquencyMSOneoffPenalty", "/SetupDelinquencyMS_OneoffPenalty.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.DACreditRating: lobjResult += DisplayActionGrid(DELINQUENCYMSCREDITRATE_COMP, "/SetupDelinquencyMS_CreditRatingPage.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.MLServiceRequest: lobjResult += DisplayMilestoneGrid(m_DelinquencyMSServiceRequestCollection, "/SetupDelinquencyMS_ServiceRequest.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.MLOneoffCharge: lobjResult += DisplayMilestoneGrid(m_DelinquencyMSOneoffChargeCollection, "/SetupDelinquencyMS_OneoffCharge.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.MLLog: lobjResult += DisplayMilestoneGrid(m_DelinquencyMSLogCollection, "/SetupDelinquencyMS_Log.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.MLNotice: lobjResult += DisplayMilestoneGrid(m_DelinquencyMSNoticeCollection, "/SetupDelinquencyMS_Notice.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.MLAlert: lobjResult += DisplayMilestoneGrid(m_DelinquencyMSAlertCollection, "/SetupDelinquencyMS_Alert.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.MLDepositDemand: lobjResult += DisplayMilestoneGrid(m_DelinquencyMSDepositCollection, "/SetupDelinquencyMS_DepositDemand.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.MLOneoffPenalty: lobjResult += DisplayMilestoneGrid(m_DelinquencyMSOneoffPenaltyCollection, "/SetupDelinquencyMS_OneoffPenalty.ascx"); break;
                        case DELINQUENCY_NODE_TYPE.MLCreditRating: lobjResult += DisplayMilestoneGrid(DELINQUENCYMSCREDITRATE_COLLECTION, "/SetupDelinquencyMS_CreditRatingPage.ascx"); break;
                        // Unrecognized node types fall back to the blank view.
                        default: lobjResult += this.SwapView("uccTypes", PagePath + "/SetupDelinquencyMS_Blank.ascx"); break;
                    }
                }
            }
            return lobjResult;
        }

        /// <summary>
        /// Disable the controls on milestone view
        /// </summary>
        private void DisableMilestoneViewControls()
        {
            // Disables every entry in the view's control values that is not a
            // System.Web.UI.Control, using its key as the control id. It stops at the first
            // EnableControl failure; because the method returns void, that failure is not reported
            // to OnClickNode.
            Result lobjResult = Result.Success;            
            IDictionaryEnumerator lEnuControls = this.VContext.ControlValues.GetEnumerator();
            //Enumerating through the views control values and disabling the non webcontrols
            if (lEnuControls != null)
            {
                while (lEnuControls.MoveNext())
                {
                    if (!(lEnuControls.Value is System.Web.UI.Control))
                    {
                        lobjResult += EnableControl(lEnuControls.Key.ToString(), false);
                        if (lobjResult.HasFailed)
                        {
                            return;
                        }
                    }
                }
            }
        }

        public Result OnExpandNode()
        {
            // Parses the expanded node into m_SelectedNode before LoadChildrenRule runs, so the
            // children are loaded for that node. A missing tree state leaves the method returning
            // success.
            Result lobjResult = Result.Success;

            TreeSelectionState lobjTree =
                        (TreeSelectionState)GetControlValue(m_Delinquency_Tree_Id);

            if (lobjTree != null)
            {
                lobjResult += ParseNode(lobjTree.ActionNodeId, ref m_SelectedNode);
                if (lobjResult.IsSuccess)
                {
                    lobjResult += LoadChildrenRule();
                }
            }
            return lobjResult;
        }

        /// <summary>
        /// This overload performs no work and always returns success.
        /// </summary>
        public Result RefreshTree()
        {
            Result lobjResult = Result.Success;
            return lobjResult;
        }

        public Result RefreshTree(DELINQUENCY_NODE p_SelectedNodeInfo)
        {
            // Refreshes the tree after a popup action, using the "Action" page-state value. A
            // case-insensitive match on "UPDATE" resets the node's parent; any other action resets
            // the node itself. For example, "UpdateScheme" resets the parent, while "Add" resets
            // the node.
            Result lobjResult = Result.Success;

            //refetch the Action state variable value from Page state 
            object oTreeActionState = GetStateValue("Action");

            //if Action State value found in Page state else error handle
            if (oTreeActionState != null)
            {
                //parent node of the selected node needs to be resetted when 
                //Update, Replicate or Delete is performed
                if ((Converter.CastToString(oTreeActionState).ToUpper().Contains("UPDATE")))
                {
                    //refresh the parent node of the selected node 
                    lobjResult = this.Page.AddCommand(new CmdResetNode(m_Delinquency_Tree_Id, p_SelectedNodeInfo.ParentNodeId));
                }
                else
                {
                    //refresh the current node
                    lobjResult = this.Page.AddCommand(new CmdResetNode(m_Delinquency_Tree_Id, p_SelectedNodeInfo.NodeId));
                    //Check for child - also support for new point card scheme that removes all nodes
                    if (!CheckforChildren(p_SelectedNodeInfo.NodeId).IsSuccess)
                    {
                        // When CheckforChildren does not succeed, the client is told the node has
                        // no more children, so the expand marker disappears after the last child
                        // is removed.
                        lobjResult += this.Page.AddCommand(new CmdNoMoreTreeNodes(m_Delinquency_Tree_Id, p_SelectedNodeInfo.NodeId));
                    }
                }
            }
            else
            {
                // A missing "Action" value adds a Severe FAILOperation result, and no reset
                // command is sent.
                lobjResult += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Severe, "Action State value NOT FOUND in RefreshTree()");
            }
            //and send appropriate xml command to the client
            return lobjResult;
        }

    }
}
