/*
 * Drives the popups and grid commands of a delinquency setup screen. It opens formula, milestone,
 * resolution-code, line-item and request-type lookups as child applets or search windows, and when
 * they close it writes the chosen value back into a form control, a grid editor row or the
 * milestone component held in CompList. Each open/close pair shares state: the formula popup keeps
 * the source control ID in the session, the decrement-milestone popup keeps it in the applet's
 * state store, and the line-item and request-type handlers read VContext.SourceID again on close.
 * The create, edit and delete commands for logs, notices, charges, penalties, deposits, service
 * requests, credit ratings and alerts only forward a page mode to a matching LoadXxxByGridRow
 * helper. Most handlers build their Result by adding partial results with + and return it instead
 * of throwing.
 */
using System;
using Welririx.Core;
using Welririx.Billing;
using Welririx.CRM;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Integration;
using System.Collections;
using Welririx.Core.Jobs;
using Welririx.Core.Logging;

namespace Welririx.Billing
{
	public partial class SetupDelinquencyApplet : VisualApplet
	{
		#region Event Handler
		
		#region Group Level
		#region Display formula
		/// <summary>
		/// Display formula
		/// </summary>
		public Result OnFormulaPopup()
		{
			// The locals start at NullDefault.StringDefault, so a source ID that matches none of
			// the branches below still reaches CallChildApplet, carrying the default moniker and
			// mapping.
			Result    result = Result.Success;
			string	  moniker = NullDefault.StringDefault;
			string    sourceID = NullDefault.StringDefault;
			string    formulaMapping = NullDefault.StringDefault;

			//Set session for SourceID
			if (VContext != null)
			{
				// The source control ID is stored under SessionPopupSource because
				// OnFormulaPopupClosed runs after the popup closes and needs it to know which text
				// box and formula key to fill; that handler removes the entry again.
				VContext.Session[this.SessionPopupSource] = VContext.SourceID;
				sourceID = VContext.SourceID;
			}

			//Determine the component that used by popup
			if (sourceID != null)
			{
                // The three entry formula IDs are compared as raw IDs, while the milestone-level
                // IDs below are compared after GetDecoratedName. Each entry formula is paired with
                // a fixed moniker: group formula with the setup moniker, scheme formula with the
                // group moniker, milestone formula with the scheme moniker.
                if (sourceID.Equals("ebEntryGroupFormula"))
				{
					formulaMapping = "EntryGroupFormula";
					moniker = m_DELINQUENCYSETUPMoniker;
				}
                else if (sourceID.Equals("ebEntrySchemeFormula"))
				{
					formulaMapping = "EntrySchemeFormula";
					moniker = m_DELINQUENCYGROUPMoniker;
				}
                else if (sourceID.Equals("ebEntryMilestoneFormula"))
				{
					formulaMapping = "EntryMilestoneFormula";
					moniker = m_DELINQUENCYSCHEMEMoniker;
				}
                else if (sourceID.Equals(this.GetDecoratedName("ebDurationFormula")) ||
                    sourceID.Equals(this.GetDecoratedName("ebCreditHistoryFormula")) ||
                    sourceID.Equals(this.GetDecoratedName("ebNextMilestoneFormula")) ||
                    sourceID.Equals(this.GetDecoratedName("ebPaymentReverseMilestoneFormula")) ||
                    sourceID.Equals(this.GetDecoratedName("ebDecrementMilestoneFormula")) ||
                    sourceID.Equals(this.GetDecoratedName("ebAutoDecrementMilestoneFormula")) ||
                    sourceID.Equals(this.GetDecoratedName("ebResolutionCodeFormula")) ||
                    sourceID.Equals(this.GetDecoratedName("ebResolveFormula")))
				{
                    // The outer condition only decides that the source is one of the eight
                    // milestone formula boxes; this inner chain picks the mapping name. For
                    // example, ebCreditHistoryFormula maps to CreditRatingPointsFormula. All eight
                    // share the milestone moniker set below.
                    if (sourceID.Equals(this.GetDecoratedName("ebDurationFormula")))
						formulaMapping = "DurationFormula";
                    else if (sourceID.Equals(this.GetDecoratedName("ebCreditHistoryFormula")))
						formulaMapping = "CreditRatingPointsFormula";
                    else if (sourceID.Equals(this.GetDecoratedName("ebNextMilestoneFormula")))
						formulaMapping = "NextMilestoneFormula";
                    else if (sourceID.Equals(this.GetDecoratedName("ebPaymentReverseMilestoneFormula")))
						formulaMapping = "ReversePayMilestoneFormula";
                    else if (sourceID.Equals(this.GetDecoratedName("ebDecrementMilestoneFormula")))
						formulaMapping = "DecrementMilestoneFormula";
                    else if (sourceID.Equals(this.GetDecoratedName("ebAutoDecrementMilestoneFormula")))
						formulaMapping = "AutoDecrementMilestoneFormula";
                    else if (sourceID.Equals(this.GetDecoratedName("ebResolveFormula")))
                        formulaMapping = "ResolveFormula";
                    else if (sourceID.Equals(this.GetDecoratedName("ebResolutionCodeFormula")))
                        formulaMapping = "ResolutionCodeFormula";

					moniker = m_DELINQUENCYMILESTONEMoniker;
				}
			}

			// The chosen moniker and mapping name go to the formula editor, together with a title
			// and three zero arguments whose meaning is defined by the child applet.
			// OnFormulaPopupClosed receives the selection.
			result = result + this.CallChildApplet(m_FormulaEditorPopupMoniker,
				new EventDelegate(this.OnFormulaPopupClosed),
				moniker, formulaMapping, "Formula Popup", 0, 0, 0);

			return result;
		}

		//Returned from formula popup
		public Result OnFormulaPopupClosed(params object[] p_SelectedRecord)
		{
			// Reads back the source ID saved by OnFormulaPopup, stores the selected formula key
			// for it, and shows the formula's display name in that control.
			Result	result = Result.Success;
			string	sessionSourceID = NullDefault.StringDefault;

			//Restore the Session SourceID
			if (VContext.Session[this.SessionPopupSource] != null)
			{
				// The session entry is read and removed before the selection is examined, so it
				// does not stay behind even when the popup returns nothing or an error is
				// reported.
				sessionSourceID = (string)VContext.Session[this.SessionPopupSource];
				VContext.Session.Remove(this.SessionPopupSource);			
			}

			//Determine the record besed on the search result
			if (p_SelectedRecord != null)
			{
				// An empty argument array returns Success with nothing changed; only a null array
				// is reported as UNABLE_TO_GET_FORMULA_RECORDS.
				if (p_SelectedRecord.Length > 0)
				{
					GridState			    gridState = (GridState)p_SelectedRecord[0];
					if (gridState != null)
					{
						//Display selected formula into text box
						int				selectedKey = Converter.CastToInt(Converter.CastToString(gridState.SelectedKey));
						// The key is SelectedKey cast to string and then to int, and only values
						// greater than 1 are accepted. A key of 5 is stored and its name
						// displayed, while 0 or 1 (including a key that fails to convert) gives
						// UNABLE_TO_GET_FORMULA_KEY.
						if (selectedKey > 1)
						{
							// SetFormulaKey gets the stored session ID as is, and the text box is
							// updated only if storing the key succeeded, so the displayed name
							// never gets ahead of the stored key.
							result = result + this.SetFormulaKey(sessionSourceID, selectedKey);

							if (result.IsSuccess)
							{
								// The text shown is the dispName cell of the first selected row,
								// written to the control whose name is built by decorating the
								// session ID.
								result = result + this.SetControlValue(this.GetDecoratedName(sessionSourceID),
									Converter.CastToString(gridState.SelectedRows[0].Cells["dispName"].Value));
							}
						}
						else
						{
							result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_FORMULA_KEY, ResultSeverity.Error, 
								this.LoadLocalString("OnFormulaPopupClosedUnabletoGetFormulaKey"));
						}
					}
					else
					{
						result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_FORMULA_RECORDS, ResultSeverity.Error, 
							this.LoadLocalString("OnFormulaPopupClosedUnabletoGetRecords"));
					}
				}
			}
			else
			{
				result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_FORMULA_RECORDS, ResultSeverity.Error, 
					this.LoadLocalString("OnFormulaPopupClosedUnabletoGetRecords"));
			}			

			return result;
		}

        /// <summary>
        /// Launch the decrement milestone lookup
        /// </summary>
        public Result OnDecrementMilestonePopupClick()
        {
            // Opens the decrement milestone lookup for the current scheme and remembers which
            // milestone text box raised it.
            Result result = Result.Success;
            string schemekey = NullDefault.StringDefault;

            object parentid = GetStateValue("ParentId");	//Retrieve scheme key from the hashtable

            // When no ParentId is in the state store, no popup opens and Success is returned.
            if (parentid != null)
            {
                schemekey = Converter.CastToString(parentid);

                //Store GUI control's ID in the hashtable
                SaveStateValue("SourceId", VContext.SourceID);

                // The SourceId saved just above is what lets OnDecrementMilestonePopupClosed
                // choose among the four milestone references. The scheme key string is the only
                // argument passed to the child applet.
                result += CallChildApplet(m_DecrementMilestonePopupMoniker,
                    new EventDelegate(this.OnDecrementMilestonePopupClosed),
                    schemekey);
            }

            return result;
        }
		#endregion

		#region Display resolution code
		public Result OnResolutionCodeClick()
		{
			Result result = Result.Success;

			// The return value of OpenGenericSearchWindow is not captured, so this handler returns
			// Success whatever the window call does; the selection arrives in
			// OnResolutionCodePopupClose.
			this.OpenGenericSearchWindow(new EventDelegate(OnResolutionCodePopupClose), true, true);			
			
			return result;
		}
        
		public Result OnResolutionCodePopupClose(params object[] p_GridRow)
		{
			Result	result = Result.Success;
			// Input that is null, empty or not a GridState returns Success unchanged; only the
			// first selected row is used.
			if ((p_GridRow != null) && ((p_GridRow.Length > 0) && (p_GridRow[0] is GridState)))
			{
				GridState	gridState = (GridState)p_GridRow[0];
				if (gridState != null)
				{
					// The resolution code is written into the milestone component fetched from
					// CompList under m_DELINQUENCYMILESTONE, not into a form control.
					IDelinquencyMilestone	delinquencyMilestone = (IDelinquencyMilestone)CompList.GetByID(m_DELINQUENCYMILESTONE);
					if (delinquencyMilestone != null)
					{
						GridState.GridRow	selectedRow = gridState.SelectedRows[0];
						if (selectedRow != null)
						{
							//CR#465.181 START:
							delinquencyMilestone.ResolutionCode.Code = Converter.CastToString(selectedRow.Cells["DelinquencyResolution.Code"].Value);
							//CR#465.181 END
						}
					}
					else
						result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_OBJ, ResultSeverity.Error, this.LoadLocalString("OnResolutionCodePopupCloseUnabletoLoadObj"));
				}
				else
					result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_CTRL, ResultSeverity.Error, this.LoadLocalString("OnResolutionCodePopupCloseUnabletoGetGridState"));
			}
			
			return result;
		}
		#endregion

		//Returned from decrement milestone popup
		public Result OnDecrementMilestonePopupClosed(params object[] p_GridRow)
		{
			// Writes the chosen milestone's key into one of four milestone references on the
			// milestone component and shows its code in the control that opened the popup.
			Result	result = Result.Success;

			//Determine the record besed on the search result
			if ((p_GridRow != null) && ((p_GridRow.Length > 0) && (p_GridRow[0] is GridState)))
			{
				GridState			    gridState = (GridState)p_GridRow[0];
				if (gridState != null)
				{
					
					IDelinquencyMilestone	delinquencyMilestone = (IDelinquencyMilestone)CompList.GetByID(m_DELINQUENCYMILESTONE);
					if (delinquencyMilestone != null)
					{
						//Retrieve SourceID from local hashtable
						object	objSourceID = GetStateValue("SourceId");
						// SourceId comes from the state store filled by
						// OnDecrementMilestonePopupClick; without it the handler reports
						// UNABLE_TO_GET_SOURCE and sets nothing.
						if (objSourceID != null)
						{
							string	sourceID = Converter.CastToString(objSourceID);

							GridState.GridRow	selectedRow = gridState.SelectedRows[0];
							if (selectedRow != null)
							{
								//CR#465.181 START:
								object key = selectedRow.Cells["DelinquencyMilestone.MilestoneKey"].Value;
								
								// The same MilestoneKey cell feeds whichever reference matches the
								// decorated source. For example, a source equal to the decorated
								// ebNextMilestone sets NextMilestone.MilestoneKey. A source that
								// matches none of the four sets no key, but its control still
								// receives the Code cell below.
								if (sourceID.Equals(this.GetDecoratedName("ebDecrementMilestone")))
                                    delinquencyMilestone.DecrementMilestone.MilestoneKey = Converter.CastToInt(key);
								else if (sourceID.Equals(this.GetDecoratedName("ebNextMilestone")))
                                    delinquencyMilestone.NextMilestone.MilestoneKey = Converter.CastToInt(key);
								else if (sourceID.Equals(this.GetDecoratedName("ebReversePaymentMilestone")))
                                    delinquencyMilestone.ReversePayMilestone.MilestoneKey = Converter.CastToInt(key);
								else if (sourceID.Equals(this.GetDecoratedName("ebAutoDecrementMilestone")))
                                    delinquencyMilestone.AutoDecrementMilestone.MilestoneKey = Converter.CastToInt(key);
								//CR#465.181 END
							}

							//Set source ID to UI: Code
                            result = result + this.SetControlValue(this.GetDecoratedName(sourceID),
                                Converter.CastToString(selectedRow.Cells["DelinquencyMilestone.Code"].Value));
						}
						else
							result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_SOURCE, ResultSeverity.Error, this.LoadLocalString("OnDecrementMilestonePopupClosedUnabletoFindSourceID"));
					}
					else
						result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_OBJ, ResultSeverity.Error, this.LoadLocalString("OnDecrementMilestonePopupClosedUnabletoLoadObj"));
				}
				else
					result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_CTRL, ResultSeverity.Error, this.LoadLocalString("OnDecrementMilestonePopupClosedUnabletoGetGridState"));
			}
			
			return result;
		}
		#endregion

		#region Milestone Log

		#region Create Delinquency MS Log
		public Result OnCreateDelinquencyMsLog()
		{
			Result	result = Result.Success;

			// The Create, Edit and Delete handlers for the milestone log differ only in the page
			// mode they pass to LoadMSLogByGridRow.
			result = result + LoadMSLogByGridRow(DELINQUENCY_PAGE_MODE.Create);

			return result;
		}
		#endregion

		#region Edit Delinquency MS Log
		public Result OnEditDelinquencyMsLog()
		{
			Result	result = Result.Success;

			result = result + LoadMSLogByGridRow(DELINQUENCY_PAGE_MODE.Edit);

			return result;
		}
		#endregion

		#region Delete Delinquency MS Log
		public Result OnDeleteDelinquencyMSLog()
		{
			Result	result = Result.Success;

			result = result + LoadMSLogByGridRow(DELINQUENCY_PAGE_MODE.Delete);

			return result;
		}
		#endregion

		#endregion

		#region Milestone Notice

		#region Create Delinquency MS Notice
		public Result OnCreateDelinquencyMsNotice()
		{
			Result	result = Result.Success;

			// The milestone notice commands forward their page mode to LoadMSNoticeByGridRow in
			// the same way as the log commands.
			result = result + LoadMSNoticeByGridRow(DELINQUENCY_PAGE_MODE.Create);

			return result;
		}
		#endregion

		#region Edit Delinquency MS Notice
		public Result OnEditDelinquencyMsNotice()
		{
			Result	result = Result.Success;

			result = result + LoadMSNoticeByGridRow(DELINQUENCY_PAGE_MODE.Edit);

			return result;
		}
		#endregion

		#region Delete Delinquency MS Notice
		public Result OnDeleteDelinquencyMSNotice()
		{
			Result	result = Result.Success;

			result = result + LoadMSNoticeByGridRow(DELINQUENCY_PAGE_MODE.Delete);

			return result;
		}
		#endregion

		#endregion

		#region Milestone Oneoff Charge

		#region Create Delinquency MS Oneoff Charge
		public Result OnCreateDelinquencyMsOneoffCharge()
		{
			Result	result = Result.Success;

			// The one-off charge commands forward their page mode to LoadOneoffChargeByGridRow.
			result = result + LoadOneoffChargeByGridRow(DELINQUENCY_PAGE_MODE.Create);

			return result;
		}
		#endregion

		#region Edit Delinquency MS Oneoff Charge
		public Result OnEditDelinquencyMSOneoffCharge()
		{
			Result	result = Result.Success;

			result = result + LoadOneoffChargeByGridRow(DELINQUENCY_PAGE_MODE.Edit);

			return result;
		}
		#endregion

		#region Delete Delinquency MS Oneoff Charge
		public Result OnDeleteDelinquencyMSOneoffCharge()
		{
			Result	result = Result.Success;

			result = result + LoadOneoffChargeByGridRow(DELINQUENCY_PAGE_MODE.Delete);

			return result;
		}
		#endregion

		public Result OnSelectOneoffCharge()
		{
			Result result = Result.Success;

			// Opens the line item search limited to one-off items, passing the clicked control's
			// current value and the remaining flags and null enums. OnOneoffChargePopupClosed
			// receives the selection.
			result = result + this.CallChildApplet(m_LINEITEMSearchAppletMoniker,
				new EventDelegate(this.OnOneoffChargePopupClosed),
				LineItemSetupTypeIndicator.OneOff, this.GetControlValue(this.VContext.SourceID), 
				true, BillingFamily.Null, LineItemSetupOneOffOption.Null); //GEN - CR#256

			return result;

		}

		public Result OnOneoffChargePopupClosed(params object[] p_Return)
		{
			Result	result = Result.Success;

			// A null or empty return, or a grid with no selected rows, leaves everything unchanged
			// and returns Success.
			if (p_Return != null && p_Return.Length>0)
			{
				GridState gridState = p_Return[0] as GridState;
				if(gridState != null && gridState.SelectedRows.Count > 0)
				{
					GridState.GridRow	selectedRow = gridState.SelectedRows[0];

					object key = selectedRow.Cells["LineItemSetup.LineItemSetupKey"].Value;

					// The code is written to the control before the line item is loaded, so it is
					// shown even if the load below fails. VContext.SourceID is read here in the
					// closing request.
					result = result + this.SetControlValue(this.VContext.SourceID, 
						selectedRow.Cells["LineItemSetup.Code"].Value);

					// A new component is loaded by the selected key. Only if that load succeeds is
					// the key copied into the grid editor row.
					ILineItemSetup lineItemSetup = ServerApplication.NewComponent(m_LINEITEMSETUPMoniker,
						base.CurrentUser) as ILineItemSetup;
					if (lineItemSetup != null)
					{
						lineItemSetup.LineItemSetupKey = Converter.CastToInt(key);

						result = result + lineItemSetup.LoadByKey();

						if (result.IsSuccess)
						{
							try
							{
								// Scans ControlValues for the first entry whose key contains
								// grdOneoffCharge and whose value is a GridState, then sets its
								// gcLineItemSetupKey cell on the _EDITOR_RECORD_ row. The break
								// stops after that first match. If no entry matches, nothing is
								// set and no error is added.
								IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
								while (enumerator.MoveNext())
								{
									if (Converter.CastToString(enumerator.Key).Contains("grdOneoffCharge") &&
										enumerator.Value is GridState)
									{
										GridState gridState1 = enumerator.Value as GridState;
										result = result + gridState1.SetCellValue("_EDITOR_RECORD_",
											gridState1.Columns["gcLineItemSetupKey"], lineItemSetup.LineItemSetupKey);
										break;
									}
								}
							}
							catch (Exception exc)
							{
								// Any exception thrown while scanning or setting the cell becomes
								// an error Result carrying the exception message, so the handler
								// still returns normally.
								result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE,
									ResultSeverity.Error, " in OnOneoffChargePopupClosed()." + exc.Message);								
							}							
						}
						else
							result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE, ResultSeverity.Error, 
								ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_OnOneoffChargePopupClosedUnabletoLoadObj"));
					}
					else
						result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE, ResultSeverity.Error, 
							ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_OnOneoffChargePopupClosedUnabletoCreateObj"));
				}
			}

			return result;
		}

		/// <summary>
		/// Looks up line item setups by the one-off charge's code. When at least one is found, it
		/// copies the first into OneoffCharge and sets the flag true once the copy succeeds. The
		/// flag is only ever set to true here, so it keeps the caller's value when nothing matches
		/// or the copy fails.
		/// </summary>
		public Result ValidateOneoffCharge(IDelinquencyMSOneoffCharge p_objMSOneoffCharge, ref bool p_bValidOneoffCharge)
		{
			Result result = Result.Success;

			ILineItemSetupCollection	lineItemSetups = base.NewComponent(m_LINEITEMSETUPSMoniker,
				base.CurrentUser) as ILineItemSetupCollection;
			if (lineItemSetups != null)
			{
				result = result + lineItemSetups.LoadLineItemSetupCodeForOneoffCharge(p_objMSOneoffCharge.OneoffCharge.Code);

				if (result.IsSuccess)
				{
					// The load can succeed while finding no rows, so IsNoDataFound is checked as
					// well as Count. A code matching two setups copies index 0, and a code
					// matching none returns Success with the flag untouched.
					if (!result.IsNoDataFound && lineItemSetups.Count >= 1)
					{
						result = result + p_objMSOneoffCharge.OneoffCharge.CopyFrom(lineItemSetups[0]);

						if (result.IsSuccess)
							p_bValidOneoffCharge = true;
					}
				}
				else
					result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE, ResultSeverity.Error, 
						ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_OnOneoffChargeTextChangeFailedtoLoadCollection"));
			}
			else
				result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_OBJ, ResultSeverity.Error, 
					ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_ValidateOneoffChargeNullComponent"));

			return result;
		}

		#endregion

		#region Milestone Oneoff Penalty

		#region Create Delinquency MS Oneoff Penalty
		public Result OnCreateDelinquencyMsOneoffPenalty()
		{
			Result	result = Result.Success;

			// The one-off penalty commands forward their page mode to LoadOneoffPenaltyByGridRow.
			result = result + LoadOneoffPenaltyByGridRow(DELINQUENCY_PAGE_MODE.Create);

			return result;
		}
		#endregion

		#region Edit Delinquency MS Oneoff Penalty
		public Result OnEditDelinquencyMSOneoffPenalty()
		{
			Result	result = Result.Success;

			result = result + LoadOneoffPenaltyByGridRow(DELINQUENCY_PAGE_MODE.Edit);

			return result;
		}
		#endregion

		#region Delete Delinquency MS Oneoff Penalty
		public Result OnDeleteDelinquencyMSOneoffPenalty()
		{
			Result	result = Result.Success;

			result = result + LoadOneoffPenaltyByGridRow(DELINQUENCY_PAGE_MODE.Delete);

			return result;
		}
		#endregion

		#endregion

		#region Milestone Deposit

		#region Create Delinquency MS Deposit
		public Result OnCreateDelinquencyMSDepositCharge()
		{
			Result	result = Result.Success;

			// The deposit commands forward their page mode to LoadDepositChargeByGridRow.
			result = result + LoadDepositChargeByGridRow(DELINQUENCY_PAGE_MODE.Create);

			return result;
		}
		#endregion

		#region Edit Delinquency MS Deposit
		public Result OnEditDelinquencyMSDepositCharge()
		{
			Result	result = Result.Success;

			result = result + LoadDepositChargeByGridRow(DELINQUENCY_PAGE_MODE.Edit);

			return result;
		}
		#endregion

		#region Delete Delinquency MS Deposit
		public Result OnDeleteDelinquencyMSDepositCharge()
		{
			Result	result = Result.Success;

			result = result + LoadDepositChargeByGridRow(DELINQUENCY_PAGE_MODE.Delete);

			return result;
		}
		#endregion

		public Result OnSelectDepositCharge()
		{
			Result result = Result.Success;

			// Opens the same line item search as OnSelectOneoffCharge but limited to deposit
			// items, without the one-off option argument.
			result = result + this.CallChildApplet(m_LINEITEMSearchAppletMoniker,
				new EventDelegate(this.OnDepositChargePopupClosed),
				LineItemSetupTypeIndicator.Deposit, this.GetControlValue(this.VContext.SourceID), 
				true, BillingFamily.Null);

			return result;

		}

		/// <summary>
		/// Mirrors OnOneoffChargePopupClosed step for step, except that the key goes into the first
		/// control whose name contains grdDepositCharge.
		/// </summary>
		public Result OnDepositChargePopupClosed(params object[] p_Return)
		{
			Result	result = Result.Success;

			if (p_Return != null && p_Return.Length>0)
			{
				GridState gridState = p_Return[0] as GridState;
				if(gridState != null && gridState.SelectedRows.Count > 0)
				{
					GridState.GridRow	selectedRow = gridState.SelectedRows[0];

					object key = selectedRow.Cells["LineItemSetup.LineItemSetupKey"].Value;

					result = result + this.SetControlValue(this.VContext.SourceID, 
						selectedRow.Cells["LineItemSetup.Code"].Value);

					ILineItemSetup lineItemSetup = ServerApplication.NewComponent(m_LINEITEMSETUPMoniker,
						base.CurrentUser) as ILineItemSetup;
					if (lineItemSetup != null)
					{
						lineItemSetup.LineItemSetupKey = Converter.CastToInt(key);

						result = result + lineItemSetup.LoadByKey();

						if (result.IsSuccess)
						{
							try
							{
								// As in the one-off handler, only the first matching grid is
								// updated, and a missing grid leaves the key unset without an
								// error.
								IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
								while (enumerator.MoveNext())
								{
									if (Converter.CastToString(enumerator.Key).Contains("grdDepositCharge") &&
										enumerator.Value is GridState)
									{
										GridState gridState1 = enumerator.Value as GridState;
										result = result + gridState1.SetCellValue("_EDITOR_RECORD_",
											gridState1.Columns["gcLineItemSetupKey"], lineItemSetup.LineItemSetupKey);
										break;
									}
								}
							}
							catch (Exception exc)
							{
								result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE,
									ResultSeverity.Error, " in OnDepositChargePopupClosed()." + exc.Message);								
							}							
						}
						else
							result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE, ResultSeverity.Error, 
								ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_OnDepositChargePopupClosedUnabletoLoadObj"));
					}
					else
						result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE, ResultSeverity.Error, 
							ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_OnDepositChargePopupClosedUnabletoCreateObj"));
				}
			}

			return result;
		}

		/// <summary>
		/// Mirrors ValidateOneoffCharge for deposits: a successful lookup by code with at least one
		/// row copies the first setup into DepositCharge and sets the flag. Otherwise the flag
		/// keeps its incoming value.
		/// </summary>
		public Result ValidateDepositCharge(IDelinquencyMSDeposit p_objMSDepositCharge, ref bool p_bValidDepositCharge)
		{
			Result result = Result.Success;

			ILineItemSetupCollection lineItemSetups = base.NewComponent(m_LINEITEMSETUPSMoniker,
				base.CurrentUser) as ILineItemSetupCollection;
			if (lineItemSetups != null)
			{
				result = result + lineItemSetups.LoadLineItemSetupCodeForDepositCharge(p_objMSDepositCharge.DepositCharge.Code);

				if (result.IsSuccess)
				{
					// A successful load with no data found skips the copy and returns Success, so
					// callers must read the flag, not the Result, to learn whether the code was
					// valid.
					if (!result.IsNoDataFound && lineItemSetups.Count >= 1)
					{
						result = result + p_objMSDepositCharge.DepositCharge.CopyFrom(lineItemSetups[0]);

						if (result.IsSuccess)
							p_bValidDepositCharge = true;
					}
				}
				else
					result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE, ResultSeverity.Error, 
						ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_OnDepositChargeTextChangeFailedtoLoadCollection"));
			}
			else
				result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_OBJ, ResultSeverity.Error, 
					ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_ValidateDepositChargeNullComponent"));

			return result;
		}

		#endregion
		
		#region Milestone ServiceRequest

		#region Create Delinquency MS ServiceRequest
		public Result OnCreateDelinquencyMsServiceRequest()
		{
			Result	result = Result.Success;

			// The service request commands forward their page mode to LoadServiceRequestByGridRow.
			result = result + LoadServiceRequestByGridRow(DELINQUENCY_PAGE_MODE.Create);

			return result;
		}
		#endregion

		#region Edit Delinquency MS ServiceRequest
		public Result OnEditDelinquencyMSServiceRequest()
		{
			Result	result = Result.Success;

			result = result + LoadServiceRequestByGridRow(DELINQUENCY_PAGE_MODE.Edit);

			return result;
		}
		#endregion

		#region Delete Delinquency MS ServiceRequest
		public Result OnDeleteDelinquencyMSServiceRequest()
		{
			Result	result = Result.Success;

			result = result + LoadServiceRequestByGridRow(DELINQUENCY_PAGE_MODE.Delete);

			return result;
		}
		#endregion

		//CR#284 Modified
		public Result OnRequestTypePopup()
		{
			Result result = Result.Success;
			string strRequestType = NullDefault.StringDefault;

			// A null control value leaves the default string, which is then passed to the lookup.
			object objRequestType = this.GetControlValue(this.VContext.SourceID);
			if (objRequestType != null) {
				strRequestType = Converter.CastToString(objRequestType);
			}

			// The result is assigned directly rather than added, so this handler returns exactly
			// what CallChildApplet returns.
			result = this.CallChildApplet(m_REQUESTTYPELookApplet,
				new EventDelegate(this.OnSelectRequestType), strRequestType);

		

			return result;
		}

		/// <summary>
		/// Takes the request type as the first returned element, shows it in the source control,
		/// loads the matching service request type by ID, and puts its RequestTypeKey into the
		/// service request grid's editor row.
		/// </summary>
		public Result OnSelectRequestType(params object[] p_objRequestType)
		{
			Result		result = Result.Success;

			// A null or empty return leaves everything unchanged and returns Success.
			if (p_objRequestType != null && p_objRequestType.Length > 0) {
				string strRequestType = Converter.CastToString(p_objRequestType[0]);
				result = result + this.SetControlValue(this.VContext.SourceID, strRequestType);

				IServiceRequestType objServiceRequestType = 
						ServerApplication.NewComponent(m_SERVICEREQUESTTYPEMoniker,
						base.CurrentUser) as IServiceRequestType;

				if(objServiceRequestType != null)
				{
					objServiceRequestType.RequestType = strRequestType;

					result = result + objServiceRequestType.LoadByID();

					if (result.IsSuccess)
					{
						try
						{
							// Only the first ControlValues entry whose key contains
							// grdServiceRequest and holds a GridState is updated, in its
							// gcServiceRequestKey column. Exceptions become an error Result
							// instead of propagating.
							IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
							while (enumerator.MoveNext())
							{
                                if (Converter.CastToString(enumerator.Key).Contains("grdServiceRequest") &&
									enumerator.Value is GridState)
								{
									GridState gridState = enumerator.Value as GridState;
									result = result + gridState.SetCellValue("_EDITOR_RECORD_",
										gridState.Columns["gcServiceRequestKey"], objServiceRequestType.RequestTypeKey);
									break;
								}
							}
						}
						catch (Exception exc)
						{
							result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE,
								ResultSeverity.Error, " OnSelectRequestType(): " + exc.Message);								
						}							
					}
					else
						result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE, ResultSeverity.Error, 
							ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_OnSelectRequestTypeUnabletoLoadObj"));
				}
				else
					result = result + new Result(this, (int)DelinquencyError.EXCEPTION_OCCURE, ResultSeverity.Error, 
						ServerApplication.Strings.LoadLocalString("SetupDelinquencyApplet_OnSelectRequestTypeUnabletoCreateObj"));
			}

			return result;
		}
		#endregion

		#region Milestone CreditRating
		#region Create Delinquency MS CreditRating
		public Result OnCreateDelinquencyMsCreditRating()
		{
			Result	result = Result.Success;

			// The credit rating commands forward their page mode to LoadCreditRatingByGridRow.
			result = result + LoadCreditRatingByGridRow(DELINQUENCY_PAGE_MODE.Create);

			return result;
		}
		#endregion

		#region Edit Delinquency MS CreditRating
		public Result OnEditDelinquencyMSCreditRating()
		{
			Result	result = Result.Success;

			result = result + LoadCreditRatingByGridRow(DELINQUENCY_PAGE_MODE.Edit);

			return result;
		}
		#endregion

		#region Delete Delinquency MS Credit Rating
		public Result OnDeleteDelinquencyMSCreditRating()
		{
			Result	result = Result.Success;

			result = result + LoadCreditRatingByGridRow(DELINQUENCY_PAGE_MODE.Delete);

			return result;
		}
		#endregion
		#region Display Delinquency Resolution code
		//CR#465.181 START:
		public Result OnCreditRatingCodePopupClick()
		{
			// Opens the same generic search window as OnResolutionCodeClick and ignores its return
			// value, so Success is returned.
			Result result = Result.Success;

			this.OpenGenericSearchWindow(new EventDelegate(OnCreditRatingCodePopupClose), true, true);			
			
			return result;
		}
        
		/// <summary>
		/// The body matches OnResolutionCodePopupClose: the selected DelinquencyResolution.Code
		/// goes into the milestone component's ResolutionCode, and its error messages use the same
		/// localized string keys.
		/// </summary>
		public Result OnCreditRatingCodePopupClose(params object[] p_GridRow)
		{
			Result	result = Result.Success;
			if ((p_GridRow != null) && ((p_GridRow.Length > 0) && (p_GridRow[0] is GridState)))
			{
				GridState	gridState = (GridState)p_GridRow[0];
				if (gridState != null)
				{
					IDelinquencyMilestone	delinquencyMilestone = (IDelinquencyMilestone)CompList.GetByID(m_DELINQUENCYMILESTONE);
					if (delinquencyMilestone != null)
					{
						GridState.GridRow selectedRow = gridState.SelectedRows[0];
						if (selectedRow != null)
						{
							//CR#465.181 START:
							delinquencyMilestone.ResolutionCode.Code = Converter.CastToString(selectedRow.Cells["DelinquencyResolution.Code"].Value);
							//CR#465.181 END
						}
					}
					else
						result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_OBJ, ResultSeverity.Error, this.LoadLocalString("OnResolutionCodePopupCloseUnabletoLoadObj"));
				}
				else
					result = result + new Result(this, (int)DelinquencyError.UNABLE_TO_GET_CTRL, ResultSeverity.Error, this.LoadLocalString("OnResolutionCodePopupCloseUnabletoGetGridState"));
			}
			
			return result;
		}
		#endregion

		#endregion


		#region Milestone Alert
		#region Create Delinquency MS Alert
		public Result OnCreateDelinquencyMSAlert()
		{
			Result	result = Result.Success;

			// The alert commands forward their page mode to LoadMSAlertByGridRow, the same way as
			// the other milestone child groups.
			result = result + LoadMSAlertByGridRow(DELINQUENCY_PAGE_MODE.Create);

			return result;
		}
		#endregion

		#region Edit Delinquency MS Alert
		public Result OnEditDelinquencyMSAlert()
		{
			Result	result = Result.Success;

			result = result + LoadMSAlertByGridRow(DELINQUENCY_PAGE_MODE.Edit);

			return result;
		}
		#endregion

		#region Delete Delinquency MS Alert
		public Result OnDeleteDelinquencyMSAlert()
		{
			Result	result = Result.Success;

			result = result + LoadMSAlertByGridRow(DELINQUENCY_PAGE_MODE.Delete);

			return result;
		}
		#endregion

		#endregion
		#endregion
	}
}
