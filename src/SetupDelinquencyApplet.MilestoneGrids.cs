/*
 * Loads milestone child nodes into the setup tree, routes a chosen formula's handler key to a
 * domain object or to a grid's editor row, and saves single grid-row edits for milestone logs,
 * notices and one-off charges. The three LoadXByGridRow methods share a path. They read the grid
 * state and the parent milestone id saved under "GridParentNodeID", pick rows by page mode and
 * copy cells into the component. They then reject duplicates or an Undefined PerformOn before
 * calling Add, Update or Delete. Results are accumulated with +=, so each later step is gated on
 * IsSuccess, and AcceptGridEdits is the shared commit step after a successful add or update.
 */
using System;
using System.IO;
using System.Security;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using Welririx.Core;
using Welririx.Core.Search;
using Welririx.Core.Tasking;
using Welririx.Core.Formula;
using Welririx.Core.Workflow;
using Welririx.Core.Policy;
using Welririx.Core.Business;
using Welririx.Core.Language;
using Welririx.Core.User;
using Welririx.Core.Lot.Collections;
using Welririx.Core.Search.Conditions;
using Welririx.Core.Data.Paging;
using Welririx.Core.Workflow.Collections;
using Welririx.Core.Business.Collections;
using Welririx.Core.Admin;
using Welririx.Core.Reporting;
using Welririx.UI;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Grid;
using Welririx.UI.Web.Page;
using Welririx.UI.Web.Layout;
using Welririx.UI.Web;
using Welririx.UI.Web.Control;
using Welririx.Billing;


namespace Welririx.Billing
{
	public partial class SetupDelinquencyApplet : VisualApplet
	{
		/// <summary>
		/// Gets the milestone collection from CompList by its stored id, clears it, loads it for
		/// the selected node's parent key and adds one tree child node per milestone.
		/// </summary>
		private Result LoadChildrenForDelinquencyMilestones()
		{
			Result res = Result.Success;

			IDelinquencyMilestoneCollection dmsColl = (IDelinquencyMilestoneCollection)CompList.GetByID(m_DelinquencyMilestoneCollection);
			if(dmsColl != null)
			{
				// Clearing first means the load below starts from an empty collection.
				res += dmsColl.Clear();
			}
			else
			{
				// Appending an error makes res fail, which skips the load below, so a null
				// collection is never dereferenced.
				res += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("LoadChildrenForDelinquencyMilestonesUnabletoLoadCollection"));
			}

			if (res.IsSuccess)
			{				
				// res is replaced here, not accumulated, so only the load's own result counts from
				// this point; the selected node's ParentKey is cast to int and passed as the
				// scheme key.
				res = dmsColl.LoadDelinquencyMilestoneByScheme(Converter.CastToInt(m_SelectedNode.ParentKey));
				if (res.IsSuccess)
				{
					// A successful load with no rows shows the localized "NoDataFound" text and
					// refreshes the tree instead of adding nodes; sMsg starts as the default
					// string and is filled by reference.
					if (res.IsNoDataFound)
					{
						string sMsg = NullDefault.StringDefault ;
						res += LoadLocalString(ref sMsg, "NoDataFound");
						res += OpenMessageBox(sMsg);
						res += RefreshTree();
					}
					else
					{
						foreach(IDelinquencyMilestone oItem in dmsColl)
						{
							// Each child node's result is folded into res, so one failure makes
							// the whole method fail.
							res += AddDelinquencyMilestoneChildNode(oItem);
							if(!res.IsSuccess)
							{
								// Stops at the first failed node; nodes added before it stay in
								// the tree.
								break;
							}
						}
					}
				}
				else
				{
					// A failed database load gets a localized error appended to the already
					// failing result.
					res += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error,LoadLocalString("LoadChildrenForDelinquencyMilestonesUnabletoLoadObjFromDB"));
				}
			}
			return res;
		}

		/// <summary>
		/// Queues a page command that sets the named internal button's disabled flag to p_Disable,
		/// so true disables the button and false enables it.
		/// </summary>
		private Result EnableNavigationButton(string p_Navbar, string p_BtnName, bool p_Disable)
		{
			Result res = Result.Success;
			res += Page.AddCommand(new CmdSetInternalButtonDisabled(p_BtnName, p_Disable));
			return res;
		}

		/// <summary>
		/// Writes a chosen formula into the named grid's editor record: the handler key goes to the
		/// gcHandlerKey column and the display name goes to p_GridColumnName. The key is also saved
		/// in page state under "HandlerKey". The LoadXByGridRow methods later read gcHandlerKey
		/// back to set ConditionFormula.HandlerKey.
		/// </summary>
		private Result SetGridFormulaKey(string p_GridName, string p_GridColumnName, string p_FormulaName, int p_nCalcKey)
		{
			Result res = Result.Success;

			GridState oGrid = (GridState)GetControlValueContaining(p_GridName);

			if(oGrid != null)
			{
				this.SaveStateValue("HandlerKey", p_nCalcKey);
				// Both cells are written on the same "_EDITOR_RECORD_" row, keeping the key and
				// the shown name paired.
				res += oGrid.SetCellValue("_EDITOR_RECORD_", oGrid.Columns["gcHandlerKey"], p_nCalcKey);
				res += oGrid.SetCellValue("_EDITOR_RECORD_", oGrid.Columns[p_GridColumnName], p_FormulaName);
			}
			else
			{
				// If no grid state is found, the error message includes the grid name that was
				// looked up.
				res += new Result(this, ResultCodesApplet.NOGridState, ResultSeverity.Error, LoadLocalString("SetGridFormulaKeyCannotFindGridState", p_GridName));
			}

			return res;
		}

		/// <summary>
		/// Maps a formula field name to the matching formula property on the setup, group, scheme
		/// or milestone component and sets its HandlerKey. A name that matches none of the branches
		/// changes nothing, and the method returns Success in every case.
		/// </summary>
		private Result SetFormulaKey(string p_FormulaName, int p_Key)
		{
			Result res = Result.Success;

			if (p_FormulaName.Equals("ebEntryGroupFormula")) 
			{
				// The component must already be in CompList under its stored id; the cast result
				// is used without a null check.
				IDelinquencySetup oSetup = (IDelinquencySetup)CompList.GetByID(m_DELINQUENCYSETUP);
				oSetup.EntryGroupFormula.HandlerKey = p_Key;
			}
			else if (p_FormulaName.Equals("ebEntrySchemeFormula")) 
			{
				IDelinquencyGroup oGroup = (IDelinquencyGroup)CompList.GetByID(m_DELINQUENCYGROUP);
				oGroup.EntrySchemeFormula.HandlerKey = p_Key;
			}
			else if (p_FormulaName.Equals("ebEntryMilestoneFormula")) 
			{
				IDelinquencyScheme oScheme = (IDelinquencyScheme)CompList.GetByID(m_DELINQUENCYSCHEME);
				oScheme.EntryMilestoneFormula.HandlerKey = p_Key;
			}

				//Milestone Class Formula
			else if(p_FormulaName.Equals(GetDecoratedName("ebDurationFormula"))
				||	p_FormulaName.Equals(GetDecoratedName("ebCreditHistoryFormula"))
				||	p_FormulaName.Equals(GetDecoratedName("ebNextMilestoneFormula"))
				||	p_FormulaName.Equals(GetDecoratedName("ebPaymentReverseMilestoneFormula"))
				||	p_FormulaName.Equals(GetDecoratedName("ebDecrementMilestoneFormula"))
				||	p_FormulaName.Equals(GetDecoratedName("ebAutoDecrementMilestoneFormula"))
				||	p_FormulaName.Equals(GetDecoratedName("ebResolutionCodeFormula"))
				||	p_FormulaName.Equals(GetDecoratedName("ebResolveFormula")))
			{
				// The outer condition groups the eight milestone formula names so the milestone is
				// fetched once, and the inner chain picks the property.
				IDelinquencyMilestone oMilestone = (IDelinquencyMilestone)CompList.GetByID(m_DELINQUENCYMILESTONE);
				if(p_FormulaName.Equals(GetDecoratedName("ebDurationFormula")))
				{
					oMilestone.DurationFormula.HandlerKey = p_Key;
				}
				else if(p_FormulaName.Equals(GetDecoratedName("ebCreditHistoryFormula")))
				{
					// Property names differ from field names here: the decorated
					// "ebCreditHistoryFormula" sets CreditRatingPointsFormula.
					oMilestone.CreditRatingPointsFormula.HandlerKey = p_Key;
				}
				else if(p_FormulaName.Equals(GetDecoratedName("ebNextMilestoneFormula")))
				{
					oMilestone.NextMilestoneFormula.HandlerKey = p_Key;
				}
				else if(p_FormulaName.Equals(GetDecoratedName("ebPaymentReverseMilestoneFormula")))
				{
					oMilestone.ReversePayMilestoneFormula.HandlerKey = p_Key;
				}
				else if(p_FormulaName.Equals(GetDecoratedName("ebDecrementMilestoneFormula")))
				{
					oMilestone.DecrementMilestoneFormula.HandlerKey = p_Key;
				}
				else if(p_FormulaName.Equals(GetDecoratedName("ebAutoDecrementMilestoneFormula")))
				{
					oMilestone.AutoDecrementMSFormula.HandlerKey = p_Key;
				}
				else if(p_FormulaName.Equals(GetDecoratedName("ebResolutionCodeFormula")))
				{
					oMilestone.ResolutionCodeFormula.HandlerKey = p_Key;
				}
				else if(p_FormulaName.Equals(GetDecoratedName("ebResolveFormula")))
				{
					oMilestone.ResolveFormula.HandlerKey = p_Key;
				}

			}

			return res;
		}

		/// <summary>
		/// Routes a condition formula to its grid by the suffix of p_FormulaName, which is also
		/// passed on as the grid column name. EndsWith lets a decorated name match: a name ending
		/// in "gcAlertConditionFormula" goes to "gridMSAlert". An unmatched suffix changes nothing
		/// and returns Success.
		/// </summary>
		private Result SetConditionFormulaKey(string p_FormulaName, string p_sFormulaDisplayName, int p_Key) 
		{
			Result res  = Result.Success;
			//Notices
			if(p_FormulaName.EndsWith("gcNoticeConditionFormula"))
			{
				res += SetGridFormulaKey("grdMSNotice", p_FormulaName, p_sFormulaDisplayName, p_Key);
			}
				//Oneoff Charge
			else if(p_FormulaName.EndsWith("gcOneoffChargeConditionalFormula")) 
			{
				res += SetGridFormulaKey("grdOneoffCharge", p_FormulaName, p_sFormulaDisplayName, p_Key);
			}
				//Deposit Charge
			else if(p_FormulaName.EndsWith("gcDepositConditionalFormula")) 
			{
				res += SetGridFormulaKey("grdDepositCharge", p_FormulaName, p_sFormulaDisplayName, p_Key);
			}
				//Service request
			else if(p_FormulaName.EndsWith("gcRequestConditionalFormula")) 
			{
				res += SetGridFormulaKey("grdServiceRequest", p_FormulaName, p_sFormulaDisplayName, p_Key);
			}
				//Alert
			else if(p_FormulaName.EndsWith("gcAlertConditionFormula")) 
			{
				res += SetGridFormulaKey("gridMSAlert", p_FormulaName, p_sFormulaDisplayName, p_Key);
			}
				//Oneoff Penalty
			else if(p_FormulaName.EndsWith("gcOneoffPenaltyConditionalFormula")) 
			{
				res += SetGridFormulaKey("grdOneoffPenalty", p_FormulaName, p_sFormulaDisplayName, p_Key);
			}
				//Credit Rating
			else if(p_FormulaName.EndsWith("gcCreditRatingConditionalFormula")) 
			{
				res += SetGridFormulaKey("grdCreditRate", p_FormulaName, p_sFormulaDisplayName, p_Key);
			}

			return res;
		}

		/// <summary>
		/// Saves one milestone log row from grdMSLogs in the given page mode. The log component is
		/// newly created from m_DELINQUENCYLOGMoniker, not taken from CompList. When
		/// ValidatePageControls returns false, the method returns Success without touching
		/// anything.
		/// </summary>
		private Result LoadMSLogByGridRow(DELINQUENCY_PAGE_MODE p_PageMode)
		{
			Result res = Result.Success;	

			if (ValidatePageControls())
			{
				IDelinquencyMSLog oDMSLog = (IDelinquencyMSLog)Welririx.Core.ServerApplication.NewComponent(m_DELINQUENCYLOGMoniker, null, CurrentUser );
				GridState.GridRowCollection oGridRowCollection = new GridState.GridRowCollection();
				GridState oGridState = GetControlValue(GetDecoratedName("grdMSLogs")) as GridState;
				string sParentID  = Converter.CastToString(this.GetStateValue("GridParentNodeID"));

				//check if object is valid
				if (res.IsSuccess)
				{
					if (oDMSLog == null)
					{
						res += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error , LoadLocalString("LoadMSLogByGridRowUnabletoLoadObj"));
					}

					if (oGridState == null)
					{
						res += new Result(this, 5899996, ResultSeverity.Error , LoadLocalString("LoadMSLogByGridRowCouldnotGetGridState"));
					}

					if (sParentID == null)
					{
						res += new Result(this, ResultCodesApplet.NOParentId, ResultSeverity.Error , LoadLocalString("LoadMSLogByGridRowUnabletoGetparentID"));
					}
				}

				if (res.IsSuccess)
				{
					// Clearing before the mode branch makes Create start from an empty log, while
					// Edit and Delete then reload the stored record by key.
					res += oDMSLog.Clear();

					if (res.IsSuccess)
					{
                        // Only the first row is used in each mode: AddedRows[0] for Create,
                        // UpdatedRows[0] with its "gdkey" cell for Edit, and DeletedKeys[0] for
                        // Delete. With no deleted keys, the log stays cleared.
                        if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                        {
                            oGridRowCollection = oGridState.AddedRows;
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                        {
                            oGridRowCollection = oGridState.UpdatedRows;
                            oDMSLog.MilestoneLogKey = this.GetIntCellValue(oGridRowCollection[0].Cells["gdkey"].Value);
                            res += oDMSLog.LoadByKey();
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                        {
                            if (oGridState.DeletedKeys.Count > 0)
                            {
                                oDMSLog.MilestoneLogKey = this.GetIntCellValue(oGridState.DeletedKeys[0]);
                                res += oDMSLog.LoadByKey();
                            }
                        }
					}
				}

				// updateGrid becomes true only when the log type code loads with data; Delete
				// skips that check and is let through below by its mode.
				bool updateGrid = NullDefault.BoolDefault;
				
				if(res.IsSuccess)
				{
					if(p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
					{
						oDMSLog.Milestone.MilestoneKey = Converter.CastToInt(sParentID);
						oDMSLog.LogType.Code = GetStringCellValue(oGridRowCollection[0].Cells["dgLog"].Value);

						// Enum.Parse throws if the cell text is not a PerformDMSActionType name or
						// number, so such input ends this method by exception rather than through
						// res.
						oDMSLog.PerformOn = (PerformDMSActionType)Enum.Parse(typeof(PerformDMSActionType), GetStringCellValue(oGridRowCollection[0].Cells["gdPerformOn"].Value));

						oDMSLog.DisplayOrder = GetIntCellValue(oGridRowCollection[0].Cells["gdDisplayOrder"].Value);

						//Check if log type code is valid
						Result checkResult = Result.Success;
						// The type check gets its own Result so that a success with no data found
						// can be handled apart from a failed load. In that case the code is
						// unknown, so the message is shown and the log grid is redisplayed, and
						// updateGrid stays false so nothing is saved.
						checkResult += oDMSLog.LogType.LoadByID();
						if (checkResult.IsSuccess)
						{
							if (checkResult.IsNoDataFound)
							{
								checkResult += DisplayMessage("InvalidLogCode");
								if (checkResult.IsSuccess)
								{
									checkResult += DisplayMilestoneGrid(m_DelinquencyMSLogCollection, "/SetupDelinquencyMS_Log.ascx");	
								}
							}
							else
							{
								updateGrid = true;
							}
						}
						else
						{
							// A failed type load appends a localized error, and the failing
							// checkResult is appended right after, so res carries both.
							res += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error , LoadLocalString("LoadMSLogByGridRowUnabletoLoadLogType"));
						}
						res += checkResult;
					}
					if (res.IsSuccess)
					{
						if(updateGrid || p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
						{
							int iCount = NullDefault.IntDefault;
							// The count query decides duplicates: any count above zero shows
							// "PRIMARYKeyViolation" and refreshes the grid without writing. The
							// same count runs for Delete.
							res += oDMSLog.GetDelinquencyMSLogsCount(ref iCount);
							if (res.IsSuccess)
							{
								if(iCount > 0)
								{
									res += DisplayMessage("PRIMARYKeyViolation");
									res += oGridState.Refresh(true);							
								}
								else if(oDMSLog.PerformOn == PerformDMSActionType.Undefined)
								{
									// A PerformOn of Undefined is refused the same way, with a
									// message and a grid refresh instead of a write.
									res += DisplayMessage("INVALIDPerformOn");
									res += oGridState.Refresh(true);
								}
								else 
								{
									if(p_PageMode == DELINQUENCY_PAGE_MODE.Create)
									{
										res += oDMSLog.Add();
									}	
									else if(p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
									{
										res += oDMSLog.Update();
									}
									else if(p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
									{
										res += oDMSLog.Delete();
									}
									// On a failed write, the grid is refreshed first. If the
									// refresh works, res becomes CheckFailure's result for the
									// original code and description; otherwise the refresh failure
									// is returned. Either way the original result is replaced.
									if(!res.IsSuccess)
									{
										Result refreshResult = Result.Success;
										refreshResult += oGridState.Refresh(true);
										if (refreshResult.IsSuccess)
										{
											refreshResult = CheckFailure(res.Code, res.Description);
										}
										res = refreshResult;
									}
									else if(p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
									{
										// Only a successful Add or Update commits the grid; a
										// failure inside AcceptGridEdits here is not followed by
										// the refresh above.
										res += AcceptGridEdits(oGridState);
									}
								}
							}
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Saves one milestone notice row from grdMSNotice in the given page mode, following the
		/// log method's steps. Three differences apply: the component comes from CompList, there is
		/// no Clear or code lookup, and a condition formula is copied from the row.
		/// </summary>
		private Result LoadMSNoticeByGridRow(DELINQUENCY_PAGE_MODE p_PageMode)
		{
			Result res = Result.Success;	

			if (ValidatePageControls())
			{
				IDelinquencyMSNotice oDMSNotice = (IDelinquencyMSNotice)CompList.GetByID(m_DelinquencyMSNoticeComp); 
				GridState.GridRowCollection oGridRowCollection = new GridState.GridRowCollection();
			
				//check if object is valid
				if (oDMSNotice == null)
				{
					// Each missing piece appends its own error, and the single IsSuccess gate
					// below then skips all work.
					res += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error , LoadLocalString("LoadMSNoticeByGridRowUnabletoLoadObj"));
				}

				GridState oGridState = GetControlValue(GetDecoratedName("grdMSNotice")) as GridState;

				if (oGridState == null)
				{
					res += new Result(this, 5899996, ResultSeverity.Error ,  LoadLocalString("CouldnotGetGridState" )); 
				}

				//get parent id
				string parentID = Converter.CastToString(this.GetStateValue("GridParentNodeID"));
				if (parentID == null)
				{
					res += new Result(this, ResultCodesApplet.NOParentId, ResultSeverity.Error , LoadLocalString("LoadMSNoticeByGridRowUnabletoGetParentID"));
				}

				if (res.IsSuccess)
				{
                    if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                    {
                        oGridRowCollection = oGridState.AddedRows;
                    }
                    else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                    {
                        oGridRowCollection = oGridState.UpdatedRows;
                        // In Edit the record key comes from the first updated row's
                        // gcMilestoneNoticeKey cell; in Delete it comes from DeletedKeys[0].
                        oDMSNotice.MilestoneNoticeKey = this.GetIntCellValue(oGridRowCollection[0].Cells["gcMilestoneNoticeKey"].Value);
                        res += oDMSNotice.LoadByKey();
                    }
                    else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                    {
                        if (oGridState.DeletedKeys.Count > 0)
                        {
                            oDMSNotice.MilestoneNoticeKey = this.GetIntCellValue(oGridState.DeletedKeys[0]);
                            res += oDMSNotice.LoadByKey();
                        }
                    }

                    if (res.IsSuccess)
                    {
                        if (p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                        {
                            oDMSNotice.Milestone.MilestoneKey = Converter.CastToInt(parentID);
                            // The notice links to a correspondence process setup through the key
                            // held in the row's gcCorrespondenceProcessSetupKey cell.
                            oDMSNotice.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey = GetIntCellValue(oGridRowCollection[0].Cells["gcCorrespondenceProcessSetupKey"].Value);
                            oDMSNotice.PerformOn = (PerformDMSActionType)Enum.Parse(typeof(PerformDMSActionType), GetStringCellValue(oGridRowCollection[0].Cells["gdPerformOn"].Value));
                            oDMSNotice.DisplayOrder = GetIntCellValue(oGridRowCollection[0].Cells["gcDisplayOrder"].Value);

                            // An empty formula-name cell clears the condition formula. Otherwise
                            // the gcHandlerKey cell written by SetGridFormulaKey supplies the key:
                            // a row showing a formula name with handler key "42" sets HandlerKey
                            // to 42. An empty handler key leaves the formula as loaded.
                            if (GetStringCellValue(oGridRowCollection[0].Cells["gcNoticeConditionFormula"].Value).Equals(NullDefault.StringDefault))
                            {
                                res += oDMSNotice.ConditionFormula.Clear();
                            }
                            else
                            {
                                string sFormulaKey = GetStringCellValue(oGridRowCollection[0].Cells["gcHandlerKey"].Value);
                                if (sFormulaKey != NullDefault.StringDefault)
                                {
                                    oDMSNotice.ConditionFormula.HandlerKey = Converter.CastToInt(sFormulaKey);
                                }
                            }
                        }

                        //Check PK violation here
                        int iCount = NullDefault.IntDefault;
                        // Unlike the log and one-off charge paths, this duplicate count runs for
                        // every mode without an updateGrid gate.
                        res += oDMSNotice.GetDelinquencyMSNoticeCount(ref iCount);

                        if (res.IsSuccess)
                        {
                            if (iCount > 0)
                            {
                                res += DisplayMessage("PRIMARYKeyViolation");
                                // Rejections here call ClearData before Refresh(true), dropping
                                // the grid's pending data before it reloads.
                                res += oGridState.ClearData();
                                res += oGridState.Refresh(true);
                            }
                            else if (oDMSNotice.PerformOn == PerformDMSActionType.Undefined)
                            {
                                res += DisplayMessage("INVALIDPerformOn");
                                res += oGridState.ClearData();
                                res += oGridState.Refresh(true);
                            }
                            else 
                            {

                                if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                                {
                                    res += oDMSNotice.Add();
                                }
                                else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                                {
                                    res += oDMSNotice.Update();
                                }
                                else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                                {
                                    res += oDMSNotice.Delete();
                                }

                                if (res.IsSuccess)
                                {
                                    if (p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                                    {
                                        res += AcceptGridEdits(oGridState);
                                    }
                                }
                                // Because this check follows AcceptGridEdits, a failed commit also
                                // goes through the refresh and CheckFailure path.
                                if (!res.IsSuccess)
                                {
                                    Result refreshResult = Result.Success;
                                    refreshResult += oGridState.Refresh(true);
                                    if (refreshResult.IsSuccess)
                                    {
                                        refreshResult = CheckFailure(res.Code, res.Description);
                                    }
                                    res = refreshResult;
                                }
                            }
                        }
                    }
				}
			}
			return res;
		}

		/// <summary>
		/// Loads the notice for the grid's first deleted key and deletes its linked correspondence
		/// process setup when that key is greater than 1; keys of 0 or 1 skip the delete. It reads
		/// DeletedKeys[0] just as LoadMSNoticeByGridRow does in Delete mode, so both act on the
		/// same notice row. The grid state must exist, since it is used without a null check.
		/// </summary>
		private Result DeleteNoticeProcessSetupRecord()
		{
			Result res = Result.Success;
			IDelinquencyMSNotice oDMSNotice = (IDelinquencyMSNotice)CompList.GetByID(m_DelinquencyMSNoticeComp); 
            Welririx.Core.Correspondence.ICorrespondenceProcessSetup oCorrProcessSet = this.NewComponent("Welririx.Core.Notice.CorrespondenceProcessSetup", this.CurrentUser) as Welririx.Core.Correspondence.ICorrespondenceProcessSetup;
			GridState oGridState = GetControlValue(GetDecoratedName("grdMSNotice")) as GridState;

			// With no deleted keys, nothing is loaded or deleted and Success is returned.
			if(oGridState.DeletedKeys.Count > 0)
			{
				oDMSNotice.MilestoneNoticeKey = this.GetIntCellValue(oGridState.DeletedKeys[0]);
				res += oDMSNotice.LoadByKey();
				if(res.IsSuccess && oDMSNotice.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey > 1)
				{
					// The setup component is created here and addressed only through the key
					// copied from the loaded notice.
					oCorrProcessSet.CorrespondenceProcessSetupKey = oDMSNotice.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey;
					res += oCorrProcessSet.LoadByKey();
					if(!res.IsSuccess)
					{
						// A failed setup load appends a localized error, and the delete is
						// skipped.
						res += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error , LoadLocalString("LoadMSNoticeByGridRowUnabletoLoadObj"));
					}
					else
					{
						res += oCorrProcessSet.Delete();
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Saves one one-off charge row from grdOneoffCharge in the given page mode. It follows the
		/// log method's shape, adding a condition formula and a one-off charge code that must pass
		/// ValidateOneoffCharge before Create or Edit can write.
		/// </summary>
		private Result LoadOneoffChargeByGridRow(DELINQUENCY_PAGE_MODE p_PageMode)
		{
			Result res = Result.Success;	

			if (ValidatePageControls())
			{
				IDelinquencyMSOneoffCharge oDMSOneoffCharge = (IDelinquencyMSOneoffCharge)CompList.GetByID(m_DelinquencyMSOneoffChargeComp); 
				GridState.GridRowCollection oGridRowCollection = new GridState.GridRowCollection();
			
				//check if object is valid
				if (oDMSOneoffCharge == null)
				{
					// Each failed lookup appends its own error, so the single IsSuccess check
					// below gates all later work.
					res += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error , LoadLocalString("LoadServiceRequestByGridRowUnabletoLoadObj"));
				}

				GridState oGridState = GetControlValue(GetDecoratedName("grdOneoffCharge")) as GridState;
				if (oGridState == null)
				{
					res += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error , LoadLocalString("LoadOneoffChargeByGridRowUnabletoGetGridState"));
				}

				//get parent id
				string parentID = Converter.CastToString(this.GetStateValue("GridParentNodeID"));
				if (parentID == null)
				{
					res += new Result(this, ResultCodesApplet.NOParentId, ResultSeverity.Error , LoadLocalString("LoadOneoffChargeByGridRowUnabletoGetParentID"));
				}

				if (res.IsSuccess)
				{
					// Clearing the CompList component before the mode branch keeps fields from an
					// earlier row out of a new Create.
					res += oDMSOneoffCharge.Clear();

					if (res.IsSuccess)
					{
                        if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                        {
                            oGridRowCollection = oGridState.AddedRows;
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                        {
                            oGridRowCollection = oGridState.UpdatedRows;
                            // In Edit the key comes from the first updated row's gcOneoffChargeKey
                            // cell, and the stored record is reloaded before the row's cells
                            // overwrite it.
                            oDMSOneoffCharge.DelinquencyMSOneoffChargeKey = this.GetIntCellValue(oGridRowCollection[0].Cells["gcOneoffChargeKey"].Value);
                            res += oDMSOneoffCharge.LoadByKey();
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                        {
                            if (oGridState.DeletedKeys.Count > 0)
                            {
                                oDMSOneoffCharge.DelinquencyMSOneoffChargeKey = this.GetIntCellValue(oGridState.DeletedKeys[0]);
                                res += oDMSOneoffCharge.LoadByKey();
                            }
                        }
					}

					bool updateGrid = NullDefault.BoolDefault;
				
					if(res.IsSuccess)
					{
						if(p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
						{
							oDMSOneoffCharge.Milestone.MilestoneKey = Converter.CastToInt(parentID);
							oDMSOneoffCharge.PerformOn = (PerformDMSActionType)Enum.Parse(typeof(PerformDMSActionType), GetStringCellValue(oGridRowCollection[0].Cells["gdPerformOn"].Value));
							oDMSOneoffCharge.DisplayOrder = GetIntCellValue(oGridRowCollection[0].Cells["gdDisplayOrder"].Value);

							// This uses the same formula rule as notices: an empty name cell
							// clears the condition formula, and otherwise a non-empty gcHandlerKey
							// cell sets HandlerKey.
							if(GetStringCellValue(oGridRowCollection[0].Cells["gcOneoffChargeConditionalFormula"].Value).Equals(NullDefault.StringDefault) ) 
							{
								res += oDMSOneoffCharge.ConditionFormula.Clear();
							}
							else
							{
								string sFormulaKey = GetStringCellValue(oGridRowCollection[0].Cells["gcHandlerKey"].Value);
								if(sFormulaKey != NullDefault.StringDefault)
								{
									oDMSOneoffCharge.ConditionFormula.HandlerKey = Converter.CastToInt(sFormulaKey);
								}
							}

							if(res.IsSuccess)
							{
								// The code is set before validation because ValidateOneoffCharge
								// reads the component and reports validity through updateGrid by
								// reference. A success with updateGrid false shows
								// "InvalidOneoffCharge" and redisplays the grid without saving.
								oDMSOneoffCharge.OneoffCharge.Code = GetStringCellValue(oGridRowCollection[0].Cells["gcOneoffCharge"].Value);
								//Check if Oneoff Charge is valid
								res += ValidateOneoffCharge(oDMSOneoffCharge, ref updateGrid);
								if(res.IsSuccess && !updateGrid)
								{
									res += DisplayMessage("InvalidOneoffCharge");
									if (res.IsSuccess)
									{
										res += DisplayMilestoneGrid(m_DelinquencyMSOneoffChargeCollection, "/SetupDelinquencyMS_OneoffCharge.ascx");
									}
								}
							}
						}

						if (res.IsSuccess)
						{
							// Delete bypasses the charge-code validation and goes straight to the
							// duplicate and PerformOn checks.
							if(updateGrid || p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
							{
								//Check PK violation here
								int iCount = NullDefault.IntDefault;
								res += oDMSOneoffCharge.GetDelinquencyMSOneoffChargesCount(ref iCount);
								
								if (res.IsSuccess)
								{
									if(iCount > 0)
									{
										res += DisplayMessage("PRIMARYKeyViolation");
										// As with notices, a rejection clears the grid's pending
										// data and then refreshes it.
										res += oGridState.ClearData();
										res += oGridState.Refresh(true);
									}
									else if(oDMSOneoffCharge.PerformOn == PerformDMSActionType.Undefined)
									{
										res += DisplayMessage("INVALIDPerformOn");
										res += oGridState.ClearData();
										res += oGridState.Refresh(true);
									}
									else 
									{

										if(p_PageMode == DELINQUENCY_PAGE_MODE.Create)
										{
											res += oDMSOneoffCharge.Add();
										}	
										else if(p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
										{
											res += oDMSOneoffCharge.Update();
										}
										else if(p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
										{
											res += oDMSOneoffCharge.Delete();
										}
                                        
                                        if(res.IsSuccess)
                                        {
                                            if(p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                                            {
                                                res += AcceptGridEdits(oGridState);
                                            }
                                        }
										// Any failure from the write or the commit refreshes the
										// grid and replaces res with CheckFailure's result, or
										// with the refresh failure if the refresh itself fails.
										if(!res.IsSuccess)
										{
											Result refreshResult = Result.Success;
											refreshResult += oGridState.Refresh(true);
											if (refreshResult.IsSuccess)
											{
												refreshResult = CheckFailure(res.Code, res.Description);	
											}
											res = refreshResult;
										}
									}
								}
							}
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Commits a grid's pending edits, reloads the grid and refreshes the current page of its
		/// data source. The data source must implement IPager, because the cast result is used
		/// directly.
		/// </summary>
		private Result AcceptGridEdits(GridState gs)
		{
			Result res = Result.Success;

			IPager pg;
			pg = gs.DataSource as IPager;

			// Edits are accepted before the refresh calls, so the reload runs after the commit.
			res +=  gs.AcceptEdits();
			res += gs.Refresh(true);
			// RefreshPage's outcome is not added to res, so only AcceptEdits and Refresh decide
			// the returned result.
			pg.RefreshPage();

			return res;
		}
	}
}
