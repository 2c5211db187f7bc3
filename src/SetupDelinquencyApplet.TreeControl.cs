/*
 * Builds and edits a tree of delinquency setups, groups, schemes and milestones. It fills child
 * nodes from business collections, opens add or update popups for the selected node, and saves
 * what those popups edited back through the business components. Most methods read the shared
 * m_SelectedNode and take their working component from CompList by a member ID, so the instance a
 * popup method clears or loads is the same one the matching save method adds or updates. Each step
 * folds its Result into a running l_Result with +=, and later steps go on only while IsSuccess
 * holds. Convert here is an alias for Welririx.Core.Converter, not System.Convert.
 */
using System;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Convert = Welririx.Core.Converter;

namespace Welririx.Billing
{
    public partial class SetupDelinquencyApplet : VisualApplet
    {
        #region Tree Control Methods
        /// <summary>
        /// Opens the group popup in add or update mode, depending on the selected node. A selected
        /// setup (Delinquency) node opens the popup in add mode and passes that node's NodeKey. Any
        /// other node is treated as a group: it is loaded by its key and opened for update, passing
        /// the node's ParentKey. The shared group component is cleared first, so values from an
        /// earlier popup do not carry into this one.
        /// </summary>
        private Result OnLoadDelinquencyGroupPopup()
        {
            Result l_Result = Result.Success;

            // The cast throws if CompList holds an object of another type under this ID, so the
            // null branch below is reached only when GetByID returns null.
            IDelinquencyGroup l_objDelinquencyGroup = (IDelinquencyGroup)CompList.GetByID(m_DELINQUENCYGROUP);

            if (l_objDelinquencyGroup != null)
            {
                l_Result += l_objDelinquencyGroup.Clear();

                // The popup is opened only when Clear succeeded; otherwise the Result from Clear
                // is returned unchanged.
                if (l_Result.IsSuccess)
                {
                    if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.Delinquency)
                    {
                        // CurrentPage is written to state before the popup opens and records which
                        // kind of record is being edited.
                        SaveStateValue("CurrentPage", CURRENT_PAGE.DelinquencyGroup);
                                                l_Result += OpenDelinquencyPopup("/ManageDelinquencyGroup.aspx", 650, 415, LoadLocalString(m_DELINQUENCYGROUP), "AddDelinquencyGroup", m_SelectedNode.NodeKey);
                    }
                    else
                    {
                        // The node key is held as a string; CastToInt turns it into the integer
                        // GroupKey that Load reads.
                        l_objDelinquencyGroup.GroupKey = Convert.CastToInt(m_SelectedNode.NodeKey);//NO REFERENCE KEYS TO AUTOLOAD
                        // Plain assignment replaces the Result built so far, so from here on
                        // l_Result reflects only Load and the steps after it.
                        l_Result = l_objDelinquencyGroup.Load();

                        if (l_Result.IsSuccess)
                        {
                            // Load can succeed yet find no matching row. In that case the user
                            // gets the localized NoDataFound message and no popup opens.
                            if (l_Result.IsNoDataFound)
                            {
                                string l_strMessage = NullDefault.StringDefault;
                                l_Result += LoadLocalString(ref l_strMessage, "NoDataFound");
                                l_Result += OpenMessageBox(l_strMessage);
                            }
                            else
                            {
                                SaveStateValue("CurrentPage", CURRENT_PAGE.DelinquencyGroup);
                                l_Result += OpenDelinquencyPopup("/ManageDelinquencyGroup.aspx", 650, 415, LoadLocalString(m_DELINQUENCYGROUP), "UpdateDelinquencyGroup", m_SelectedNode.ParentKey);
                            }
                        }
                        else
                        {
                            // This branch covers a failed Load, as opposed to an empty one; the
                            // localized error is added on top of the Load failure.
                            l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("OnLoadDelinquencyGroupPopupUnabletoLoadObj"));
                        }
                    }
                }
            }
            else
            {
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("OnLoadDelinquencyGroupPopupUnabletoLoadObj"));
            }

            return l_Result;
        }

        /// <summary>
        /// Does for schemes what the group popup does for groups, one level down. A selected Group
        /// node opens the scheme popup in add mode with the group's NodeKey. Any other node is
        /// treated as a scheme: it is loaded by SchemeKey and opened for update with its ParentKey.
        /// </summary>
        private Result OnLoadDelinquencySchemePopup()
        {
            Result l_Result = Result.Success;

            IDelinquencyScheme l_objDelinquencyScheme = (IDelinquencyScheme)CompList.GetByID(m_DELINQUENCYSCHEME);

            if (l_objDelinquencyScheme != null)
            {
                l_Result += l_objDelinquencyScheme.Clear();

                if (l_Result.IsSuccess)
                {
                    if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.Group)
                    {
                        SaveStateValue("CurrentPage", CURRENT_PAGE.DelinquencyScheme);
                        l_Result += OpenDelinquencyPopup("/ManageDelinquencyScheme.aspx", 650, 385, LoadLocalString(m_DELINQUENCYSCHEME), "AddDelinquencyScheme", m_SelectedNode.NodeKey);
                    }
                    else
                    {
                        // The string node key is converted to the integer SchemeKey before Load.
                        l_objDelinquencyScheme.SchemeKey = Convert.CastToInt(m_SelectedNode.NodeKey);//NO REFERENCE KEYS TO AUTOLOAD
                        // Assignment discards the Clear result, as in the group popup, so only the
                        // Load outcome is carried forward.
                        l_Result = l_objDelinquencyScheme.Load();

                        if (l_Result.IsSuccess)
                        {
                            if (l_Result.IsNoDataFound)
                            {
                                string l_strMessage = NullDefault.StringDefault;
                                l_Result += LoadLocalString(ref l_strMessage, "NoDataFound");
                                l_Result += OpenMessageBox(l_strMessage);
                            }
                            else
                            {
                                SaveStateValue("CurrentPage", CURRENT_PAGE.DelinquencyScheme);
                                l_Result += OpenDelinquencyPopup("/ManageDelinquencyScheme.aspx", 650, 385, LoadLocalString(m_DELINQUENCYSCHEME), "UpdateDelinquencyScheme", m_SelectedNode.ParentKey);
                            }
                        }
                        else
                        {
                            l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("OnLoadDelinquencySchemePopupUnabletoLoadObj"));
                        }
                    }
                }
            }
            else
            {
                // This missing-component branch uses ResultSeverity.Failure, while the failed-load
                // branch above uses Error.
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Failure, LoadLocalString("OnLoadDelinquencySchemePopupUnabletoLoadObj"));
            }

            return l_Result;
        }

        /// <summary>
        /// Acts on only two node types. A SchemeMilestone node opens the milestone popup in add
        /// mode. A Milestone node loads the milestone and opens it for update. For any other node
        /// type nothing runs after Clear, and the Clear result is returned. Both popup branches
        /// pass m_SelectedNode.ParentKey rather than NodeKey.
        /// </summary>
        private Result OnLoadDelinquencyMilestonePopup()
        {
            Result l_Result = Result.Success;

            IDelinquencyMilestone l_objDelinquencyMilestone = (IDelinquencyMilestone)CompList.GetByID(m_DELINQUENCYMILESTONE);

            if (l_objDelinquencyMilestone != null)
            {
                l_Result += l_objDelinquencyMilestone.Clear();

                if (l_Result.IsSuccess)
                {
                    // The add branch takes no key from the milestone component; the popup gets
                    // only the parent key.
                    if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.SchemeMilestone)
                    {
                        SaveStateValue("CurrentPage", CURRENT_PAGE.DelinquencyMilestone);
                        l_Result += OpenDelinquencyPopup("/ManageDelinquencyMilestone.aspx", 850, 550, LoadLocalString(m_DELINQUENCYMILESTONE), "AddDelinquencyMilestone", m_SelectedNode.ParentKey);

                    }
                    else if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.Milestone)
                    {
                        // The string node key is converted to the integer MilestoneKey that Load
                        // reads.
                        l_objDelinquencyMilestone.MilestoneKey = Convert.CastToInt(m_SelectedNode.NodeKey);//NO REFERENCE KEYS TO AUTOLOAD
                        l_Result = l_objDelinquencyMilestone.Load();

                        if (l_Result.IsSuccess)
                        {
                            if (l_Result.IsNoDataFound)
                            {
                                string l_strMessage = NullDefault.StringDefault;
                                l_Result += LoadLocalString(ref l_strMessage, "NoDataFound");
                                l_Result += OpenMessageBox(l_strMessage);
                            }
                            else
                            {
                                //We need this object because delinquencymilestonekey, even thou it is the same, updating it 
                                IDelinquencyMilestone l_objBusMilestone = (IDelinquencyMilestone)ServerApplication.NewComponent(m_DELINQUENCYMILESTONEMoniker, null, CurrentUser);

                                // ServerApplication.NewComponent can hand back null; that case
                                // gets its own localized message, separate from the load failures.
                                if (l_objBusMilestone != null)
                                {
                                    // The second milestone is loaded by the key of the edited
                                    // milestone's DecrementMilestone. Its Code becomes the extra
                                    // last argument of the update popup. This Load goes into
                                    // l_objBusMilestone, not l_objDelinquencyMilestone.
                                    l_objBusMilestone.MilestoneKey = l_objDelinquencyMilestone.DecrementMilestone.MilestoneKey;
                                    l_Result += l_objBusMilestone.Load();
                                    if (l_Result.IsSuccess)
                                    {
                                        SaveStateValue("CurrentPage", CURRENT_PAGE.DelinquencyGroup);
                                        l_Result += OpenDelinquencyPopup("/ManageDelinquencyMilestone.aspx", 850, 550, LoadLocalString(m_DELINQUENCYMILESTONE), "UpdateDelinquencyMilestone", m_SelectedNode.ParentKey, l_objBusMilestone.Code);
                                    }
                                    else
                                    {
                                        l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("OnLoadDelinquencyMilestonePopupUnabletoLoadObjFromDB"));
                                    }
                                }
                                else
                                {
                                    l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("OnLoadDelinquencyMilestonePopupUnabletoCreatedObj"));
                                }
                            }
                        }
                        else
                        {
                            // Each failure point in this method uses a different localized message
                            // key, so the message shows which step failed: loading the edited
                            // milestone, creating the second component, or loading it.
                            l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("OnLoadDelinquencyMilestonePopupUnabletoLoadObj"));
                        }
                    }
                }
            }
            else
            {
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Failure, LoadLocalString("OnLoadDelinquencyMilestonePopupUnabletoLoadBusObj"));
            }

            return l_Result;
        }

        /// <summary>
        /// Saves the setup component edited in the popup, together with bill type links read from
        /// the DelinquencySetupBillTypes DataTable kept in state. Only the exact, case-sensitive
        /// string ADDDELINQUENCYSETUP in p_CurrentAction means add; any other value updates. The
        /// setup name is checked first through CheckSetupName. A name that fails the check gives a
        /// DuplicateSetupName error and nothing is saved.
        /// </summary>
        private Result OnSaveDelinquencySetupRecord(string p_CurrentAction)
        {
            Result l_Result = Result.Success;

            IDelinquencySetup l_objDelinquencySetup = CompList.GetByID(m_DELINQUENCYSETUP) as IDelinquencySetup;

            if (l_objDelinquencySetup != null)
            {
                // CheckControlValue returns false both for a missing control and for one whose
                // trimmed text equals NullDefault.StringDefault; either case clears
                // EntryGroupFormula.
                if (!CheckControlValue("ebEntryGroupFormula"))
                {
                    //Clear the invalid reference on the component to avoid a failed Load later
                    l_Result += l_objDelinquencySetup.EntryGroupFormula.Clear();
                }

                // Starts at the bool default and only CheckSetupName changes it. If the name check
                // is skipped because l_Result already failed, the block below is skipped as well,
                // since it tests IsSuccess too.
                bool l_blnValidSetupName = NullDefault.BoolDefault;

                if (l_Result.IsSuccess)
                {
                    l_Result += CheckSetupName(l_objDelinquencySetup, ref l_blnValidSetupName, p_CurrentAction);
                }

                if (l_Result.IsSuccess)
                {
                    if (l_blnValidSetupName)
                    {
                        // The as-cast yields null both when nothing is stored under this key and
                        // when the stored value is not a DataTable. Either case ends in the
                        // FAILOperation error below. The table must have gcStatus and
                        // gcBillTypeKey columns.
                        DataTable dtBillTypes = GetStateValue("DelinquencySetupBillTypes") as DataTable;
                        if (dtBillTypes != null)
                        {
                            // The collection is emptied first, so only the rows picked below go to
                            // Add or Update.
                            l_Result += l_objDelinquencySetup.DelinquencySetupBillTypes.Clear();
                            if (l_Result.IsSuccess)
                            {
                                //When default delinquency is Other, there is no need to fill the delinquency setup bill types
                                if (l_objDelinquencySetup.DelinquencySetupName != LoadLocalString("OtherNodeText"))
                                {
                                    // The name is compared with the localized OtherNodeText. A
                                    // setup whose name matches it in the current language skips
                                    // every row and is saved with an empty bill type collection.
                                    foreach (DataRow dRow in dtBillTypes.Rows)
                                    {
                                        IDelinquencySetupBillType l_objDelinquencySetupBillType = NewComponent("Welririx.Billing.DelinquencySetupBillType") as IDelinquencySetupBillType;

                                        if (l_objDelinquencySetupBillType != null)
                                        {
                                            // Add mode takes rows whose status is ADD or NONE.
                                            // Update mode takes only ADD rows and also stamps each
                                            // one with the existing setup key. gcStatus goes
                                            // through object.Equals against the converted enum
                                            // string, so a cell must hold a string with the same
                                            // text to match. Example: a NONE row is linked when
                                            // adding a new setup but skipped when updating one.
                                            if (p_CurrentAction.Equals("ADDDELINQUENCYSETUP"))
                                            {
                                                //ADD MODE
                                                if (dRow["gcStatus"].Equals(Convert.CastToString(DelinquencySetupBillTypeMode.ADD)) || dRow["gcStatus"].Equals(Convert.CastToString(DelinquencySetupBillTypeMode.NONE)))
                                                {
                                                    // The row's key is converted to int and set on the
                                                    // nested BillType, which is the only field filled in
                                                    // add mode.
                                                    l_objDelinquencySetupBillType.BillType.BillTypeKey = Convert.CastToInt(dRow["gcBillTypeKey"]); //NO REFERENCE KEYS TO AUTOLOAD
                                                    l_objDelinquencySetup.DelinquencySetupBillTypes.Add(l_objDelinquencySetupBillType);
                                                }
                                            }
                                            else
                                            {
                                                //UPDATE MODE
                                                //Check if in add mode + don't add any in update mode 
                                                if (dRow["gcStatus"].Equals(Convert.CastToString(DelinquencySetupBillTypeMode.ADD)))
                                                {
                                                    l_objDelinquencySetupBillType.BillType.BillTypeKey = Convert.CastToInt(dRow["gcBillTypeKey"]); //NO REFERENCE KEYS TO AUTOLOAD
                                                    // In update mode the setup already has a key, so
                                                    // each new link is pointed at it. In add mode this
                                                    // field is left as created.
                                                    l_objDelinquencySetupBillType.DelinquencySetup.DelinquencySetupKey = l_objDelinquencySetup.DelinquencySetupKey;
                                                    l_objDelinquencySetup.DelinquencySetupBillTypes.Add(l_objDelinquencySetupBillType);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The loop keeps going over the remaining rows after a
                                            // failed creation. The save below runs only if
                                            // l_Result still reports success.
                                            l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Failure, "Failed to create DelinquencySetupBillType component in OnSaveDelinquencySetupRecord().");
                                        }
                                    }
                                }
                                if (l_Result.IsSuccess)
                                {
                                    // The flag is set only here, after the bill type collection
                                    // has been filled and just before Add or Update.
                                    l_objDelinquencySetup.ProcessCollectionsRecursively = true;

                                    if (p_CurrentAction.Equals("ADDDELINQUENCYSETUP"))
                                    {
                                        l_Result += l_objDelinquencySetup.Add();
                                    }
                                    else
                                    {
                                        // Update also receives the whole DataTable and the
                                        // localized OtherNodeText string, while Add is called with
                                        // no arguments.
                                        l_Result += l_objDelinquencySetup.Update(dtBillTypes, LoadLocalString("OtherNodeText"));
                                    }
                                }
                            }
                        }
                        else
                        {
                            l_Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Failed to retieve datatable from State Values in OnSaveDelinquencySetupRecord().");
                        }

                    }
                    else
                    {
                        string l_strMessage = NullDefault.StringDefault;
                        // The localized DUPLICATESetupName text is loaded by ref, then attached to
                        // a new Result carrying the DuplicateSetupName code.
                        l_Result += LoadLocalString(ref l_strMessage, "DUPLICATESetupName");

                        l_Result += new Result(this, Common.Errors.DuplicateSetupName, ResultSeverity.Error, l_strMessage);
                    }
                }
            }
            else
            {
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("OnSaveDelinquencySetupRecordUnabletoLoadObj"));
            }

            return l_Result;
        }

        /// <summary>
        /// Adds or updates the group component the popup worked on. In add mode, the group's setup
        /// key is first set from p_ParentId. In update mode, the parent is left as the component
        /// holds it. A DUPLICATEKEY result from the save is turned into a DuplicateGroupCode error
        /// with a localized message.
        /// </summary>
        private Result OnSaveDelinquencyGroupRecord(string p_CurrentAction, int p_ParentId, int p_NodeId)
        {
            Result l_Result = Result.Success;

            IDelinquencyGroup l_objDelinquencyGroup = (IDelinquencyGroup)CompList.GetByID(m_DELINQUENCYGROUP);

            if (l_objDelinquencyGroup != null)
            {
                // A blank entry scheme formula box clears EntrySchemeFormula before the save. The
                // save itself runs whatever Clear returned.
                if (!CheckControlValue("ebEntrySchemeFormula"))
                {
                    //Clear the invalid reference on the component to avoid a failed Load later
                    l_Result += l_objDelinquencyGroup.EntrySchemeFormula.Clear();
                }

                if (p_CurrentAction.Equals("ADDDELINQUENCYGROUP"))
                {
                    // Only the parent key is set before Add; every other field is whatever the
                    // shared component already holds.
                    l_objDelinquencyGroup.DelinquencySetup.DelinquencySetupKey = p_ParentId;
                    l_Result += l_objDelinquencyGroup.Add();
                }
                else
                {
                    l_Result += l_objDelinquencyGroup.Update();
                }

                // Only the Code of the final Result is compared. Plain assignment then replaces
                // the whole Result, including any Clear outcome and the message load result, so
                // the caller sees a single DuplicateGroupCode error.
                if (l_Result.Code == Common.Errors.DUPLICATEKEY)
                {
                    string l_strMessage = NullDefault.StringDefault;
                    l_Result += LoadLocalString(ref l_strMessage, "DUPLICATEGroupCode");

                    l_Result = new Result(this, Common.Errors.DuplicateGroupCode, ResultSeverity.Error, l_strMessage);
                }
            }
            else
            {
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("OnSaveDelinquencyGroupRecordUnabletoLoadObj"));
            }

            return l_Result;
        }

        /// <summary>
        /// Follows the same flow as the group save, one level down. The parent set on add is the
        /// group key, the reference cleared when its box is blank is EntryMilestoneFormula, and a
        /// duplicate key becomes DuplicateSchemeCode.
        /// </summary>
        private Result OnSaveDelinquencySchemeRecord(string p_CurrentAction, int p_ParentId, int p_NodeId)
        {
            Result l_Result = Result.Success;

            IDelinquencyScheme l_objDelinquencyScheme = (IDelinquencyScheme)CompList.GetByID(m_DELINQUENCYSCHEME);

            if (l_objDelinquencyScheme != null)
            {
                if (!CheckControlValue("ebEntryMilestoneFormula"))
                {
                    //Clear the invalid reference on the component to avoid a failed Load later
                    l_Result += l_objDelinquencyScheme.EntryMilestoneFormula.Clear();
                }

                if (p_CurrentAction.Equals("ADDDELINQUENCYSCHEME"))
                {
                    // The new scheme is tied to its group through the nested Group object's key.
                    l_objDelinquencyScheme.Group.GroupKey = p_ParentId;
                    l_Result += l_objDelinquencyScheme.Add();
                }
                else
                {
                    l_Result += l_objDelinquencyScheme.Update();
                }

                // As in the group save, assignment replaces everything collected so far with the
                // DuplicateSchemeCode Result.
                if (l_Result.Code == Common.Errors.DUPLICATEKEY)
                {
                    string l_strMessage = NullDefault.StringDefault;
                    l_Result += LoadLocalString(ref l_strMessage, "DUPLICATESchemeCode");
                    l_Result = new Result(this, Common.Errors.DuplicateSchemeCode, ResultSeverity.Error, l_strMessage);
                }
            }
            else
            {
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("OnSaveDelinquencySchemeRecordUnabletoLoadObj"));
            }

            return l_Result;
        }

        /// <summary>
        /// Saves the milestone component, first clearing each optional reference whose edit box is
        /// blank. The thirteen ValidateDefaultFKReference calls run in sequence, and Add or Update
        /// runs after them whatever they returned. A duplicate key is mapped to
        /// DuplicateMilestoneCode, as in the other saves.
        /// </summary>
        private Result OnSaveDelinquencyMilestoneRecord(string p_CurrentAction, int p_ParentId, int p_NodeId)
        {
            Result l_Result = Result.Success;

            IDelinquencyMilestone l_objDelinquencyMilestone = (IDelinquencyMilestone)CompList.GetByID(m_DELINQUENCYMILESTONE);
            // Each lambda captures l_objDelinquencyMilestone and is invoked only when its control
            // is blank. For example, a blank ebNextMilestone clears NextMilestone, while a filled
            // one leaves it as loaded.
            l_Result += ValidateDefaultFKReference("ebDurationFormula", () => { return l_objDelinquencyMilestone.DurationFormula.Clear(); });
            l_Result += ValidateDefaultFKReference("ebCreditHistoryFormula", () => { return l_objDelinquencyMilestone.CreditRatingPointsFormula.Clear(); });
            l_Result += ValidateDefaultFKReference("ebNextMilestoneFormula", () => { return l_objDelinquencyMilestone.NextMilestoneFormula.Clear(); });
            l_Result += ValidateDefaultFKReference("ebNextMilestone", () => { return l_objDelinquencyMilestone.NextMilestone.Clear(); });
            l_Result += ValidateDefaultFKReference("ebAutoDecrementMilestoneFormula", () => { return l_objDelinquencyMilestone.AutoDecrementMSFormula.Clear(); });
            l_Result += ValidateDefaultFKReference("ebAutoDecrementMilestone", () => { return l_objDelinquencyMilestone.AutoDecrementMilestone.Clear(); });
            l_Result += ValidateDefaultFKReference("ebResolveFormula", () => { return l_objDelinquencyMilestone.ResolveFormula.Clear(); });
            l_Result += ValidateDefaultFKReference("ebDecrementMilestoneFormula", () => { return l_objDelinquencyMilestone.DecrementMilestoneFormula.Clear(); });
            l_Result += ValidateDefaultFKReference("ebDecrementMilestone", () => { return l_objDelinquencyMilestone.DecrementMilestone.Clear(); });
            l_Result += ValidateDefaultFKReference("ebResolutionCodeFormula", () => { return l_objDelinquencyMilestone.ResolutionCodeFormula.Clear(); });
            // This control ID comes from the m_ebRESOLUTIONCODE member rather than a literal like
            // the others.
            l_Result += ValidateDefaultFKReference(m_ebRESOLUTIONCODE, () => { return l_objDelinquencyMilestone.ResolutionCode.Clear(); });
            l_Result += ValidateDefaultFKReference("ebPaymentReverseMilestoneFormula", () => { return l_objDelinquencyMilestone.ReversePayMilestoneFormula.Clear(); });
            l_Result += ValidateDefaultFKReference("ebReversePaymentMilestone", () => { return l_objDelinquencyMilestone.ReversePayMilestone.Clear(); });

            if (p_CurrentAction.Equals("ADDDELINQUENCYMILESTONE"))
            {
                // On add, the milestone is tied to its scheme through the nested Scheme object's
                // key, taken from p_ParentId.
                l_objDelinquencyMilestone.Scheme.SchemeKey = p_ParentId;
                l_Result += l_objDelinquencyMilestone.Add();
            }
            else
            {
                l_Result += l_objDelinquencyMilestone.Update();
            }

            // Assignment replaces every Result collected from the clears and the save with one
            // DuplicateMilestoneCode error.
            if (l_Result.Code == Common.Errors.DUPLICATEKEY)
            {
                string l_strMessage = NullDefault.StringDefault;
                l_Result += LoadLocalString(ref l_strMessage, "DUPLICATEMilestoneCode");
                l_Result = new Result(this, Common.Errors.DuplicateMilestoneCode, ResultSeverity.Error, l_strMessage);
            }

            return l_Result;
        }

        /// <summary>
        /// Calls failureAction only when CheckControlValue reports the control as blank or absent,
        /// and returns that call's Result. Otherwise it returns Result.Success without calling it.
        /// Taking a delegate lets the caller pick which reference to clear, so this method needs no
        /// knowledge of the component type.
        /// </summary>
        public Result ValidateDefaultFKReference(string controlID, Func<Result> failureAction)
        {
            Result l_Result = Result.Success;

            if (!CheckControlValue(controlID))
            {
                //Clear the invalid reference on the component to avoid a failed Load later
                l_Result += failureAction();
            }
            return l_Result;
        }

        /// <summary>
        /// Returns false as soon as any pair has its dropdown set to Formula and its formula box
        /// empty. Because &amp;&amp; short-circuits, pairs after the first failing one are not
        /// read. The eight dropdown and edit box IDs are paired by position, and their names do not
        /// always match, for example ddCreditHistoryPoint with ebCreditHistoryFormula.
        /// </summary>
        private bool ValidateFormulaNames()
        {
            return ValidateFormulaName("ddDurationSpecifier", "ebDurationFormula") &&
                     ValidateFormulaName("ddNextMileStone", "ebNextMilestoneFormula") &&
                     ValidateFormulaName("ddCreditHistoryPoint", "ebCreditHistoryFormula") &&
                     ValidateFormulaName("ddDecrementMilestone", "ebDecrementMilestoneFormula") &&
                     ValidateFormulaName("ddAutoDecrementMilestone", "ebAutoDecrementMilestoneFormula") &&
                     ValidateFormulaName("ddResolve", "ebResolveFormula") &&
                     ValidateFormulaName("ddResolutionCode", "ebResolutionCodeFormula") &&
                     ValidateFormulaName("ddPaymentReversalMileStone", "ebPaymentReverseMilestoneFormula");
        }

        /// <summary>
        /// True when the dropdown is not on Formula or the edit box has text. Example: dropdown on
        /// Formula with ebResolveFormula blank gives !true || false, which is false. A dropdown on
        /// any other value gives true without reading the edit box.
        /// </summary>
        private bool ValidateFormulaName(string ddControlID, string ebControlID)
        {
            return !CheckControlValueIfFormula(ddControlID) || CheckControlValue(ebControlID);
        }

        /// <summary>
        /// Compares the control's value text exactly and case-sensitively with Formula. A null name
        /// or a null value gives false.
        /// </summary>
        private bool CheckControlValueIfFormula(string controlName)
        {
            object value = (controlName != null) ? GetControlValueContaining(controlName) : null;
            return (value != null && value.ToString() == "Formula");
        }

        /// <summary>
        /// A null name, a null value, or text equal to NullDefault.StringDefault after conversion
        /// to string and Trim all count as blank and return false.
        /// </summary>
        private bool CheckControlValue(string p_ControlName)
        {
            object l_objControl = (p_ControlName != null) ? GetControlValueContaining(p_ControlName) : null;
            return (l_objControl != null && !Convert.CastToString(l_objControl).Trim().Equals(NullDefault.StringDefault));
        }

        /// <summary>
        /// Fills the children of the selected setup node with its groups. The shared group
        /// collection is cleared, loaded with the groups whose setup key is the selected NodeKey,
        /// and each group is added through AddDelinquencySetupChildNode. An empty load shows
        /// NoDataFound and refreshes the tree instead of adding nodes.
        /// </summary>
        private Result LoadChildrenForDelinquencySetup()
        {
            Result l_Result = Result.Success;

            IDelinquencyGroupCollection l_objDelinquencyGroupCollection = (IDelinquencyGroupCollection)CompList.GetByID(m_DELINQUENCYGROUPS);

            if (l_objDelinquencyGroupCollection != null)
            {
                l_Result += l_objDelinquencyGroupCollection.Clear();
                if (l_Result.IsSuccess)
                {
                    // The selected node's string key is converted to int and used as the setup key
                    // for the load.
                    l_Result += l_objDelinquencyGroupCollection.LoadDelinquencyGroupBySetup(Convert.CastToInt(m_SelectedNode.NodeKey));
                    if (l_Result.IsSuccess)
                    {
                        if (l_Result.IsNoDataFound)
                        {
                            string l_strMessage = NullDefault.StringDefault;
                            l_Result += LoadLocalString(ref l_strMessage, "NoDataFound");
                            l_Result += OpenMessageBox(l_strMessage);
                            l_Result += RefreshTree();
                        }
                        else
                        {
                            // The loop breaks at the first failing Result, so groups after it are
                            // not added.
                            foreach (IDelinquencyGroup l_Group in l_objDelinquencyGroupCollection)
                            {
                                //add each node
                                l_Result += AddDelinquencySetupChildNode(l_Group);
                                if (!l_Result.IsSuccess)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("LoadChildrenForDelinquencySetupUnabletoLoadCollection"));
                    }
                }
            }
            else
            {
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("LoadChildrenForDelinquencySetupUnabletoLoadCollectionObj"));
            }

            return l_Result;
        }

        /// <summary>
        /// Lists every setup under the root node, in the order LoadDelinquencySetupByDisplayOrder
        /// returns them. The collection is created through NewComponent with the setups moniker
        /// rather than taken from CompList, and it is not cleared before loading. Each setup
        /// becomes a node through AddRootChildNode, and the loop stops at the first failure.
        /// </summary>
        private Result LoadChildrenForRootNode()
        {
            Result l_Result = Result.Success;

            IDelinquencySetupCollection l_objDelinquencySetupCollection = NewComponent(m_DELINQUENCYSETUPSMoniker, CurrentUser) as IDelinquencySetupCollection;

            if (l_objDelinquencySetupCollection != null)
            {
                l_Result += l_objDelinquencySetupCollection.LoadDelinquencySetupByDisplayOrder();
                if (l_Result.IsSuccess)
                {
                    if (l_Result.IsNoDataFound)
                    {
                        string l_strMessage = NullDefault.StringDefault;
                        l_Result += LoadLocalString(ref l_strMessage, "NoDataFound");
                        l_Result += OpenMessageBox(l_strMessage);
                        l_Result += RefreshTree();
                    }
                    else
                    {
                        foreach (IDelinquencySetup l_DelinquencySetup in l_objDelinquencySetupCollection)
                        {
                            l_Result += AddRootChildNode(l_DelinquencySetup);
                            if (!l_Result.IsSuccess)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A failed load is reported with the ResultCodesApplet.FAILOperation code; the
                    // creation failure below uses MessageSeverityCode.Failed.
                    l_Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("LoadChildrenForRootNodeUnabletoLoadCollectionFromDB"));
                }
            }
            else
            {
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("LoadChildrenForRootNodeUnabletoCreateCollection"));
            }
            return l_Result;
        }

        /// <summary>
        /// Builds the tree node for one setup and adds it under m_DelinquencySetup_Node_Id, with
        /// the setup name as the node text. Context menus and access codes are passed so the node
        /// offers opening the setup and creating a group under it.
        /// </summary>
        private Result AddRootChildNode(IDelinquencySetup p_objDelinquency)
        {
            Result l_Result = Result.Success;
            DELINQUENCY_NODE l_NodeInfo;

            //Create Node details
            l_NodeInfo = new DELINQUENCY_NODE();

            if (l_Result.IsSuccess)
            {
                // The node ID joins, with underscores, the node type name, NullDefault.IntDefault,
                // the setup key and a fixed Setup:0 suffix. For setup key 7 it reads Delinquency,
                // underscore, the IntDefault value, then _7_Setup:0.
                l_NodeInfo.NodeId = (SetupDelinquencyApplet.DELINQUENCY_NODE_TYPE.Delinquency) + "_" + (NullDefault.IntDefault) + "_" + (p_objDelinquency.DelinquencySetupKey) + "_" + "Setup:" + 0;
                l_NodeInfo.NodeText = p_objDelinquency.DelinquencySetupName;
                l_NodeInfo.ParentNodeId = m_DelinquencySetup_Node_Id;

                // Two menu and access code pairs are passed: open-setup with
                // m_OPENDELINQUENCYACCESSCODE, and create-group with m_ADDGROUPACCESSCODE. The
                // last argument is multifolder.
                l_Result += AddCodeNode(l_NodeInfo, m_OpenSetupContextMenu, m_OPENDELINQUENCYACCESSCODE, m_CreateGroupContextMenu, m_ADDGROUPACCESSCODE, "multifolder");
            }

            return l_Result;
        }

        /// <summary>
        /// Finds the key of the first setup returned by the collection's Load. It hands the key
        /// back through p_RootNodeId and also stores it in state under RootNoodId. The first
        /// element is copied into a separately created setup component, and the key is read from
        /// that copy. When there are no setups, the user sees NoDataFound, the tree is refreshed,
        /// and p_RootNodeId keeps whatever the caller passed in.
        /// </summary>
        private Result GetDelinquencySetupKey(ref int p_RootNodeId)
        {
            Result l_Result = Result.Success;

            IDelinquencySetupCollection l_objDelinquencySetupCollection = (IDelinquencySetupCollection)ServerApplication.NewComponent(m_DELINQUENCYSETUPSMoniker, null, CurrentUser);

            if (l_objDelinquencySetupCollection != null)
            {
                l_Result += l_objDelinquencySetupCollection.Clear();
            }
            else
            {
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("GetDelinquencySetupKeyUnabletoLoadCollection"));
            }

            // When the collection could not be created, l_Result already holds the error above.
            // Load is reached only while l_Result still reports success.
            if (l_Result.IsSuccess)
            {
                //Load Setup Collection
                l_Result += l_objDelinquencySetupCollection.Load();
                if (l_Result.IsSuccess)
                {
                    if (l_Result.IsNoDataFound)
                    {
                        string l_strMessage = NullDefault.StringDefault;
                        l_Result += LoadLocalString(ref l_strMessage, "NoDataFound");
                        l_Result += OpenMessageBox(l_strMessage);
                        l_Result += RefreshTree();
                    }
                    else
                    {
                        IDelinquencySetup l_objSetup = (IDelinquencySetup)ServerApplication.NewComponent(m_DELINQUENCYSETUPMoniker, null, CurrentUser);

                        // Index 0 is read only in the branch where Load reported data. The true
                        // argument is passed through to CopyFrom.
                        l_Result += l_objSetup.CopyFrom(l_objDelinquencySetupCollection[0], true);

                        if (l_Result.IsSuccess)
                        {
                            p_RootNodeId = l_objSetup.DelinquencySetupKey;
                            // State is written under the exact key RootNoodId, so any reader must
                            // use that spelling.
                            SaveStateValue("RootNoodId", p_RootNodeId);
                        }
                    }
                }
            }

            return l_Result;
        }

        /// <summary>
        /// Fills the children of a selected group node with its schemes. It follows the same clear,
        /// load and add-each pattern as LoadChildrenForDelinquencySetup, but uses the shared scheme
        /// collection from CompList. If the collection is missing, the error is recorded, and the
        /// load below runs only while l_Result still reports success.
        /// </summary>
        private Result LoadChildrenForDelinquencyGroup()
        {
            Result l_Result = Result.Success;

            IDelinquencySchemeCollection l_objDelinquencySchemeCollection = (IDelinquencySchemeCollection)CompList.GetByID(m_DELINQUENCYSCHEMES);

            if (l_objDelinquencySchemeCollection != null)
            {
                l_Result += l_objDelinquencySchemeCollection.Clear();
            }
            else
            {
                l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("LoadChildrenForDelinquencyGroupUnabletoLoadCollection"));
            }

            if (l_Result.IsSuccess)
            {
                // Assignment replaces the Clear result with the result of loading the schemes for
                // the selected group key.
                l_Result = l_objDelinquencySchemeCollection.LoadDelinquencySchemeByGroup(Convert.CastToInt(m_SelectedNode.NodeKey));

                if (l_Result.IsSuccess)
                {
                    if (l_Result.IsNoDataFound)
                    {
                        string l_strMessage = NullDefault.StringDefault;
                        l_Result += LoadLocalString(ref l_strMessage, "NoDataFound");
                        l_Result += OpenMessageBox(l_strMessage);
                        l_Result += RefreshTree();
                    }
                    else
                    {
                        foreach (IDelinquencyScheme l_Scheme in l_objDelinquencySchemeCollection)
                        {
                            //add each node
                            l_Result += AddDelinquencyGroupChildNode(l_Scheme);
                            // Stops at the first scheme whose node could not be added; the schemes
                            // after it are skipped.
                            if (!l_Result.IsSuccess)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    l_Result += new Result(this, (long)MessageSeverityCode.Failed, ResultSeverity.Error, LoadLocalString("LoadChildrenForDelinquencyGroupUnabletoLoadCollectionFromDB"));
                }
            }
            return l_Result;
        }
        #endregion
    }
}
