/*
 * Lets a user maintain delinquency setups, their bill-type lists and the one-off penalties on
 * milestones, and declares the enums, node struct and result codes the applet uses.
 * LoadOneoffPenaltyByGridRow takes one posted grid row and applies it to a penalty component kept
 * in CompList. It checks the row's one-off charge through ValidateOneoffChargeForPenalty and its
 * key through a count query, then calls Add, Update or Delete. The bill-type grid is built in
 * steps: CreateDelinquencySetupBillTypeDataTable makes the schema,
 * LoadDelinquencySetupBillTypeDataTable and FillDelinquencySetupBillTypeDataTable add rows, and
 * the table is kept in page state for BindAssociatedBillTypes to rebind later. Results are
 * combined with +=, and later steps run only while Result.IsSuccess holds.
 */
using System;
using System.Collections;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Exceptions;
using Welririx.UI.Web.Controls;
using Welririx.Util;
using Welririx.Util.Security;
using Welririx.Security;
using Welririx.Core.Localization;

namespace Welririx.Billing
{
    /// <summary>
    /// Applet for maintaining delinquency setups, their bill types and milestone penalties.
    /// </summary>
    public partial class SetupDelinquencyApplet : Welririx.UI.Web.VisualApplet
    {
        #region common variable declaration
        /// <summary> Add new or Update Flag Value </summary>
        private enum DELINQUENCY_PAGE_MODE
        {
            /// <summary>
            /// Chooses which posted rows LoadOneoffPenaltyByGridRow reads (AddedRows, UpdatedRows
            /// or DeletedKeys) and which component call it makes (Add, Update or Delete).
            /// </summary>
            Create = 1,
            Edit = 2,
            Delete = 3,
        }

        /// <summary>
        /// Plain value type for one tree node: its type, its own key and id strings, its parent's
        /// key and id, and its display text. Because it is a struct, assigning it copies every
        /// field.
        /// </summary>
        public struct DELINQUENCY_NODE
        {
            public SetupDelinquencyApplet.DELINQUENCY_NODE_TYPE NodeType;
            public string ParentKey;
            public string NodeKey;
            public string NodeId;
            public string ParentNodeId;
            public string NodeText;
        }


        /// <summary> Enum too check The currently visible Delinquency Page </summary>
        private enum CURRENT_PAGE
        {
            DelinquencySetup,
            DelinquencyGroup,
            DelinquencyScheme,
            DelinquencyMilestone
        }

        public enum DELINQUENCY_NODE_TYPE
        {
            /// <summary>
            /// Values are implicit and follow declaration order: Setup is 0, MilestoneChild 7,
            /// DelinquencyAction 8, the DA members 9 to 16 and the ML members 17 to 24. Inserting a
            /// member shifts every later value, so any stored numbers would then point to different
            /// node types.
            /// </summary>
            Setup,
            Delinquency,
            Group,
            Scheme,
            SchemeAction,
            SchemeMilestone,
            Milestone,
            MilestoneChild,

            /// <summary>
            /// The eight DA action kinds come in the same order as the eight ML kinds below, so
            /// each ML value is its DA counterpart plus 8. For example, DAOneoffPenalty is 15 and
            /// MLOneoffPenalty is 23.
            /// </summary>
            DelinquencyAction,
            DAServiceRequest,
            DAOneoffCharge,
            DAAlert,
            DANotice,
            DALog,
            DADepositDemand,
            DAOneoffPenalty,
            DACreditRating,

            // Deliquency Milestone Child Node
            MLServiceRequest,
            MLOneoffCharge,
            MLAlert,
            MLNotice,
            MLLog,
            MLDepositDemand,
            MLOneoffPenalty,
            MLCreditRating,
            /// <summary>
            /// An alias of Setup, so both names have the value 0. Converting 0 back to a name can
            /// give either name, so compare values, not names.
            /// </summary>
            DELTREEROOT = Setup,
        }

        /// <summary> Status of a row in the Delinquency Setup Bill Type grid </summary>
        public enum DelinquencySetupBillTypeMode
        {
            /// <summary>
            /// Marks a bill-type grid row in the gcStatus column. BindAssociatedBillTypes builds
            /// its filter by concatenating DELETE, which yields the text 'DELETE', so a row is left
            /// out only when its status holds that name.
            /// </summary>
            NONE = 0,
            DELETE = 1,
            ADD = 2,
        }

        /// <summary> ResultCodes for Applet failures </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Constants used as the Code of Result objects that this applet creates. In this part,
            /// FAILOperation, NOParentId, NOGridState and NOComponent are used to tag errors.
            /// </summary>
            public const long DUPLICATECode = 1;
            public const long FAILOperation = 2;
            public const long NORefresh = 3;
            public const long NOParentId = 4;
            public const long NOGridState = 5;
            public const long NOComponent = 6;
            public const long INVALIDBillType = 7;
            public const long DUPLICATEBillType = 8;
            public const long DUPLICATEGroup = 9;
            public const long DUPLICATEScheme = 10;
            public const long DUPLICATEMilestone = 11;
            public const long EXEMPTEDBillType = 12;
            public const long DUPLICATESetupName = 13;
            public const long UnHandledException = 14;
        }
        #endregion common variable declaration

        #region MS Oneoff Penalty Methods
        /// <summary>
        /// Loads or deletes MS OneOff Peanalty Component values on GridState Postback. 
        /// </summary>
        /// <param name="p_PageMode">Create, Edit or Delete mode</param>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        private Result LoadOneoffPenaltyByGridRow(SetupDelinquencyApplet.DELINQUENCY_PAGE_MODE p_PageMode)
        {
            Result Result = Result.Success;

            // When page validation fails, nothing is read or saved, and the untouched Success
            // result is returned.
            if ( ValidatePageControls() )
            {
                // The component is looked up by ID in CompList rather than created here. The Clear
                // call below removes any values left from earlier use before this row is applied.
                IDelinquencyMSOneoffPenalty objMSOneOffPenalty = (IDelinquencyMSOneoffPenalty)CompList.GetByID(m_DelinquencyMSOneoffPenaltyComp);

                // In Delete mode this collection stays empty. In that mode only DeletedKeys are
                // read, never grdRows.
                GridState.GridRowCollection grdRows = new GridState.GridRowCollection();

                // These three checks add errors instead of returning early, so a missing
                // component, grid state and parent id can all be reported together. Any one of
                // them stops the work at the IsSuccess test below.
                if (objMSOneOffPenalty == null)
                {
                    Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("LoadOneoffPenaltyByGridRowUnabletoLoadObj"));
                }

                GridState grdOneoffPenalty = GetControlValue(GetDecoratedName("grdOneoffPenalty")) as GridState;
                if (grdOneoffPenalty == null)
                {
                    Result += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("LoadOneoffPenaltyByGridRowUnabletoGetGridState"));
                }
               
                // Holds the parent milestone key as text. It is converted to an int when the row's
                // milestone key is set.
                string strGridParentNodeID = Converter.CastToString(GetStateValue("GridParentNodeID"));
                if (strGridParentNodeID == null)
                {
                    Result += new Result(this, ResultCodesApplet.NOParentId, ResultSeverity.Error, LoadLocalString("LoadOneoffPenaltyByGridRowUnabletoGetParentID"));
                }

                if (Result.IsSuccess)
                {
                    // Resets the reused component so that fields not set from this row don't carry
                    // over values from a previous row.
                    Result += objMSOneOffPenalty.Clear();

                    #region APP-1258
                    // Set the OneoffPenaltyKey Properties.
                    if (Result.IsSuccess)
                    {
                        // Only row index 0 is read, so each call handles one row. Create loads
                        // nothing because the record is new. Edit needs at least one updated row
                        // and loads the stored record by its key so that unchanged fields keep
                        // their values. Delete loads by the first deleted key only when at least
                        // one key was posted.
                        if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                        {
                            grdRows = grdOneoffPenalty.AddedRows;
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                        {
                            grdRows = grdOneoffPenalty.UpdatedRows;
                            objMSOneOffPenalty.DelinquencyMSOneoffPenaltyKey = GetIntCellValue(grdRows[0].Cells["gcOneoffPenaltyKey"].Value);
                            Result += objMSOneOffPenalty.LoadByKey();
                        }
                        else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete && grdOneoffPenalty.DeletedKeys.Count > 0)
                        {
                            objMSOneOffPenalty.DelinquencyMSOneoffPenaltyKey = GetIntCellValue(grdOneoffPenalty.DeletedKeys[0]);
                            Result += objMSOneOffPenalty.LoadByKey();
                        }
                    }

                    // Step - 1.
                    // Set Grid Values to Component.
                    bool bValidOneoffCharge = NullDefault.BoolDefault;
                    // The flag starts as NullDefault.BoolDefault, and only
                    // ValidateOneoffChargeForPenalty can set it to true. Until then, Create and
                    // Edit cannot reach the save block.
                    if (Result.IsSuccess)
                    {
                        // Copies the milestone key, PerformOn, display order, charge code and
                        // condition formula from the first row. PerformOn uses Enum.Parse, which
                        // throws on text that is neither a member name nor a number. A parsed
                        // INVALID value is rejected later with the INVALIDPerformOn message.
                        if (p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                        {
                            // Setting the delinquency milestone key
                            objMSOneOffPenalty.Milestone.MilestoneKey = Converter.CastToInt(strGridParentNodeID);

                            // Setting the performOn
                            objMSOneOffPenalty.PerformOn = (PerformDMSActionType)Enum.Parse(typeof(PerformDMSActionType), GetStringCellValue(grdRows[0].Cells["gdPerformOn"].Value));

                            // Setting the display order
                            objMSOneOffPenalty.DisplayOrder = GetIntCellValue(grdRows[0].Cells["gdDisplayOrder"].Value);

                            //Setting the  OneOffCharge
                            if (Result.IsSuccess)
                            {
                                // Only the code is set here. When a matching line-item setup is
                                // found, the validation call copies it into OneOffCharge.
                                objMSOneOffPenalty.OneOffCharge.Code = GetStringCellValue(grdRows[0].Cells["gcOneoffCharge"].Value);
                                Result += ValidateOneoffChargeForPenalty(objMSOneOffPenalty, ref bValidOneoffCharge);
                                // When the code matches no line-item setup, the result is still a
                                // success but the flag stays false. The message is shown and the
                                // grid is redrawn, and the save block below is skipped for Create
                                // and Edit.
                                if (Result.IsSuccess && !bValidOneoffCharge)
                                {
                                    Result += DisplayMessage("InvalidOneoffPenalty");
                                    //Refresh Grd after error.During Error , Grid Service Validates and removes the Invalid Row from DataGrid 
                                    if (Result.IsSuccess)
                                        Result += DisplayMilestoneGrid(m_DelinquencyMSOneoffPenaltyCollection, "/SetupDelinquencyMS_OneoffPenalty.ascx");
                                }
                            }

                            //Setting the OneOffPenaltyConditionalFoemula
                            if (GetStringCellValue(grdRows[0].Cells["gcOneoffPenaltyConditionalFormula"].Value).Equals(NullDefault.StringDefault))
                            {
                                // An empty formula cell clears any formula loaded for an edited
                                // record, so the saved penalty has no condition.
                                Result += objMSOneOffPenalty.ConditionFormula.Clear();
                            }
                            else
                            {                                
                                string strOneoffPenaltyConditionKey = GetStringCellValue(grdRows[0].Cells["gcHandlerKey"].Value);
                                // A formula text with an empty handler key cell leaves HandlerKey
                                // as it was after Clear or LoadByKey.
                                if (strOneoffPenaltyConditionKey != Welririx.Core.Business.NullDefault.StringDefault)
                                {
                                    objMSOneOffPenalty.ConditionFormula.HandlerKey = Converter.CastToInt(strOneoffPenaltyConditionKey);
                                }
                            }
                        }
                    }
                    #endregion //APP-1258

                    // Create and Edit continue only with a validated charge. Delete continues
                    // without one because no row values were applied.
                    if (Result.IsSuccess)
                    {
                        // Validate the component , if success, Reset the component or Proceed
                        if (bValidOneoffCharge || p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                        {
                            // check the primary key value. if exists ... loaded the existing primarykey with the new values and perform update
                            int iPenalty = NullDefault.IntDefault;

                            // The component fills iPenalty with a count of matching penalties. Any
                            // value above zero is treated as a key clash: nothing is saved, and
                            // the grid is cleared and refreshed.
                            Result += objMSOneOffPenalty.GetDelinquencyMSOneoffPenaltiesCount( ref iPenalty );

                            if (Result.IsSuccess)
                            {
                                if (iPenalty > 0)
                                {
                                    Result += DisplayMessage("PRIMARYKeyViolation");
                                    Result += grdOneoffPenalty.ClearData();
                                    Result += grdOneoffPenalty.Refresh(true);
                                }
                                else if (objMSOneOffPenalty.PerformOn.Equals(PerformDMSActionType.INVALID))
                                {
                                    Result += DisplayMessage("INVALIDPerformOn");
                                    Result += grdOneoffPenalty.ClearData();
                                    Result += grdOneoffPenalty.Refresh(true);
                                }
                                else
                                {
                                    // Perform the CRUD operations
                                    if (p_PageMode == DELINQUENCY_PAGE_MODE.Create)
                                    {
                                        // Only the call for the current mode runs, and its result
                                        // is added so a failure falls through to the recovery step
                                        // below.
                                        Result += objMSOneOffPenalty.Add();
                                    }
                                    else if (p_PageMode == DELINQUENCY_PAGE_MODE.Edit)
                                    {
                                        Result += objMSOneOffPenalty.Update();
                                    }
                                    else if (p_PageMode == DELINQUENCY_PAGE_MODE.Delete)
                                    {
                                        Result += objMSOneOffPenalty.Delete();
                                    }

                                    //  Accept the added or edited rows
                                    if (Result.IsSuccess && p_PageMode != DELINQUENCY_PAGE_MODE.Delete)
                                    {
                                        // Accepts the grid's pending changes only after a
                                        // successful Add or Update. For Delete this is not called.
                                        Result += AcceptGridEdits(grdOneoffPenalty);
                                    }

                                    // Refreshes the grid into a separate result so that its
                                    // outcome doesn't merge with the failure. If the refresh
                                    // works, CheckFailure builds the returned result from the
                                    // original code and description. If it fails, the refresh's
                                    // own result is returned instead.
                                    if (!Result.IsSuccess)
                                    {
                                        Result tmpResult = Result.Success;
                                        tmpResult += grdOneoffPenalty.Refresh(true);
                                        if (tmpResult.IsSuccess) tmpResult = CheckFailure(Result.Code, Result.Description);
                                        Result = tmpResult;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Validates the OneOffCharge set for a OneoffPenalty MS Node
        /// </summary>
        /// <param name="p_objMSOneoffPenalty">IDelinquencyMSOneoffPenalty Object</param>
        /// <param name="p_bValidOneoffCharge">out bool Object</param>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        public Result ValidateOneoffChargeForPenalty(IDelinquencyMSOneoffPenalty p_objMSOneoffPenalty, ref bool p_bValidOneoffCharge)
        {
            //Validates OneOffCharge for Penalty

            Result Result = Welririx.Core.Result.Success;

            // Creates a fresh collection on each call, so no line-item data is shared with earlier
            // validations.
            ILineItemSetupCollection objLineItemSetupCollection = NewComponent(m_LINEITEMSETUPSMoniker, CurrentUser) as ILineItemSetupCollection;
            if (objLineItemSetupCollection != null)
            {
                Result += objLineItemSetupCollection.LoadLineItemSetupCodeForOneoffCharge(p_objMSOneoffPenalty.OneOffCharge.Code);
                if (Result.IsSuccess)
                {
                    // A successful load can still find nothing. In that case the flag is left
                    // untouched and the result stays a success, which is how the caller tells an
                    // unknown code apart from a load error.
                    if (!Result.IsNoDataFound && objLineItemSetupCollection.Count >= 1)
                    {
                        // When several line-item setups match the code, only the first one, at
                        // index 0, is copied into the penalty's charge.
                        Result += p_objMSOneoffPenalty.OneOffCharge.CopyFrom(objLineItemSetupCollection[0]);
                        if (Result.IsSuccess)
                        {
                            // The flag is only ever set to true here and never reset to false, so
                            // callers must start with false, as LoadOneoffPenaltyByGridRow does.
                            p_bValidOneoffCharge = true;
                        }
                    }
                }
                else
                {
                    Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Load is failed on LineItemSetupCollection in ValidateOneoffChargeForPenalty().");
                }
            }
            else
            {
                Result += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, "Null LineItemSetupCollection component in ValidateOneoffChargeForPenalty().");
            }
            return Result;
        }
        #endregion

        #region SetupDelinquency_LeftNav methods

        /// <summary>
        /// Makes sure the Other delinquency setup exists, adding it when it is missing
        /// </summary>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        private Result CheckOtherNode()
        {
            Result Result = Result.Success;

            // A new component is used, so the lookup does not disturb the setup held in CompList.
            IDelinquencySetup objDelinquencySetup = NewComponent(m_DELINQUENCYSETUPMoniker, CurrentUser) as IDelinquencySetup;

            if (objDelinquencySetup != null)
            {
                // The setup is found by its localized display text. The same text is compared in
                // LoadDelinquencySetupBillTypeGrid and LoadDelinquencySetupBillTypeDataTable to
                // recognize this setup.
                objDelinquencySetup.DelinquencySetupName = LoadLocalString("OtherNodeText");
                Result += objDelinquencySetup.LoadByID();
                // The setup is added only when the load succeeded with no data. A load error adds
                // nothing and is returned to the caller.
                if (Result.IsSuccess && Result.IsNoDataFound)
                {
                    // A display order of 999 places this setup after any setup with a lower
                    // display order.
                    objDelinquencySetup.DisplayOrder = 999;
                    Result += objDelinquencySetup.Add();
                }
            }
            else
            {
                Result += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("CheckBillTypeUnabletoLoadObj"));
            }
            return Result;
        }

        /// <summary>
        /// Shows the localized message for the given message id in a message box
        /// </summary>
        /// <param name="p_strMsgID">string Object</param>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        private Result DisplayMessage(string p_strMsgID)
        {
            Result Result = Result.Success;

            // Starts with the message id so that strMsg holds text before LoadLocalString replaces
            // it with the localized message.
            string strMsg = p_strMsgID;
            Result += LoadLocalString(ref strMsg, p_strMsgID);
            if (Result.IsSuccess)
            {
                // A successfully shown message still returns a success result. Callers such as
                // LoadOneoffPenaltyByGridRow rely on this to keep going, for example to redraw a
                // grid after the message.
                Result += OpenMessageBox(strMsg, CmdShowMessageBox.MessageBoxType.mtStop);
            }
            else
            {
                Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("DisplayMessageUnabletoReadResourceFile"));
            }

            return Result;
        }

        /// <summary>
        /// Validates SetupName for a DelinquencySetup Node
        /// </summary>
        /// <param name="p_objDelinquencySetup">IDelinquencySetup Object</param>
        /// <param name="p_bValidSetupName">out bool Object</param>
        /// <param name="p_CurrentAction">string Object</param>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        private Result CheckSetupName(IDelinquencySetup p_objDelinquencySetup, ref bool p_bValidSetupName, string p_CurrentAction)
        {
            Result Result = Result.Success;

            // Looks up the name with a separate component, so the setup being checked keeps its
            // own key and values.
            IDelinquencySetup objDelinquencySetup = NewComponent(m_DELINQUENCYSETUPMoniker, CurrentUser) as IDelinquencySetup;

            if (objDelinquencySetup != null)
            {
                objDelinquencySetup.DelinquencySetupName = p_objDelinquencySetup.DelinquencySetupName;
                Result += objDelinquencySetup.LoadByID();

                if (Result.IsSuccess)
                {
                    // When adding a setup, any existing setup with the name is a duplicate.
                    if (p_CurrentAction == "ADDDELINQUENCYSETUP")
                    {
                        if (Result.IsNoDataFound == true)
                        {
                            p_bValidSetupName = true;
                        }
                        else
                        {
                            p_bValidSetupName = false;
                            Result += DisplayMessage("DuplicateSetupName");
                        }
                    }
                    else
                    {
                        // When editing, a match is accepted if it is the setup itself. For
                        // example, keeping the name of key 5 finds key 5 and is valid. Renaming
                        // key 5 to a name held by key 7 finds key 7, so the flag becomes false and
                        // the DuplicateSetupName message is shown. If the load fails, the flag is
                        // left unchanged.
                        if (Result.IsNoDataFound == true)
                        {
                            p_bValidSetupName = true;
                        }
                        else if (objDelinquencySetup.DelinquencySetupKey == p_objDelinquencySetup.DelinquencySetupKey)
                        {
                            p_bValidSetupName = true;
                        }
                        else
                        {
                            p_bValidSetupName = false;
                            Result += DisplayMessage("DuplicateSetupName");
                        }
                    }
                }
            }
            else
            {
                Result += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, "Unable to create DelinquencySetup Component in CheckSetupName().");
            }
            return Result;
        }

        #endregion

        #region SetupDelinquencySetup_Detail methods
        /// <summary>
        /// Loads BillTypeCollection Component and  Which are Not Associated To Delinquency Setup
        /// </summary>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        private Result LoadDelinquencySetupBillTypeGrid()
        {
            Result Result = Result.Success;

            DataTable dtDelinquencySetupBillType = new DataTable();

            // Create Schema for DataTable
            Result += CreateDelinquencySetupBillTypeDataTable(dtDelinquencySetupBillType);

            // Fill GridDataTable With Existing Billtypes
            IDelinquencySetup objDelinquencySetup = CompList.GetByID(m_DELINQUENCYSETUP) as IDelinquencySetup;

            if (objDelinquencySetup != null)
            {
                //Fill the Grid Datatable with rows
                if (Result.IsSuccess)
                    Result += LoadDelinquencySetupBillTypeDataTable(dtDelinquencySetupBillType, objDelinquencySetup);

                if (Result.IsSuccess)
                {
                    Grid grdBillType = FindControl("gdBillType") as Grid;
                    if (grdBillType != null)
                    {
                        // The Other setup's rows are computed from bill types not assigned
                        // elsewhere, and its grid allows no adding or deleting.
                        if (objDelinquencySetup.DelinquencySetupName == LoadLocalString("OtherNodeText"))
                        {
                            grdBillType.CanAdd = false;
                            grdBillType.CanDelete = false;
                        }
                        Result += grdBillType.AddData(dtDelinquencySetupBillType);
                    }
                }


                // Keeps the filled table in page state under DelinquencySetupBillTypes for later
                // postbacks. This happens even when no gdBillType control was found.
                if (Result.IsSuccess)
                    SaveStateValue("DelinquencySetupBillTypes", dtDelinquencySetupBillType);
            }
            else
            {
                Result += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, "Failed to find Delinquency Setup object in LoadDelinquencySetupBillTypeDataTable().");
            }

            return Result;
        }

        /// <summary>
        /// Creates a Schema for the GridDataTable
        /// </summary>
        /// <param name="p_dtDelinquencySetupBillType">Delinquency Setup Bil lType DataTable Object</param>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        private Result CreateDelinquencySetupBillTypeDataTable(DataTable p_dtDelinquencySetupBillType)
        {
            Result Result = Result.Success;

            // The generated id column is the table's primary key. It is read-only, unique and
            // counts from 1000 in steps of 1, so the first filled row gets 1000 and the next 1001.
            DataColumn[] objDataColArray = new DataColumn[1];
            DataColumn objDataCol = new DataColumn("gcDelinquencySetupBillTypeID", typeof(int));
            objDataCol.ReadOnly = true;
            objDataCol.AutoIncrement = true;
            objDataCol.AutoIncrementSeed = 1000;
            objDataCol.AutoIncrementStep = 1;
            objDataCol.Unique = true;
            objDataColArray[0] = objDataCol;

            // Rows added without a status value get NONE as their default.
            DataColumn objStatusCol = new DataColumn("gcStatus", typeof(string));
            objStatusCol.DefaultValue = DelinquencySetupBillTypeMode.NONE;

            // Column order is BillTypeKey, BillType, Description, BillingFamily, Status, then the
            // id. FillDelinquencySetupBillTypeDataTable and BindAssociatedBillTypes pass values by
            // position, so reordering these lines changes which value lands in which column.
            p_dtDelinquencySetupBillType.Columns.Add(new DataColumn("gcBillTypeKey", typeof(int)));
            p_dtDelinquencySetupBillType.Columns.Add(new DataColumn("gcBillType", typeof(string)));
            p_dtDelinquencySetupBillType.Columns.Add(new DataColumn("gcDescription", typeof(string)));
            p_dtDelinquencySetupBillType.Columns.Add(new DataColumn("gcBillingFamily", typeof(string)));
            p_dtDelinquencySetupBillType.Columns.Add(objStatusCol);
            p_dtDelinquencySetupBillType.Columns.Add(objDataCol);
            p_dtDelinquencySetupBillType.PrimaryKey = objDataColArray;
            p_dtDelinquencySetupBillType.AcceptChanges();
            return Result;
        }

        /// <summary>
        /// Loads associated Bill Types for a Selected DelinquencySetup
        /// </summary>
        /// <param name="p_dtDelinquencySetupBillTypes">DataTable Object p_dtDelinquencySetupBillTypes</param>
        /// <param name="p_objDelinquencySetup">IDelinquencySetup Object</param>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        /// <remarks>Since the DelinquencySetup.BillTypes Property Doesn't provide Other Node 
        /// We have perform Customized Loading </remarks>
        private Result LoadDelinquencySetupBillTypeDataTable(DataTable p_dtDelinquencySetupBillTypes, IDelinquencySetup p_objDelinquencySetup)
        {
            Result Result = Result.Success;

            // For the Other setup, the list is every bill type that no setup has yet. All stored
            // setup-to-bill-type links are loaded first to collect the bill type keys already in
            // use.
            if (p_objDelinquencySetup.DelinquencySetupName.Equals(LoadLocalString("OtherNodeText")))
            {
                IDelinquencySetupBillTypeCollection objDelinquencySetupBillTypes = NewComponent("Welririx.Billing.DelinquencySetupBillTypeCollection") as IDelinquencySetupBillTypeCollection;
                if (objDelinquencySetupBillTypes != null)
                {
                    Result += objDelinquencySetupBillTypes.Load();
                    if (Result.IsSuccess)
                    {
                        DBOperativeCollection dbOpColl = new DBOperativeCollection();
                        DBOperativeCollection dbOpExpireDateColl = new DBOperativeCollection();
                        if (objDelinquencySetupBillTypes.Count > 0)
                        {
                            ArrayList arrBTKeys = new ArrayList();
                            foreach (IDelinquencySetupBillType iter in objDelinquencySetupBillTypes)
                                arrBTKeys.Add(iter.BillType.BillTypeKey);

                            // The NotIn key filter is added only when at least one key was
                            // collected, which avoids an empty NotIn list.
                            if (arrBTKeys.Count > 0)
                                dbOpColl.Add(new IDOperativeByCommonID(m_FamilyNAME, "BillType.BillTypeKey", ComparisonOperator.NotIn, arrBTKeys));
                        }
                        // The two expiry conditions, expiring after today or having no expiry
                        // date, are grouped into one nested term. Today's date is read each time
                        // the method runs.
                        dbOpExpireDateColl.Add(new IDOperativeByCommonID(m_FamilyNAME, "BillType.ExpireDate", ComparisonOperator.GreaterThan, DateTime.Today));
                        dbOpExpireDateColl.Add(new IDOperativeByCommonID(m_FamilyNAME, "BillType.ExpireDate", ComparisonOperator.IsNull, "null"));
                        dbOpColl.Add(new IDOpNestCollection(dbOpExpireDateColl, Concatinator.AND,Concatinator.NULL));
                        dbOpColl.Add(new IDOperativeByCommonID(m_FamilyNAME, "BillType.EffectiveDate", ComparisonOperator.LessThanEqualNull, "null"));
                        // Also requires an effective date that passes the LessThanEqualNull test
                        // and leaves out bill types flagged as exempt from delinquency.
                        dbOpColl.Add(new IDOperativeByCommonID(m_FamilyNAME, "BillType.IsDelinquencyExempt", ComparisonOperator.Equal, 'N'));

                        IBillTypeCollection objBillTypes = NewComponent("Welririx.Billing.BillTypeCollection", CurrentUser) as IBillTypeCollection;
                        if (objBillTypes != null)
                        {
                            if (dbOpColl.Count > 0)
                                Result += objBillTypes.Load(dbOpColl);
                            else
                                Result += objBillTypes.Load();

                            if (Result.IsSuccess)
                                foreach (IBillType iBillType in objBillTypes)
                                    Result += FillDelinquencySetupBillTypeDataTable(p_dtDelinquencySetupBillTypes, iBillType);
                        }
                        else
                        {
                            Result += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, "Failed to create Bill Type Collection object in LoadDelinquencySetupBillTypeDataTable().");
                        }
                    }
                }
                else
                {
                    Result += new Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, "Failed to create Bill Type Collction object in LoadDelinquencySetupBillTypeDataTable().");
                }
            }
            else
            {
                // Any other setup shows only its own bill types, in the order of its
                // DelinquencySetupBillTypes collection.
                foreach (IDelinquencySetupBillType objDelinquencySetupBillType in p_objDelinquencySetup.DelinquencySetupBillTypes)
                {
                    Result += FillDelinquencySetupBillTypeDataTable(p_dtDelinquencySetupBillTypes, objDelinquencySetupBillType.BillType);
                }

            }
            return Result;
        }

        /// <summary>
        /// Fills DelinquencyBillType DataTable
        /// </summary>
        /// <param name="p_dtDelinquencySetupBillTypes">Datatable Object</param>
        /// <param name="p_objBillType">IBillType Object</param>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        private Result FillDelinquencySetupBillTypeDataTable(DataTable p_dtDelinquencySetupBillTypes, IBillType p_objBillType)
        {
            Result Result = Result.Success;

            try
            {
                // Five values are given, and the id column is left out, so the table's
                // auto-increment fills it. Each row starts with status NONE.
                p_dtDelinquencySetupBillTypes.Rows.Add(new object[] {p_objBillType.BillTypeKey, 	
                                                                                p_objBillType.BillType,
                                                                                p_objBillType.Description,
                                                                                p_objBillType.BillingFamily,
                                                                                DelinquencySetupBillTypeMode.NONE});
            }
            catch (Exception be)
            {
                // A failed row add, such as one breaking a column constraint, becomes an error
                // result that includes the exception's message instead of throwing.
                Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, "Failed to add Bill Type row into Datatable in FillDelinquencySetupBillTypeDataTable()." + be.Message);
            }
            return Result;
        }

        /// <summary>
        /// Loads and sets the default DataRows 
        /// </summary>
        /// <param name="p_dtDelinquencySetupBillTypes">Datatable Object</param>
        /// <returns><see cref="Welririx.Core.Result"/></returns>
        private Result BindAssociatedBillTypes(DataTable p_dtDelinquencySetupBillTypes)
        {
            Result Result = Result.Success;

            // Leaves out rows marked for deletion and sorts by bill type key. For example, keys 30
            // (NONE), 10 (ADD) and 20 (DELETE) are bound as 10 and then 30.
            string strSelectedRows = "gcStatus <> '" + DelinquencySetupBillTypeMode.DELETE + "'";
            DataRow[] rows = p_dtDelinquencySetupBillTypes.Select(strSelectedRows, "gcBillTypeKey ASC");
            DataTable tbl = new DataTable();
            // Clone copies the schema, including the id column, without rows, so the new table
            // gets only the filtered rows.
            tbl = p_dtDelinquencySetupBillTypes.Clone();

            foreach (DataRow bIter in rows)
            {
                // Unlike the fill step, all six values are passed, so each row keeps its existing
                // generated id.
                tbl.Rows.Add(new object[] {	Converter.CastToInt(bIter["gcBillTypeKey"]),
                                                    Converter.CastToString(bIter["gcBillType"]),
                                                    Converter.CastToString(bIter["gcDescription"]),
                                                    Converter.CastToString(bIter["gcBillingFamily"]),
                                                    Converter.CastToString(bIter["gcStatus"]),
                                                    Converter.CastToInt(bIter["gcDelinquencySetupBillTypeID"])
                                            });
            }

            Grid grdBillType = FindControl("gdBillType") as Grid;
            if (grdBillType != null)
            {
                Result += grdBillType.AddData(tbl);
            }
            else
            {
                // When no Grid control named gdBillType is found, the rows go to the posted grid
                // state whose name contains gdBillType. If neither exists, a NOGridState error is
                // returned.
                GridState GrdState = GetControlValueContaining("gdBillType") as GridState;
                if (GrdState != null)
                {
                    Result += GrdState.AddData(tbl);
                }
                else
                {
                    Result += new Result(this, ResultCodesApplet.NOGridState, ResultSeverity.Error, "Unable to retrieve Gridstate in BindAssociatedBillTypes().");
                }
            }
            return Result;
        }
        #endregion
    }
}
