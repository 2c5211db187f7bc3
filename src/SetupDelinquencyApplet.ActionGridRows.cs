/*
 * Four private handlers each apply one pending row change from a grid on this applet to a business
 * component: the service request, credit rating, alert or deposit charge grid. The change becomes
 * an Add, Update or Delete, chosen by the DELINQUENCY_PAGE_MODE argument. Each handler checks the
 * page controls and gathers the component, the grid's posted GridState and the parent node ID kept
 * in applet state under "GridParentNodeID". It then clears the component, picks added rows,
 * updated rows or deleted keys by mode, and copies the first row's cells into the component. Next
 * it checks the referenced code and asks the component for a count, saving only when that count is
 * zero. If the save fails, the grid is refreshed and the error is passed to CheckFailure.
 */
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Security;

namespace Welririx.Billing
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web;

    using Welririx.Search;
    using Welririx.UI.Web.Controls;
    using GridRowCollection = Welririx.UI.Web.Controls.GridState.GridRowCollection;

    /// <summary>
    /// SetupDelinquencyApplet
    /// </summary>
    public partial class SetupDelinquencyApplet : VisualApplet
    {
        #region private LoadServiceRequestByGridRow

        /// <summary>
        /// Loads service request from selected grid row and saves or deletes
        /// on the Database depending on the PageMode.
        /// </summary>
        /// <param name="p_PageMode">Determines Page Mode (Create, Read, Update, Delete, Approve, etc.)</param>
        /// <returns>Result</returns>
        private Result LoadServiceRequestByGridRow(DELINQUENCY_PAGE_MODE p_PageMode)
        {
            // Results are combined with += throughout, and each later stage runs only while
            // rslt.IsSuccess holds, so the first failing step stops the rest. When
            // ValidatePageControls returns false, Result.Success is returned with nothing done.
            Result rslt = Result.Success;

            if (ValidatePageControls())
            {
                // A fresh component is created on each call for the current user. A null is
                // recorded as a Severe result rather than returned at once, so the grid-state and
                // parent checks below still run and can add their own results.
                IDelinquencyMSServiceRequest comp = (IDelinquencyMSServiceRequest)NewComponent(m_DELINQUENCYSERVICEREQUESTMoniker, this.CurrentUser);
                GridRowCollection gridRows = new GridRowCollection();

                if (comp == null)
                {
                    rslt += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Severe, LoadLocalString("LoadServiceRequestByGridRowUnabletoLoadObj"));
                }

                // The grid's posted state carries the pending changes. Depending on the mode,
                // AddedRows, UpdatedRows or DeletedKeys is read from it below, and Refresh and
                // AcceptGridEdits act on it later.
                GridState gridState = GetControlValue(GetDecoratedName("grdServiceRequest")) as GridState;
                if (gridState == null)
                {
                    rslt += new Result(this, 5899996, ResultSeverity.Severe, LoadLocalString("LoadServiceRequestByGridRowUnabletoGetGridState"));
                }

                // The parent node ID is cast to int further down and written to
                // comp.Milestone.MilestoneKey for Create and Edit, so each saved row is tied to
                // the node held in applet state.
                string parentNodeID = Converter.CastToString(this.GetStateValue("GridParentNodeID"));

                if (parentNodeID == null)
                {
                    rslt += new Result(this, ResultCodesApplet.NOParentId, ResultSeverity.Severe, LoadLocalString("UnabletoGetParentID"));
                }

                // Component work starts only when the component, grid state and parent ID were all
                // found. This guard is what keeps comp and gridState from being used while null.
                if (rslt.IsSuccess)
                {
                    //Milestone object needs to be cleared before loading with Key.
                    rslt += comp.Clear();

                    if (rslt.IsSuccess)
                    {
                        // Create loads nothing first, because the record comes entirely from the
                        // added row's cells copied below.
                        if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                        {
                            gridRows = gridState.AddedRows;
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                        {
                            // Edit reloads the stored record by the key in the first updated row's
                            // gcMilestoneServiceRequestKey cell before the row's values are copied
                            // over it. Any field not set from a cell below keeps its loaded value.
                            gridRows = gridState.UpdatedRows;

                            comp.MilestoneServiceRequestKey = GetIntCellValue(gridRows[0].Cells["gcMilestoneServiceRequestKey"].Value);
                            rslt += comp.LoadByKey();
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                        {
                            // Delete uses only the first deleted key. When the list is empty, no
                            // record is loaded and the flow goes on with the cleared component.
                            if (gridState.DeletedKeys.Count > 0)
                            {
                                comp.MilestoneServiceRequestKey = GetIntCellValue(gridState.DeletedKeys[0]);
                                rslt += comp.LoadByKey();
                            }
                        }
                    }

                    //Applet Will let the user know that no collection found.
                    bool dupCheck = NullDefault.BoolDefault;

                    if (rslt.IsSuccess)
                    {
                        //SetupMilestoneCollection
                        if (p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                        {
                            // Row values are copied only for Create and Edit. Every cell read uses
                            // gridRows[0], so one call applies one added or updated row.
                            comp.Milestone.MilestoneKey = Converter.CastToInt(parentNodeID);
                            // Enum.Parse needs the cell text to name a PerformDMSActionType member
                            // or hold a numeric value. Any other text throws an exception instead
                            // of producing a failed Result.
                            comp.PerformOn = (PerformDMSActionType)System.Enum.Parse(typeof(PerformDMSActionType), GetStringCellValue(gridRows[0].Cells["gdPerformOn"].Value));
                            comp.DisplayOrder = GetIntCellValue(gridRows[0].Cells["gdDisplayOrder"].Value);
                            comp.AutoGenerate = GetBooleanCellValue(gridRows[0].Cells["gcAutoGenerate"].Value);


                            if (rslt.IsSuccess)
                            {
                                // An empty formula cell, compared with NullDefault.StringDefault,
                                // clears the component's condition formula. Otherwise only the
                                // handler key is taken from gcHandlerKey, and a blank key leaves
                                // the formula as Clear or LoadByKey left it.
                                if (GetStringCellValue(gridRows[0].Cells["gcRequestConditionalFormula"].Value).Equals(NullDefault.StringDefault))
                                {
                                    rslt += comp.ConditionFormula.Clear();
                                }
                                else
                                {
                                    string handlerKey = GetStringCellValue(gridRows[0].Cells["gcHandlerKey"].Value);
                                    if (handlerKey != NullDefault.StringDefault)
                                    {
                                        comp.ConditionFormula.HandlerKey = Converter.CastToInt(handlerKey);
                                    }
                                }
                            }

                            if (rslt.IsSuccess)
                            {
                                // The lookup collects its outcome in its own tempRslt so that the
                                // no-data case can be handled before it is merged into rslt.
                                Result tempRslt = Result.Success;
                                // The gcServiceRequestCode cell selects the service request by
                                // RequestType. LoadByID must both succeed and return data for this
                                // row to reach the save.
                                comp.ServiceRequest.RequestType = GetStringCellValue(gridRows[0].Cells["gcServiceRequestCode"].Value);
                                tempRslt += comp.ServiceRequest.LoadByID();
                                if (tempRslt.IsSuccess)
                                {
                                    // A successful load that reports no data means the code does
                                    // not exist. The user sees InvalidServiceRequest and the grid
                                    // is redrawn from m_DelinquencyMSServiceRequestCollection.
                                    // dupCheck stays false, so no save follows even though rslt
                                    // may still be a success.
                                    if (tempRslt.IsNoDataFound)
                                    {
                                        tempRslt += DisplayMessage("InvalidServiceRequest");
                                        if (tempRslt.IsSuccess)
                                        {
                                            tempRslt += DisplayMilestoneGrid(m_DelinquencyMSServiceRequestCollection, "/SetupDelinquencyMS_ServiceRequest.ascx");
                                        }
                                    }
                                    else
                                    {
                                        // Setting dupCheck to true is the only way a Create or
                                        // Edit reaches the count check and save below.
                                        dupCheck = true;
                                    }
                                }
                                else
                                {
                                    // A failed lookup becomes a Severe FAILOperation result, which
                                    // stops every later stage.
                                    tempRslt += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Severe, LoadLocalString("LoadServiceRequestByGridRowUnabletoLoadSR"));
                                }

                                rslt += tempRslt;
                            }
                        }
                        //Check for Delete and primary key violation
                        if (rslt.IsSuccess)
                        {
                            // Delete skips the code lookup and comes here directly. Create and
                            // Edit get here only when the lookup found the service request.
                            if (dupCheck || p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                            {
                                int Count = NullDefault.IntDefault;
                                // The count is filled through the ref argument. Any positive value
                                // cancels the operation: for example, a Count of 1 shows
                                // PRIMARYKeyViolation and refreshes the grid without calling Add,
                                // Update or Delete.
                                rslt += comp.GetDelinquencyMSServiceRequestsCount(ref Count);

                                if (rslt.IsSuccess)
                                {
                                    if (Count > 0)
                                    {
                                        rslt += DisplayMessage("PRIMARYKeyViolation");
                                        rslt += gridState.Refresh(true);
                                    }
                                    else if (comp.PerformOn.Equals(PerformDMSActionType.NullDef))
                                    {
                                        // A PerformOn still at NullDef is reported with
                                        // INVALIDPerformOn and the grid is refreshed, so the row
                                        // is not saved.
                                        rslt += DisplayMessage("INVALIDPerformOn");
                                        rslt += gridState.Refresh(true);
                                    }
                                    else
                                    {
                                        // Exactly one of Add, Update or Delete runs, matching the
                                        // mode. A mode value outside these three reaches none of
                                        // them.
                                        if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                                        {
                                            rslt += comp.Add();
                                        }
                                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                                        {
                                            rslt += comp.Update();
                                        }
                                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                                        {
                                            rslt += comp.Delete();
                                        }

                                        if (rslt.IsSuccess && p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                                        {
                                            // Grid edits are accepted only after a successful Add
                                            // or Update. A Delete does not call AcceptGridEdits.
                                            rslt += AcceptGridEdits(gridState);
                                        }
                                        if (!rslt.IsSuccess)
                                        {
                                            // On failure the grid is refreshed first. If that
                                            // works, the failed result's code and description go
                                            // to CheckFailure and its result replaces rslt; if the
                                            // refresh fails, its result is returned in place of
                                            // the original error.
                                            Result tempRslt = Result.Success;
                                            tempRslt += gridState.Refresh(true);
                                            if (tempRslt.IsSuccess)
                                            {
                                                tempRslt = CheckFailure(rslt.Code, rslt.Description);
                                            }
                                            rslt = tempRslt;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return rslt;
        }

        #endregion LoadServiceRequestByGridRow

        #region private LoadCreditRatingByGridRow

        /// <summary>
        /// Loads credit rating from selected grid row and saves or deletes
        /// on the Database depending on the PageMode.
        /// </summary>
        /// <param name="pageMode">Determines Page Mode (Create, Read, Update, Delete, Approve, etc.)</param>
        /// <returns>Result</returns>
        private Result LoadCreditRatingByGridRow(DELINQUENCY_PAGE_MODE pageMode)
        {
            // Same staged flow as the service request handler, applied to grdCreditRate and the
            // credit-rate component. The missing-component and missing-grid-state results carry
            // literal English text instead of localized strings.
            Result rslt = Result.Success;

            if (ValidatePageControls())
            {
                // The component moniker here is the constant DELINQUENCYCREDITRATE_MONIKER, and a
                // null component is reported with the NOComponent code.
                IDelinquencyMSCreditRate comp = (IDelinquencyMSCreditRate)NewComponent(DELINQUENCYCREDITRATE_MONIKER, this.CurrentUser);
                GridRowCollection gridRows = new GridRowCollection();

                if (comp == null)
                {
                    rslt += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Severe, "Failed to initialize the DelinquencyMSCreditRate object");
                }

                GridState gridState = GetControlValue(GetDecoratedName("grdCreditRate")) as GridState;
                if (gridState == null)
                {
                    rslt += new Result(this, ResultCodesApplet.NOGridState, ResultSeverity.Severe, "Failed to get the GridSate");
                }

                string parentNodeID = Converter.CastToString(this.GetStateValue("GridParentNodeID"));

                if (parentNodeID == null)
                {
                    rslt += new Result(this, ResultCodesApplet.NOParentId, ResultSeverity.Severe, LoadLocalString("UnabletoGetParentID"));
                }

                // Nothing below runs unless the component, grid state and parent ID were all
                // obtained, so comp and gridState are never used while null.
                if (rslt.IsSuccess)
                {
                    //Milestone object needs to be cleared before loading with Key.
                    rslt += comp.Clear();

                    if (rslt.IsSuccess)
                    {

                        if (pageMode == DELINQUENCY_PAGE_MODE.Create)
                        {
                            gridRows = gridState.AddedRows;
                        }
                        else if (pageMode == DELINQUENCY_PAGE_MODE.Edit)
                        {
                            gridRows = gridState.UpdatedRows;

                            // Edit reloads the stored credit rate by the first updated row's
                            // gcMilestoneCreditRateKey cell, so fields not copied from cells keep
                            // their loaded values.
                            comp.DelinquencyMSCreditRateKey = GetIntCellValue(gridRows[0].Cells["gcMilestoneCreditRateKey"].Value);
                            rslt += comp.LoadByKey();
                        }
                        else if (pageMode == DELINQUENCY_PAGE_MODE.Delete)
                        {
                            if (gridState.DeletedKeys.Count > 0)
                            {
                                // Only the first deleted key is loaded. An empty DeletedKeys list
                                // leaves the component as Clear left it.
                                comp.DelinquencyMSCreditRateKey = GetIntCellValue(gridState.DeletedKeys[0]);
                                rslt += comp.LoadByKey();
                            }
                        }
                    }

                    //Applet Will let the user know that no collection found.
                    bool dupCheck = NullDefault.BoolDefault;

                    if (rslt.IsSuccess)
                    {
                        //SetupMilestoneCollection
                        if (pageMode != DELINQUENCY_PAGE_MODE.Delete)
                        {
                            comp.Milestone.MilestoneKey = Converter.CastToInt(parentNodeID);
                            // PerformOn comes from gdPerformOn and display order from
                            // gcDisplayOrder. Unlike the service request grid, no AutoGenerate
                            // cell is read here.
                            comp.PerformOn = (PerformDMSActionType)System.Enum.Parse(typeof(PerformDMSActionType), GetStringCellValue(gridRows[0].Cells["gdPerformOn"].Value));
                            comp.DisplayOrder = GetIntCellValue(gridRows[0].Cells["gcDisplayOrder"].Value);

                            if (rslt.IsSuccess)
                            {
                                // An empty gcCreditRatingConditionalFormula clears the formula.
                                // Otherwise a non-blank gcHandlerKey is cast to int and set as the
                                // formula's handler key.
                                if (GetStringCellValue(gridRows[0].Cells["gcCreditRatingConditionalFormula"].Value).Equals(NullDefault.StringDefault))
                                {
                                    rslt += comp.ConditionFormula.Clear();
                                }
                                else
                                {
                                    string handlerKey = GetStringCellValue(gridRows[0].Cells["gcHandlerKey"].Value);
                                    if (handlerKey != NullDefault.StringDefault)
                                    {
                                        comp.ConditionFormula.HandlerKey = Converter.CastToInt(handlerKey);
                                    }
                                }
                            }

                            if (rslt.IsSuccess)
                            {
                                Result tempRslt = Result.Success;
                                // The credit rating points code in gcCreditRatingPointCode is
                                // loaded by key. A success with no data shows
                                // INVALIDCreditRateCode and redraws the grid from
                                // DELINQUENCYMSCREDITRATE_COLLECTION, leaving dupCheck false so
                                // nothing is saved.
                                comp.CreditRatingPointsCode.Code = GetStringCellValue(gridRows[0].Cells["gcCreditRatingPointCode"].Value);                                
                                tempRslt += comp.CreditRatingPointsCode.LoadByKey();

                                if (tempRslt.IsSuccess)
                                {
                                    if (tempRslt.IsNoDataFound)
                                    {
                                        tempRslt += DisplayMessage("INVALIDCreditRateCode");
                                        if (tempRslt.IsSuccess)
                                        {
                                            tempRslt += DisplayMilestoneGrid(DELINQUENCYMSCREDITRATE_COLLECTION, "/SetupDelinquencyMS_CreditRatingPage.ascx");
                                        }
                                    }
                                    else
                                    {
                                        dupCheck = true;
                                    }
                                }
                                else
                                {
                                    // A failed lookup is turned into a Severe FAILOperation
                                    // result, ending all further work in this call.
                                    tempRslt += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Severe, LoadLocalString("LoadServiceRequestByGridRowUnabletoLoadSR"));
                                }

                                rslt += tempRslt;
                            }
                        }


                        //Check for Delete and primary key violation
                        if (rslt.IsSuccess)
                        {
                            // Only Delete, or a Create or Edit whose points code was found, gets
                            // past this point.
                            if (dupCheck || pageMode == DELINQUENCY_PAGE_MODE.Delete)
                            {
                                int Count = NullDefault.IntDefault;
                                // A positive count from the component cancels the change with
                                // PRIMARYKeyViolation and a grid refresh, and a NullDef PerformOn
                                // is rejected the same way with INVALIDPerformOn.
                                rslt += comp.GetDelinquencyMSCreditRateCount(ref Count);

                                if (rslt.IsSuccess)
                                {
                                    if (Count > 0)
                                    {
                                        rslt += DisplayMessage("PRIMARYKeyViolation");
                                        rslt += gridState.Refresh(true);
                                    }
                                    else if (comp.PerformOn.Equals(PerformDMSActionType.NullDef))
                                    {
                                        rslt += DisplayMessage("INVALIDPerformOn");
                                        rslt += gridState.Refresh(true);
                                    }
                                    else
                                    {
                                        // The mode picks a single persistence call.
                                        // AcceptGridEdits follows only for a successful Add or
                                        // Update.
                                        if (pageMode == DELINQUENCY_PAGE_MODE.Create)
                                        {
                                            rslt += comp.Add();
                                        }
                                        else if (pageMode == DELINQUENCY_PAGE_MODE.Edit)
                                        {
                                            rslt += comp.Update();
                                        }
                                        else if (pageMode == DELINQUENCY_PAGE_MODE.Delete)
                                        {
                                            rslt += comp.Delete();
                                        }

                                        if (rslt.IsSuccess && pageMode != DELINQUENCY_PAGE_MODE.Delete)
                                        {
                                            rslt += AcceptGridEdits(gridState);
                                        }
                                        if (!rslt.IsSuccess)
                                        {
                                            // The failed save result is replaced by CheckFailure's
                                            // result when the grid refresh succeeds, or by the
                                            // refresh failure when it does not.
                                            Result tempRslt = Result.Success;
                                            tempRslt += gridState.Refresh(true);
                                            if (tempRslt.IsSuccess)
                                            {
                                                tempRslt = CheckFailure(rslt.Code, rslt.Description);
                                            }
                                            rslt = tempRslt;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return rslt;
        }

        #endregion LoadCreditRatingByGridRow

        #region private LoadMSAlertByGridRow

        /// <summary>
        /// Loads MSAlert from selected grid row and saves or deletes
        /// on the Database depending on the PageMode.
        /// </summary>
        /// <param name="p_PageMode">Determines Page PageMode (Create, Read, Update, Delete, Approve, etc.)</param>
        /// <returns>Result</returns>
        private Result LoadMSAlertByGridRow(DELINQUENCY_PAGE_MODE p_PageMode)
        {
            // Differs from the other handlers in two ways: the alert lookup and the copying of the
            // remaining cells share one guard, and a NullDef PerformOn is given a default instead
            // of being rejected.
            Result rslt = Result.Success;

            if (ValidatePageControls())
            {
                // The alert component is created fresh per call from m_DELINQUENCYALERTMoniker. A
                // null is recorded as a Severe FAILOperation result so the checks below can still
                // add theirs.
                IDelinquencyMSAlert comp = (IDelinquencyMSAlert)NewComponent(m_DELINQUENCYALERTMoniker, this.CurrentUser);
                GridRowCollection gridRows = new GridRowCollection();

                if (comp == null)
                {
                    rslt += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Severe, LoadLocalString("LoadMSAlertByGridRowUnabletoLoadObj"));
                }

                // The alert grid's control name is gridMSAlert, and its posted state supplies the
                // added rows, updated rows or deleted keys below.
                GridState gridState = GetControlValue(GetDecoratedName("gridMSAlert")) as GridState;

                if (gridState == null)
                {
                    rslt += new Result(this, ResultCodesApplet.NOGridState, ResultSeverity.Severe, LoadLocalString("LoadMSAlertByGridRowCouldNotGetGridState"));
                }

                string parentNodeID = Converter.CastToString(this.GetStateValue("GridParentNodeID"));

                if (parentNodeID == null)
                {
                    rslt += new Result(this, ResultCodesApplet.NOParentId, ResultSeverity.Severe, LoadLocalString("LoadMSAlertByGridRowUnabletoGetParentID"));
                }

                // This guard ensures comp and gridState were both found before any component call.
                if (rslt.IsSuccess)
                {
                    //Milestone object needs to be cleared before loading with Key.
                    rslt += comp.Clear();

                    if (rslt.IsSuccess)
                    {
                        if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                        {
                            gridRows = gridState.AddedRows;
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                        {
                            gridRows = gridState.UpdatedRows;

                            // Edit reloads the alert by the first updated row's
                            // gcMilestoneAlertKey cell before the cells below are copied onto it.
                            comp.MilestoneAlertKey = GetIntCellValue(gridRows[0].Cells["gcMilestoneAlertKey"].Value);
                            rslt += comp.LoadByKey();
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                        {
                            if (gridState.DeletedKeys.Count > 0)
                            {
                                // Delete loads only the first deleted key. With no keys, the
                                // cleared component goes on to the count check.
                                comp.MilestoneAlertKey = GetIntCellValue(gridState.DeletedKeys[0]);
                                rslt += comp.LoadByKey();
                            }
                        }
                    }

                    //Applet Will let the user know that no collection found.
                    bool dupCheck = NullDefault.BoolDefault;

                    //SetupMilestoneCollection
                    if (rslt.IsSuccess && p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                    {
                        // For Create and Edit the alert code from gcAlertDefineKey is looked up
                        // first. The remaining cells are copied only if that lookup leaves rslt
                        // successful.
                        comp.Milestone.MilestoneKey = Converter.CastToInt(parentNodeID);
                        comp.Alert.Code = GetStringCellValue(gridRows[0].Cells["gcAlertDefineKey"].Value);
                        Result TempResult = Result.Success;

                        // A failed LoadByID is merged into rslt as returned, with no extra Severe
                        // result added, and it stops the later stages.
                        TempResult += comp.Alert.LoadByID();
                        if (TempResult.IsSuccess)
                        {
                            // A success with no data shows InvalidAlertCode and redraws the grid
                            // from m_DelinquencyMSAlertCollection. dupCheck stays false, so the
                            // row is not saved.
                            if (TempResult.IsNoDataFound)
                            {
                                TempResult += DisplayMessage("InvalidAlertCode");
                                if (TempResult.IsSuccess)
                                {
                                    TempResult += DisplayMilestoneGrid(m_DelinquencyMSAlertCollection, "/SetupDelinquencyMS_Alert.ascx");
                                }
                            }
                            else
                            {
                                dupCheck = true;
                            }
                        }
                        rslt += TempResult;

                        if (rslt.IsSuccess)
                        {
                            // The four resolution codes, the account and contact flags, display
                            // order, PerformOn and the reason code are assigned straight from the
                            // cells. None of them is loaded or looked up in this method.
                            comp.IncrementResolution.Code = GetStringCellValue(gridRows[0].Cells["gcIncrement"].Value);
                            comp.DecrementResolution.Code = GetStringCellValue(gridRows[0].Cells["gcDecrement"].Value);
                            comp.BelowResolution.Code = GetStringCellValue(gridRows[0].Cells["gcBelow"].Value);
                            comp.PaidOffResolution.Code = GetStringCellValue(gridRows[0].Cells["gcFullPayment"].Value);
                            comp.ApplyToAccount = GetBooleanCellValue(gridRows[0].Cells["gcApplyToAccount"].Value);
                            comp.ApplyToContact = GetBooleanCellValue(gridRows[0].Cells["gcApplyToContact"].Value);
                            comp.DisplayOrder = GetIntCellValue(gridRows[0].Cells["gcDisplayorder"].Value);
                            // Enum.Parse throws when the gdPerformOn text is not a member name or
                            // numeric value of PerformDMSActionType.
                            comp.PerformOn = (PerformDMSActionType)System.Enum.Parse(typeof(PerformDMSActionType), GetStringCellValue(gridRows[0].Cells["gdPerformOn"].Value));
                            comp.Reason.Code = GetStringCellValue(gridRows[0].Cells["gcAlertReason"].Value);
                            // An empty alert formula cell clears the formula. Otherwise a
                            // non-blank gcHandlerKey becomes the formula's handler key, and a
                            // blank one leaves the formula as loaded or cleared.
                            if (GetStringCellValue(gridRows[0].Cells["gcAlertConditionFormula"].Value).Equals(NullDefault.StringDefault))
                            {
                                rslt += comp.ConditionFormula.Clear();
                            }
                            else
                            {
                                string strhandlerkey = GetStringCellValue(gridRows[0].Cells["gcHandlerKey"].Value);
                                if (strhandlerkey != NullDefault.StringDefault)
                                {
                                    comp.ConditionFormula.HandlerKey = Converter.CastToInt(strhandlerkey);
                                }
                            }
                        }
                    }

                    //Check for Delete and primary key violation
                    if (rslt.IsSuccess)
                    {
                        // Delete comes here directly. Create and Edit come here only when the
                        // alert code was found.
                        if (dupCheck || p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                        {
                            int Count = NullDefault.IntDefault;
                            // The count comes back through the ref argument, and any value above
                            // zero reports PRIMARYKeyViolation and refreshes the grid instead of
                            // saving.
                            rslt += comp.GetDelinquencyMSAlertsCount(ref Count);

                            if (rslt.IsSuccess)
                            {
                                if (Count > 0)
                                {
                                    rslt += DisplayMessage("PRIMARYKeyViolation");
                                    rslt += gridState.Refresh(true);
                                }
                                else
                                {
                                    // Here a NullDef PerformOn is replaced with Day before saving,
                                    // so alert rows are stored with Day instead of being rejected
                                    // with INVALIDPerformOn.
                                    if (comp.PerformOn.Equals(PerformDMSActionType.NullDef))
                                    {
                                        comp.PerformOn = PerformDMSActionType.Day;
                                    }

                                    // One persistence call runs, matching the mode. Grid edits are
                                    // then accepted only after a successful Add or Update.
                                    if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                                    {
                                        rslt += comp.Add();
                                    }
                                    else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                                    {
                                        rslt += comp.Update();
                                    }
                                    else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                                    {
                                        rslt += comp.Delete();
                                    }

                                    if (rslt.IsSuccess && p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                                    {
                                        rslt += AcceptGridEdits(gridState);
                                    }

                                    // On failure the grid is refreshed, and rslt becomes either
                                    // CheckFailure's result for the original code and description
                                    // or the refresh's own failure.
                                    if (!rslt.IsSuccess)
                                    {
                                        Result tempRslt = Result.Success;
                                        tempRslt += gridState.Refresh(true);
                                        if (tempRslt.IsSuccess)
                                        {
                                            tempRslt = CheckFailure(rslt.Code, rslt.Description);
                                        }
                                        rslt = tempRslt;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return rslt;
        }

        #endregion LoadMSAlertByGridRow

        #region private LoadDepositChargeByGridRow

        /// <summary>
        /// LoadDepositChargeByGridRow from selected grid row and saves or deletes
        /// on the Database depending on the PageMode.
        /// </summary>
        /// <param name="p_PageMode">Determines Page Mode (Create, Read, Update, Delete, Approve, etc.)</param>
        /// <returns>Result</returns>
        private Result LoadDepositChargeByGridRow(DELINQUENCY_PAGE_MODE p_PageMode)
        {
            // Follows the same stages as the other handlers, but takes its component from the
            // applet's component list and checks the deposit charge through ValidateDepositCharge.
            Result rslt = Result.Success;

            if (ValidatePageControls())
            {
                //Get the deposit component from the applet component list.
                IDelinquencyMSDeposit comp = (IDelinquencyMSDeposit)this.CompList.GetByID(m_DelinquencyMSDepositChargeComp);
                // The deposit component is taken from this.CompList by ID rather than created, so
                // the Clear below is what resets any values it holds before this row is applied.
                GridRowCollection gridRows = new GridRowCollection();

                if (comp == null)
                {
                    rslt += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Severe, LoadLocalString("LoadServiceRequestByGridRowUnabletoLoadObj"));
                }

                GridState gridState = GetControlValue(GetDecoratedName("grdDepositCharge")) as GridState;

                if (gridState == null)
                {
                    rslt += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Severe, LoadLocalString("LoadDepositChargeByGridRowUnabletoGetGridState"));
                }

                string parentNodeID = Converter.CastToString(this.GetStateValue("GridParentNodeID"));

                if (parentNodeID == null)
                {
                    rslt += new Result(this, ResultCodesApplet.NOParentId, ResultSeverity.Severe, LoadLocalString("LoadDepositChargeByGridRowUnabletoGetParentID"));
                }

                // Component and grid calls start only once the component, grid state and parent ID
                // were all found.
                if (rslt.IsSuccess)
                {
                    //Milestone object needs to be cleared before loading with Key.
                    rslt += comp.Clear();

                    if (rslt.IsSuccess)
                    {
                        if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                        {
                            gridRows = gridState.AddedRows;
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                        {
                            gridRows = gridState.UpdatedRows;
                            // Edit reloads the deposit record by the first updated row's
                            // gcDepositKey cell, so fields not copied from cells keep their stored
                            // values.
                            comp.DelinquencyMSDepositKey = GetIntCellValue(gridRows[0].Cells["gcDepositKey"].Value);
                            rslt += comp.LoadByKey();
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                        {
                            if (gridState.DeletedKeys.Count > 0)
                            {
                                // Only the first deleted key is used. An empty DeletedKeys list
                                // skips the load and leaves the cleared component.
                                comp.DelinquencyMSDepositKey = GetIntCellValue(gridState.DeletedKeys[0]);
                                rslt += comp.LoadByKey();
                            }
                        }
                    }

                    //Applet Will let the user know that no collection found.
                    bool dupCheck = NullDefault.BoolDefault;

                    if (rslt.IsSuccess)
                    {
                        //SetupMilestoneCollection
                        if (p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                        {
                            // The milestone key, PerformOn, display order and formula are copied
                            // for Create and Edit only, always from the first row.
                            comp.Milestone.MilestoneKey = Converter.CastToInt(parentNodeID);
                            comp.PerformOn = (PerformDMSActionType)System.Enum.Parse(typeof(PerformDMSActionType), GetStringCellValue(gridRows[0].Cells["gdPerformOn"].Value));
                            comp.DisplayOrder = GetIntCellValue(gridRows[0].Cells["gdDisplayOrder"].Value);
                            // The formula cell is read before the deposit charge is checked. An
                            // empty value clears the formula, and otherwise a non-blank
                            // gcHandlerKey sets the handler key.
                            if (GetStringCellValue(gridRows[0].Cells["gcDepositConditionalFormula"].Value).Equals(NullDefault.StringDefault))
                            {
                                rslt += comp.ConditionFormula.Clear();
                            }
                            else
                            {
                                string handlerKey = GetStringCellValue(gridRows[0].Cells["gcHandlerKey"].Value);
                                if (handlerKey != NullDefault.StringDefault)
                                {
                                    comp.ConditionFormula.HandlerKey = Converter.CastToInt(handlerKey);
                                }
                            }

                            if (rslt.IsSuccess)
                            {
                                // The gcDepositCharge code is checked by ValidateDepositCharge,
                                // which reports through the ref flag. A successful check that
                                // leaves dupCheck false shows InvalidDepositCharge and redraws the
                                // grid from m_DelinquencyMSDepositCollection, so nothing is saved.
                                comp.DepositCharge.Code = GetStringCellValue(gridRows[0].Cells["gcDepositCharge"].Value);
                                rslt += ValidateDepositCharge(comp, ref dupCheck);

                                if (rslt.IsSuccess && !dupCheck)
                                {
                                    rslt += DisplayMessage("InvalidDepositCharge");
                                    if (rslt.IsSuccess)
                                    {
                                        rslt += DisplayMilestoneGrid(m_DelinquencyMSDepositCollection, "/SetupDelinquencyMS_DepositDemand.ascx");
                                    }
                                }
                            }
                        }

                        if (rslt.IsSuccess)
                        {
                            // Delete reaches the count check directly. Create and Edit reach it
                            // only when ValidateDepositCharge set dupCheck.
                            if (dupCheck || p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                            {

                                int Count = NullDefault.IntDefault;
                                // Any positive count cancels the change with PRIMARYKeyViolation,
                                // and a NullDef PerformOn is rejected with INVALIDPerformOn.
                                rslt += comp.GetDelinquencyMSDepositChargesCount(ref Count);

                                if (rslt.IsSuccess)
                                {
                                    if (Count > 0)
                                    {
                                        rslt += DisplayMessage("PRIMARYKeyViolation");
                                        // On either rejection this handler calls ClearData on the
                                        // grid state before Refresh, which the other three
                                        // handlers do not.
                                        rslt += gridState.ClearData();
                                        rslt += gridState.Refresh(true);
                                    }
                                    else if (comp.PerformOn.Equals(PerformDMSActionType.NullDef))
                                    {
                                        rslt += DisplayMessage("INVALIDPerformOn");
                                        rslt += gridState.ClearData();
                                        rslt += gridState.Refresh(true);
                                    }
                                    else
                                    {
                                        // Exactly one of Add, Update or Delete runs for the mode,
                                        // and AcceptGridEdits follows only a successful Add or
                                        // Update.
                                        if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                                        {
                                            rslt += comp.Add();
                                        }
                                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                                        {
                                            rslt += comp.Update();
                                        }
                                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                                        {
                                            rslt += comp.Delete();
                                        }

                                        if (rslt.IsSuccess && p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                                        {
                                            rslt += AcceptGridEdits(gridState);
                                        }
                                        // A failed save refreshes the grid. rslt then becomes
                                        // CheckFailure's result for the original code and
                                        // description, or the refresh failure if the refresh did
                                        // not succeed.
                                        if (!rslt.IsSuccess)
                                        {
                                            Result tempRslt = Result.Success;
                                            tempRslt += gridState.Refresh(true);
                                            if (tempRslt.IsSuccess)
                                            {
                                                tempRslt = CheckFailure(rslt.Code, rslt.Description);
                                            }
                                            rslt = tempRslt;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return rslt;
        }

        #endregion LoadDepositChargeByGridRow
    }
}
