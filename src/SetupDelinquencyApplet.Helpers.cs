/*
 * Builds the delinquency setup tree one level at a time under the selected node, opens modal edit
 * pages, loads the grids shown for action and milestone nodes, and prepares the edit pages when
 * they render. Every tree node id holds four '_'-separated parts: type name, parent key, own key,
 * and a '|'-joined path of 'Type:ParentKey' steps. The Add...Node builders and ParseNode must
 * agree on that layout. The shared m_SelectedNode is read but never assigned here, and it drives
 * LoadChildrenRule, the node builders, DisplayActionGrid and OpenDelinquencyPopup. Popups get
 * their context through saved state values such as "Action", which the Render...Page methods read
 * back. Most methods sum the Result of each step with +=, so callers check IsSuccess on the total.
 */
using System;
using System.Collections;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Search;
using Welririx.Core.Security.Business;
using Welririx.UI.Web;
using System.Web;
using Welririx.Core.Correspondence;
using Welririx.Billing.Common;

namespace Welririx.Billing
{
    public partial class SetupDelinquencyApplet : VisualApplet
    {
        #region Variables Hide

        /// <summary>
        /// Builds a tree node from the prepared id and text, drawn with no icon and flagged as
        /// having no children. It then queues a page command that inserts the node under
        /// ParentNodeId in the delinquency tree, and returns the Result of queuing that command.
        /// </summary>
        private Result AddCodeNode(DELINQUENCY_NODE p_NodeInfo)
        {
            Result result = Result.Success;

            TreeNodeWeb node = new TreeNodeWeb(p_NodeInfo.NodeId, p_NodeInfo.NodeText);

            node.IconUrl = "none";
            node.MightHaveChildren = false;

            result += Page.AddCommand(new CmdAddTreeNode(m_Delinquency_Tree_Id, p_NodeInfo.ParentNodeId, node));

            return result;
        }

        /// <summary>
        /// Adds one scheme node under the selected node, keyed by the scheme's SchemeKey and
        /// parented to the selected node's id.
        /// </summary>
        private Result AddDelinquencyGroupChildNode(object p_ObjDelinquency)
        {
            Result result = Result.Success;
            // The cast throws if the caller passes anything other than an IDelinquencyScheme.
            IDelinquencyScheme objDelinquencyScheme = (IDelinquencyScheme)p_ObjDelinquency;
            string[] strIds = m_SelectedNode.NodeId.Split('_');

            // strIds[0] is the selected node's type name and strIds[3] its path part, so the
            // selected id must be in the four-part form that ParseNode reads.
            if (strIds.Length > 0)
            {
                DELINQUENCY_NODE nodeInfo = new DELINQUENCY_NODE();
                // The new path appends the selected node's type and ParentKey, so ParseNode can
                // rebuild the selected id. For example, selected 'Group_3_7_0|Delinquency:1' with
                // scheme key 20 gives 'Scheme_7_20_0|Delinquency:1|Group:3'.
                nodeInfo.NodeId = DELINQUENCY_NODE_TYPE.Scheme + "_" + m_SelectedNode.NodeKey + "_" + objDelinquencyScheme.SchemeKey + "_" + strIds[3] + "|" + strIds[0] + ":" + m_SelectedNode.ParentKey;
                nodeInfo.NodeText = objDelinquencyScheme.Code;
                nodeInfo.ParentNodeId = m_SelectedNode.NodeId;

                // Passes the open-scheme context menu with its access code, no second menu, and
                // the page icon.
                result += AddCodeNode(nodeInfo, m_OpenSchemeContextMenu, m_OPENSCHEMEACCESSCODE, NullDefault.StringDefault, m_DEFAULTACCESSCODE, "page");
            }

            return result;
        }

        /// <summary>
        /// Adds the fixed Actions folder under the selected scheme node. Both key slots hold the
        /// scheme's NodeKey, so this folder's ParentKey and NodeKey both give the scheme key.
        /// </summary>
        private Result AddDelinquencySchemeActionNode()
        {
            Result result = Result.Success;

            DELINQUENCY_NODE nodeInfo = new DELINQUENCY_NODE();

            string[] strIds = m_SelectedNode.NodeId.Split('_');

            if (strIds.Length > 0)
            {
                nodeInfo.NodeId = DELINQUENCY_NODE_TYPE.SchemeAction + "_" + m_SelectedNode.NodeKey + "_" + m_SelectedNode.NodeKey + "_" + strIds[3] + "|" + strIds[0] + ":" + m_SelectedNode.ParentKey;
                // The folder text comes from m_DelinquencyActions_Node_Type, not from stored data.
                nodeInfo.NodeText = m_DelinquencyActions_Node_Type;
                nodeInfo.ParentNodeId = m_SelectedNode.NodeId;

                // The folder gets no context menu of its own, only the default access code, and no
                // icon.
                result += AddCodeNode(nodeInfo, NullDefault.StringDefault, m_DEFAULTACCESSCODE, NullDefault.StringDefault, m_DEFAULTACCESSCODE, "none");
            }

            return result;
        }

        /// <summary>
        /// Adds the fixed Milestones folder under the selected scheme node, with the scheme key in
        /// both key slots like the Actions folder. CheckforChildren relies on this folder's
        /// ParentKey being the scheme key.
        /// </summary>
        private Result AddDelinquencySchemeMilestoneNode()
        {
            Result result = Result.Success;

            DELINQUENCY_NODE nodeInfo = new DELINQUENCY_NODE();

            string[] strIds = m_SelectedNode.NodeId.Split('_');

            if (strIds.Length > 0)
            {
                nodeInfo.NodeId = DELINQUENCY_NODE_TYPE.SchemeMilestone + "_" + m_SelectedNode.NodeKey + "_" + m_SelectedNode.NodeKey + "_" + strIds[3] + "|" + strIds[0] + ":" + m_SelectedNode.ParentKey;
                nodeInfo.NodeText = m_DelinquencyMilestones_Node_Type;
                nodeInfo.ParentNodeId = m_SelectedNode.NodeId;
              
                // Unlike the Actions folder, this one carries the create-milestone menu, gated by
                // the add-milestone access code.
                result += AddCodeNode(nodeInfo, m_CreateMilestoneContextMenu, m_ADDMILESTONEACCESSCODE, NullDefault.StringDefault, m_DEFAULTACCESSCODE, "none");
            }

            return result;
        }

        /// <summary>
        /// Adds one milestone node under the selected Milestones folder. The node is keyed by
        /// MilestoneKey, and its ParentKey is the scheme key that the folder holds in its NodeKey.
        /// </summary>
        private Result AddDelinquencyMilestoneChildNode(object p_ObjDelinquency)
        {
            Result result = Result.Success;
            DELINQUENCY_NODE nodeInfo = new DELINQUENCY_NODE();
            string[] strIds = m_SelectedNode.NodeId.Split('_');

            if (strIds.Length > 0)
            {
                IDelinquencyMilestone objDelinquencyMilestone = (IDelinquencyMilestone)p_ObjDelinquency;
                nodeInfo.NodeId = DELINQUENCY_NODE_TYPE.Milestone + "_" + m_SelectedNode.NodeKey  + "_" + objDelinquencyMilestone.MilestoneKey  + "_" + strIds[3] + "|" + strIds[0] + ":" + m_SelectedNode.ParentKey;
                // Shows code and level together; code M1 at level 2 displays as 'M1(2)'.
                nodeInfo.NodeText = objDelinquencyMilestone.Code + "(" + objDelinquencyMilestone.Level + ")";
                nodeInfo.ParentNodeId = m_SelectedNode.NodeId;

                // Milestone nodes carry the open-milestone menu with its access code and the page
                // icon.
                result += AddCodeNode(nodeInfo, m_OpenMilestoneContextMenu, m_OPENMILESTONEACCESSCODE, NullDefault.StringDefault, m_DEFAULTACCESSCODE, "page");
            }

            return result;
        }


        /// <summary>
        /// Appends a context menu item to the node that posts back to the OnContextMenuClick
        /// handler. The item's own text is set as ServerRuleParameter, so that text reaches the
        /// handler, and ViewAccessId is set to the given access id.
        /// </summary>
        private void AddContextMenu(string p_MenuText, TreeNodeWeb p_Node, int p_iAccessID)
        {
            MenuCommand menuCommand = new MenuCommand(p_MenuText, "OnContextMenuClick");

            if (null != menuCommand)
            {
                menuCommand.ServerRuleParameter = p_MenuText;
                menuCommand.ViewAccessId = p_iAccessID;
                p_Node.ContextMenu.Add(menuCommand);
            }
        }

        /// <summary>
        /// Adds one group node under the selected node, keyed by the group's GroupKey. The group
        /// gets both its open menu and a create-scheme menu, each with its own access code, and a
        /// folder icon.
        /// </summary>
        private Result AddDelinquencySetupChildNode(object p_ObjDelinquency)
        {
            Result result = Result.Success;
            DELINQUENCY_NODE nodeInfo = new DELINQUENCY_NODE();
            if (result.IsSuccess)
            {
                IDelinquencyGroup objDelinquencyGroup = (IDelinquencyGroup)p_ObjDelinquency;
                string[] strIds = m_SelectedNode.NodeId.Split('_');
                if (strIds.Length > 0)
                {
                    // GroupKey is turned into text for the id; the rest of the id follows the same
                    // path rule as the scheme and milestone builders.
                    nodeInfo.NodeId = DELINQUENCY_NODE_TYPE.Group + "_" + m_SelectedNode.NodeKey  + "_" + objDelinquencyGroup.GroupKey.ToString() + "_" + strIds[3] + "|" + strIds[0] + ":" + m_SelectedNode.ParentKey;
                    nodeInfo.NodeText = objDelinquencyGroup.Code;
                    nodeInfo.ParentNodeId = m_SelectedNode.NodeId;

                    result += AddCodeNode(nodeInfo, m_OpenGroupContextMenu, m_OPENGROUPACCESSCODE, m_CreateSchemeContextMenu, m_ADDSCHEMEACCESSCODE, "folder");
                }  
            }
            return result;
        }

        /// <summary>
        /// Registers a component in CompList under the alias so later GetByID calls with that alias
        /// find it. A null component is skipped without reporting anything.
        /// </summary>
        private void AddToComplist(IComponent p_ObjDelinquency, string p_AliasName)
        {
            if (null != p_ObjDelinquency)
            {
                this.CompList.Add(p_ObjDelinquency, p_AliasName);
            }
        }

        /// <summary>
        /// Turns a failure code into feedback for the user. Duplicate key and changed record open a
        /// message box. Duplicate setup name, group, scheme or milestone code, and an exempted bill
        /// type, set a validation message on the field concerned. For the listed codes, the
        /// returned Result is that of showing the message.
        /// </summary>
        private Result CheckFailure(long p_Code, string p_Description)
        {
            Result result = Result.Success;

            if (p_Code == Errors.DUPLICATEKEY)
            {
                string strMsgDuplicatePrimaryKey = NullDefault.StringDefault;
                result += LoadLocalString(ref strMsgDuplicatePrimaryKey, "PRIMARYKeyViolation");
                result = OpenMessageBox(strMsgDuplicatePrimaryKey);
            }
            else if (p_Code == Errors.RECORDCHANGED)
            {
                string strRecordChanged = NullDefault.StringDefault;
                result += LoadLocalString(ref strRecordChanged, "RECORDChanged");
                result = OpenMessageBox(strRecordChanged);
            }
            else if (p_Code == Errors.DuplicateSetupName)
            {
                string strSetupName = NullDefault.StringDefault;
                result += LoadLocalString(ref strSetupName, "DUPLICATESetupName");
                // GetDecoratedName gives the page-level name of the control, so the message lands
                // on the setup name box.
                result = Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(m_SetupName), strSetupName));
            }
            else if (p_Code == Errors.DuplicateGroupCode)
            {
                string strGroupCode = NullDefault.StringDefault;
                result += LoadLocalString(ref strGroupCode, "DUPLICATEGroupCode");
                result = Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName("ebGroupKey"), strGroupCode));
            }
            else if (p_Code == Errors.DuplicateSchemeCode)
            {
                string strSchemeCode = NullDefault.StringDefault;
                result += LoadLocalString(ref strSchemeCode, "DUPLICATESchemeCode");
                result = Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName("ebSchemeKey"), strSchemeCode));
            }
            else if (p_Code == Errors.DuplicateMilestoneCode)
            {
                string strMilestoneCode = NullDefault.StringDefault;
                result += LoadLocalString(ref strMilestoneCode, "DUPLICATEMilestoneCode");
                result = Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName("ebMilestoneCode"), strMilestoneCode));
            }
            else if (p_Code == Errors.BILLTYPEINEXEMPTION)
            {
                string strBilltype = NullDefault.StringDefault;
                result += LoadLocalString(ref strBilltype, "EXEMPTEDBillType");
                result = Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName("ebBillType"), strBilltype));
            }
            else
            {
                // Codes not listed above are passed back as an Info-severity Result that carries
                // the caller's description.
                result = new Result(this, p_Code, ResultSeverity.Info, p_Description);
            }
            return result;
        }

        /// <summary>
        /// Saves the popup's context in state before opening it: ParentId, ChildId (the selected
        /// node's key), SelectedNodeId, and Action (the page mode). The Render...Page methods read
        /// Action back to choose between add and edit, so these values must be saved before
        /// OpenModalWindow runs. The window opens PagePath plus p_Page.
        /// </summary>
        private Result OpenDelinquencyPopup(string p_Page, int p_Width, int p_Height, string p_WindowTitle, string p_PageMode, string p_ParentId)
        {
            Result result = Result.Success;

            SaveStateValue("ParentId", p_ParentId);
            SaveStateValue("ChildId", m_SelectedNode.NodeKey);
            SaveStateValue("SelectedNodeId", m_SelectedNode.NodeId);
            SaveStateValue("Action", p_PageMode);

            result += OpenModalWindow(PagePath + p_Page, p_Width, p_Height, p_WindowTitle);

            return result;
        }
        /// <summary>
        /// Like the overload above, but first stores the milestone code under
        /// DecrementMilestoneCode. RenderDelinquencyMilestonePage copies that code into the
        /// decrement milestone box whenever the page is not in add mode.
        /// </summary>
        private Result OpenDelinquencyPopup(string p_Page, int p_Width, int p_Height, string p_WindowTitle, string p_PageMode, string p_ParentId, string p_MilestoneCode)
        {
            Result result = Result.Success;

            SaveStateValue("DecrementMilestoneCode", p_MilestoneCode);
            result += OpenDelinquencyPopup(p_Page, p_Width, p_Height, p_WindowTitle, p_PageMode, p_ParentId);

            return result;
        }

        /// <summary>
        /// Loads the collection registered as p_ComponentName for the milestone key saved under
        /// GridParentNodeID, then swaps the given user control into uccTypes. Each failing step
        /// adds an Info Result with its own code and local string: missing component, missing state
        /// value, failed property set, or failed load.
        /// </summary>
        private Result DisplayMilestoneGrid(string p_ComponentName, string p_UserControlName)
        {
            Result result = Result.Success;

            // The direct cast throws if the registered component is not a collection; a null
            // lookup result is reported below.
            IComponentCollection colCompList = (IComponentCollection)CompList.GetByID(p_ComponentName);


            if (null != colCompList)
            {
                object objDelinquencyMilestoneKey = GetStateValue("GridParentNodeID");
                if (null != objDelinquencyMilestoneKey)
                {
                    // The state value is converted to int before it becomes the collection's
                    // Milestone filter.
                    result += colCompList.SetProperty("Milestone", Converter.CastToInt(objDelinquencyMilestoneKey));
                    if (result.IsSuccess)
                    {
                        result += colCompList.Load();
                        // Only the notice collection gets its correspondence names patched.
                        if (result.IsSuccess && p_ComponentName == m_DelinquencyMSNoticeCollection)
                        {
                            foreach (IDelinquencyMSNotice objDelinquencyMsNotice in colCompList)
                            {
                                // A notice whose correspondence setup key is at or below
                                // CPSETKeyNotDefined, or whose name is empty, shows 'Not Defined'
                                // in the grid.
                                if (objDelinquencyMsNotice.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey <= (int)SandMSetupKeyValues.CPSETKeyNotDefined || objDelinquencyMsNotice.CorrespondenceProcessSetup.Name.Length <= 0)
                                {
                                    objDelinquencyMsNotice.CorrespondenceProcessSetup.Name = "Not Defined"; 
                                }
                            }
                        }
                        if (result.IsSuccess)
                        {
                            // The grid user control at PagePath plus p_UserControlName replaces
                            // the content of uccTypes only after the load succeeded.
                            result += SwapView("uccTypes", PagePath + p_UserControlName);
                        }
                        else
                        {
                            result += new Result(this, Errors.OBJECTISNULL, ResultSeverity.Info,
                                        LoadLocalString("DisplayMilestoneGridUnalbetoLoadObj"));
                        }
                    }
                    else
                    {
                        result += new Result(this, Errors.VALUENOTSET, ResultSeverity.Info,
                                        LoadLocalString("DisplayMilestoneGridUnabletoSetCollectionObj"));
                    }

                }
                else
                {
                    result += new Result(this, Errors.SQLFUNCTIONCALLFAILED, ResultSeverity.Info,
                                    LoadLocalString("DisplayMilestoneGridUnabletoRetrieveStateValue"));
                }
            }
            else
            {
                result += new Result(this, Errors.OBJECTISNULL, ResultSeverity.Info,
                                    LoadLocalString("DisplayMilestoneGridUnabletoLoadComponentObj"));
            }
            return result;
        }

        /// <summary>
        /// Shows the grid for one action type under a scheme. It first loads every milestone of the
        /// scheme whose key is the selected node's ParentKey and gathers their keys. It then
        /// reloads the action collection matching the selected node type for those keys, and
        /// finally swaps pageName into uccTypes.
        /// </summary>
        private Result DisplayActionGrid(string tableName, string pageName)
        {
            Result result = Result.Success;

            IDelinquencyMilestoneCollection objColDelinquencyMs = (IDelinquencyMilestoneCollection)this.CompList.GetByID(m_DelinquencyMilestoneCollection);

            // Convert.ToInt32 throws if ParentKey is not a number. If this load fails, nothing
            // below runs and its Result is returned.
            result += objColDelinquencyMs.LoadDelinquencyMilestoneByScheme(Convert.ToInt32(this.m_SelectedNode.ParentKey));

            if (result.IsSuccess)
            {
                ArrayList alObjMilestoneKeys = new ArrayList();

                // When the scheme has no milestones the key list stays empty, and
                // SetActionsInComplist then leaves the action collection cleared.
                if (!result.IsNoDataFound)
                {
                    foreach (IDelinquencyMilestone objDelinquencyMilestone in objColDelinquencyMs)
                    {
                        alObjMilestoneKeys.Add(objDelinquencyMilestone.MilestoneKey);
                    }
                }

                // Only one of these type checks can match, since NodeType holds a single value. A
                // type that matches none loads no action collection but still swaps the page.
                if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DAServiceRequest)
                {
                    result += SetActionsInComplist<IDelinquencyMSServiceRequestCollection>(m_DelinquencyMSServiceRequestCollection, alObjMilestoneKeys);
                }

                if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DAOneoffCharge)
                {
                    result += SetActionsInComplist<IDelinquencyMSOneoffChargeCollection>(m_DelinquencyMSOneoffChargeCollection, alObjMilestoneKeys);
                }
                if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DALog)
                {
                    result += SetActionsInComplist<IDelinquencyMSLogCollection>(m_DelinquencyMSLogCollection, alObjMilestoneKeys);
                }
                if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DANotice)
                {
                    result += SetActionsInComplist<IDelinquencyMSNoticeCollection>(m_DelinquencyMSNoticeCollection, alObjMilestoneKeys);
                    // The notice collection is fetched again after loading so that empty
                    // correspondence names can be patched, as in DisplayMilestoneGrid.
                    IDelinquencyMSNoticeCollection objColDelinquencyMsNotice = (IDelinquencyMSNoticeCollection)this.CompList.GetByID(m_DelinquencyMSNoticeCollection);

                    foreach (IDelinquencyMSNotice objDelinquencyMsNotice in objColDelinquencyMsNotice)
                    {
                        if (objDelinquencyMsNotice.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey <= (int)SandMSetupKeyValues.CPSETKeyNotDefined || objDelinquencyMsNotice.CorrespondenceProcessSetup.Name.Length <= 0)
                        {
                            objDelinquencyMsNotice.CorrespondenceProcessSetup.Name = "Not Defined";
                        }
                    }
                }
                if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DAAlert)
                {
                    result += SetActionsInComplist<IDelinquencyMSAlertCollection>(m_DelinquencyMSAlertCollection, alObjMilestoneKeys);
                }
                if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DADepositDemand)
                {
                    result += SetActionsInComplist<IDelinquencyMSDepositCollection>(m_DelinquencyMSDepositCollection, alObjMilestoneKeys);
                }
                if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DAOneoffPenalty)
                {
                    result += SetActionsInComplist<IDelinquencyMSOneoffPenaltyCollection>(m_DelinquencyMSOneoffPenaltyCollection, alObjMilestoneKeys);
                }
                if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DACreditRating)
                {
                    result += SetActionsInComplist<IDelinquencyMSCreditRateCollection>(DELINQUENCYMSCREDITRATE_COLLECTION, alObjMilestoneKeys);
                }

                // A failure in any earlier step skips the swap and adds the swap-failed Result to
                // the earlier ones.
                if (result.IsSuccess)
                {
                    result += SwapView("uccTypes", PagePath + pageName);
                }
                else
                {
                    result += new Result(this, Errors.SQLFUNCTIONCALLFAILED, ResultSeverity.Info,
                                        LoadLocalString("DisplayActionGridUnabletoSwapGridPage"));
                }
            }

            return result;
        }

        /// <summary>
        /// Loads into the collection registered under p_ComplistId the actions of the given milestones (none for an empty list).
        /// </summary>
        private Result SetActionsInComplist<T>(string p_ComplistId, ArrayList p_MilestoneKeys) where T : class, IComponentCollection
        {
            Result result = Result.Success;

            // The as-cast gives null both when the id is not registered and when the component is
            // of another type; both cases are reported as OBJECTISNULL.
            T colActions = this.CompList.GetByID(p_ComplistId) as T;
            if (null != colActions)
            {
                // Clearing first means the collection never keeps actions from an earlier load
                // when it is reused for another scheme.
                result += colActions.Clear();
                if (result.IsSuccess && p_MilestoneKeys.Count > 0)
                {
                    result += colActions.SetProperty("Milestone", p_MilestoneKeys);
                    // Load runs even if SetProperty failed; both Results are summed.
                    result += colActions.Load();
                }
            }
            else
            {
                result += new Result(this, Errors.OBJECTISNULL, ResultSeverity.Info,
                                    LoadLocalString("SetActionsInComplistUnabletoLoadComponentObj"));
            }

            return result;
        }

        /// <summary>
        /// Splits a node id into type, ParentKey and NodeKey, and rebuilds the parent's id from the
        /// path. An id without exactly four '_' parts leaves p_NodeInfo untouched and still returns
        /// Success. An unknown type name makes Enum.Parse throw, and a key containing '_' breaks
        /// the split.
        /// </summary>
        private Result ParseNode(string p_Node, ref DELINQUENCY_NODE p_NodeInfo)
        {
            Result result = Result.Success;

            string[] arrNode = p_Node.Split('_');
            if (arrNode.Length == 4)
            {
                p_NodeInfo.NodeType = (DELINQUENCY_NODE_TYPE)Enum.Parse(
                                                                typeof(DELINQUENCY_NODE_TYPE), arrNode[0]);
                p_NodeInfo.ParentKey = arrNode[1];
                p_NodeInfo.NodeKey = arrNode[2];
                p_NodeInfo.NodeId = p_Node;

                string strParentNodeId = NullDefault.StringDefault;
                // The last path step names the parent node's type and the parent's own ParentKey.
                string[] strParentNodeIds = arrNode[3].Split('|');
                if (strParentNodeIds.Length > 0)
                {
                    string[] strNodes = strParentNodeIds[strParentNodeIds.Length - 1].Split(':');
                    // Example: 'Scheme_7_20_0|Delinquency:1|Group:3' ends in the step Group:3, and
                    // its path has a '|' past index 0. The parent id is therefore
                    // 'Group_3_7_0|Delinquency:1': the parent's NodeKey is this node's ParentKey,
                    // and its path is this path without the last step.
                    if (arrNode[3].LastIndexOf('|') > 0)
                    {
                        strParentNodeId = strNodes[0] + "_" + strNodes[1] + "_" + arrNode[1] + "_" + arrNode[3].Substring(0, arrNode[3].LastIndexOf('|'));
                    }
                    else
                    {
                        // A one-step path such as 'Delinquency:1' gives a parent id ending in
                        // '_0', while a step without ':' such as '0' leaves ParentNodeId at
                        // StringDefault.
                        if (strNodes.Length > 1)
                        {
                            strParentNodeId = strNodes[0] + "_" + strNodes[1] + "_" + arrNode[1] + "_0";
                        }
                    }
                }
                p_NodeInfo.ParentNodeId = strParentNodeId;
            }

            return result;
        }

        /// <summary>
        /// Sets up the grid found by p_ControlName. The column at index 1 is hidden or shown by
        /// p_HideMilestoneColumn, and editing, adding and deleting are switched together by
        /// p_AllowEdit. A missing grid gives a Warning Result and nothing changes.
        /// </summary>
        private Result DisableGrid(string p_ControlName, bool p_AllowEdit, bool p_HideMilestoneColumn)
        {
            Result result = Result.Success;

            Grid gridTypes = (Grid)FindControl(p_ControlName);
            if (null != gridTypes)
            {
                gridTypes.Columns[1].HideAlways = p_HideMilestoneColumn;
                gridTypes.CanEdit = p_AllowEdit;
                gridTypes.CanAdd = p_AllowEdit;
                gridTypes.CanDelete = p_AllowEdit;
            }
            else
            {
                result += new Result(this, Errors.SQLFUNCTIONCALLFAILED, ResultSeverity.Warning,
                        LoadLocalString("DisableGridUnabletoFindGridControl"));
            }

            return result;
        }

        /// <summary>
        /// Prepares the setup edit page. The save button starts disabled, and the Action state
        /// value, trimmed and upper-cased, picks the mode. In add mode the setup name box is
        /// enabled; otherwise it is disabled for the setup whose name equals the localized
        /// OtherNodeText. A missing Action gives an Info Result.
        /// </summary>
        private Result RenderDelinquencySetupPage()
        {
            Result result = Welririx.Core.Result.Success;

            result += EnableNavigationButton("nbDelinquencySetup", "btnDelinquencySetupTypeSave", false);

            object objValue = GetStateValue("Action");

            if (null != objValue)
            {
                string strValue = Converter.CastToString(objValue).Trim().ToUpper();

                if (strValue.Equals("ADDDELINQUENCYSETUP"))
                {
                    result += EnableControl(m_SetupName, true);
                }
                else
                {

                    IDelinquencySetup objDelinquencySetup = CompList.GetByID(m_DELINQUENCYSETUP) as IDelinquencySetup;
                    // The setup is looked up in CompList; if it is not registered there, the name
                    // box is left as it is.
                    if (null != objDelinquencySetup && objDelinquencySetup.DelinquencySetupName == LoadLocalString("OtherNodeText"))
                    {
                        result += EnableControl(m_SetupName, false);
                    }

                }
            }
            else
            {
                result += new Result(this, Errors.VALUENOTSET, ResultSeverity.Info,
                                    LoadLocalString("RenderDelinquencyGroupPageUnabletoGetSessionValue"));
            }

            return result;
        }

        /// <summary>
        /// In add mode the group key box is enabled so a new code can be typed; in any other mode
        /// it is not touched. The save button is disabled only when no earlier step failed, and a
        /// missing Action gives an Info Result.
        /// </summary>
        private Result RenderDelinquencyGroupPage()
        {
            Welririx.Core.Result result = Result.Success;

            object objValue = GetStateValue("Action");

            if (null != objValue)
            {
                string strValue = Converter.CastToString(objValue).Trim().ToUpper();

                if (strValue.Equals("ADDDELINQUENCYGROUP"))
                {
                    result += EnableControl("ebGroupKey", true);
                }
            }
            else
            {
                result += new Result(this, Errors.VALUENOTSET, ResultSeverity.Info,
                                    LoadLocalString("RenderDelinquencyGroupPageUnabletoGetSessionValue"));
            }

            if (result.IsSuccess)
            {
                result += EnableNavigationButton("nbDelinquencyGroup", "btnDelinquencyGroupTypeSave", false);
            }

            return result;
        }
        /// <summary>
        /// Same pattern as the group page, with the scheme key box, the scheme save button, and the
        /// ADDDELINQUENCYSCHEME mode.
        /// </summary>
        private Result RenderDelinquencySchemePage()
        {
            Welririx.Core.Result result = Result.Success;

            object objValue = GetStateValue("Action");

            if (null != objValue)
            {
                string strValue = Converter.CastToString(objValue).Trim().ToUpper();

                if (strValue.Equals("ADDDELINQUENCYSCHEME"))
                {
                    result += EnableControl("ebSchemeKey", true);
                }
            }
            else
            {
                result += new Result(this, Errors.VALUENOTSET, ResultSeverity.Info,
                                    LoadLocalString("RenderDelinquencySchemePageUnabletoGetSessionValue"));
            }

            if (result.IsSuccess)
            {
                result += EnableNavigationButton("nbDelinquencyScheme", "btnDelinquencySchemeSave", false);
            }

            return result;
        }

        /// <summary>
        /// Add mode enables the code and level boxes and runs every dependent-control handler
        /// through LoadMilestoneControls. Any other mode fills the decrement milestone box with the
        /// DecrementMilestoneCode that OpenDelinquencyPopup saved.
        /// </summary>
        private Result RenderDelinquencyMilestonePage()
        {
            Welririx.Core.Result result = Result.Success;

            object objValue = GetStateValue("Action");

            if (null != objValue)
            {
                string strValue = Converter.CastToString(objValue).Trim().ToUpper();

                if (strValue.Equals("ADDDELINQUENCYMILESTONE"))
                {
                    result += EnableControl("ebMilestoneCode", true);
                    result += EnableControl("ebLevel", true);

                    result += LoadMilestoneControls();
                }
                else
                {
                    string strDecrementMilestoneCode = Converter.CastToString(GetStateValue("DecrementMilestoneCode")).Trim();
                    result += SetControlValue(GetDecoratedName("ebDecrementMilestone"), strDecrementMilestoneCode);
                }
            }
            else
            {
                result += new Result(this, Errors.VALUENOTSET, ResultSeverity.Info,
                                    LoadLocalString("RenderDelinquencyMilestonePageUnabletoGetSessionValue"));
            }

            return result;
        }

        /// <summary>
        /// Runs the eight OnSelect handlers in a fixed order for a new milestone page. Every
        /// handler runs even if an earlier one fails, and their Results are summed.
        /// </summary>
        private Result LoadMilestoneControls()
        {
            Result result = Result.Success;

            result += OnSelectDuration();
            result += OnSelectCreditPoint();
            result += OnSelectNextFormula();
            result += OnSelectReversePaymentFormula();
            result += OnSelectDecrementFormula();
            result += OnSelectAutoDecrementFormula();
            result += OnSelectResolveFormula();
            result += OnSelectResolutionCodeFormula();

            return result;
        }

        /// <summary>
        /// Returns the page-level name for a control id, or the raw id when GetDecoratedName gives
        /// null or empty.
        /// </summary>
        private string GetControlContainerId(string id)
        {
            string realControlNameFromWrappingContainer = GetDecoratedName(id);

            if (!string.IsNullOrEmpty(realControlNameFromWrappingContainer))
                return realControlNameFromWrappingContainer;
            return id;

        }

        /// <summary>
        /// Counts the stored children of the node named by p_NodeId, after parsing it. The root
        /// counts through DelinquencySetup.DelinquencySetupKey, a setup counts its groups, a group
        /// its schemes, and a Milestones folder counts the scheme's milestones by its ParentKey.
        /// Other types, including schemes, which always get their two folders, count as one child.
        /// </summary>
        private Result CheckforChildren(string p_NodeId)
        {
            Result result = Result.Success;

            int iCount = NullDefault.IntDefault;
            DELINQUENCY_NODE nodeInfo = new DELINQUENCY_NODE();

            result += ParseNode(p_NodeId, ref nodeInfo);

            if (result.IsSuccess)
            {
                if (nodeInfo.NodeType == DELINQUENCY_NODE_TYPE.DELTREEROOT)
                {
                    result += GetCountNumber("DelinquencySetup.DelinquencySetupKey",
                                              nodeInfo.NodeKey, out iCount);
                }
                else if (nodeInfo.NodeType == DELINQUENCY_NODE_TYPE.Delinquency)
                {
                    result += GetCountNumber("DelinquencyGroup.DelinquencySetup",
                                           nodeInfo.NodeKey, out iCount);
                }
                else if (nodeInfo.NodeType == DELINQUENCY_NODE_TYPE.Group)
                {
                    result += GetCountNumber("DelinquencyScheme.Group",
                                          nodeInfo.NodeKey, out iCount);
                }
                else if (nodeInfo.NodeType == DELINQUENCY_NODE_TYPE.SchemeMilestone)
                {
                    result += GetCountNumber("DelinquencyMilestone.Scheme",
                                          nodeInfo.ParentKey, out iCount);

                }
                else
                {
                    iCount = 1;

                }
            }

            if (result.IsSuccess)
            {
                // A count of zero or less gives a NOCHILDREN Warning; a failed parse or count
                // gives a SQLFUNCTIONCALLFAILED Warning instead.
                if (iCount <= 0)
                {
                    result += new Result(this, Errors.NOCHILDREN, ResultSeverity.Warning,
                            LoadLocalString("CheckforChildrenNoChildrenNode"));
                }
            }
            else
            {
                result += new Result(this, Errors.SQLFUNCTIONCALLFAILED, ResultSeverity.Warning,
                        LoadLocalString("CheckforChildrenErrorCheckingChildrenNode"));
            }

            return result;
        }

        /// <summary>
        /// Collects the distinct bill type keys used by the loaded delinquency setups, skipping
        /// BillTypeNotDefined. For example, setups with bill types 4, 4, 9 and not-defined give [4,
        /// 9]. The out list is always assigned, and stays empty when the collection cannot be
        /// created or loaded.
        /// </summary>
        private Result GetUsedBillTypes(out ArrayList p_alBillTypes)
        {
            Result result = Result.Success;
            ArrayList alBillTypes = new ArrayList();
            // A fresh collection is created from the moniker for the current user instead of being
            // taken from CompList.
            IDelinquencySetupCollection objDelinquencySetupCollection = (NewComponent(m_DELINQUENCYSETUPSMoniker, this.CurrentUser)) as IDelinquencySetupCollection;
            if (null != objDelinquencySetupCollection)
            {
                result += objDelinquencySetupCollection.Load();
                if (result.IsSuccess)
                {
                    int iBillTypeKey = NullDefault.IntDefault;
                    foreach (IDelinquencySetup objDelinquencySetup in objDelinquencySetupCollection)
                    {
                        iBillTypeKey = objDelinquencySetup.BillType.BillTypeKey;
                        if (!alBillTypes.Contains(iBillTypeKey) && iBillTypeKey != (int)SandMSetupKeyValues.BillTypeNotDefined)
                        {
                            alBillTypes.Add(iBillTypeKey);
                        }
                    }
                }
                else
                {
                    result += new Result(this, Errors.ERROR, ResultSeverity.Info,
                                        "DelinquencySetupCollection load FAILED in GetUsedBillTypes().");
                }
            }
            else
            {
                result += new Result(this, Errors.OBJECTISNULL, ResultSeverity.Info,
                                    "DelinquencySetupCollection component is NULL in GetUsedBillTypes().");
            }

            p_alBillTypes = alBillTypes;
            return result;
        }


        /// <summary>
        /// Adds the child nodes of the selected node according to its type. A scheme gets the
        /// Actions folder and then the Milestones folder; the other listed types go to their own
        /// loaders. Types not listed here add nothing and return Success.
        /// </summary>
        private Result LoadChildrenRule()
        {
            Result result = Result.Success;

            if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.DELTREEROOT)
            {
                result += LoadChildrenForRootNode();
            }
            else if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.Delinquency)
            {
                result += LoadChildrenForDelinquencySetup();
            }
            else if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.Group)
            {
                result += LoadChildrenForDelinquencyGroup();
            }
            else if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.Scheme)
            {              
                result += AddDelinquencySchemeActionNode();
                result += AddDelinquencySchemeMilestoneNode();
            }
            else if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.SchemeAction)
            {
                result += AddSchemeActionNodes();
            }
            else if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.SchemeMilestone)
            {
                result += LoadChildrenForDelinquencyMilestones();
            }
            else if (m_SelectedNode.NodeType == DELINQUENCY_NODE_TYPE.Milestone)
            {
                result += AddSchemeMilestoneNodes();
            }
            return result;
        }

        /// <summary>
        /// Reads a grid cell as int; null or empty text gives IntDefault, so a blank cell never
        /// reaches CastToInt.
        /// </summary>
        private int GetIntCellValue(object p_Value)
        {
            int intValue = NullDefault.IntDefault;

            if (p_Value != null && Converter.CastToString(p_Value).Length > 0)
            {
                intValue = Converter.CastToInt(p_Value);
            }

            return intValue;
        }

        /// <summary>
        /// A null cell gives StringDefault; any other value, including empty text, is converted as
        /// it is.
        /// </summary>
        private string GetStringCellValue(object p_Value)
        {
            string strValue = NullDefault.StringDefault;

            if (p_Value != null)
            {
                strValue = Converter.CastToString(p_Value);
            }

            return strValue;
        }

        /// <summary>
        /// Blank or null cells give BoolDefault; any other value goes through
        /// Converter.StringToBoolean on its text.
        /// </summary>
        private bool GetBooleanCellValue(object p_Value)
        {
            bool blnValue = NullDefault.BoolDefault;

            if (p_Value != null && Converter.CastToString(p_Value).Length > 0)
            {
                blnValue = Converter.StringToBoolean(Converter.CastToString(p_Value));
            }

            return blnValue;
        }

        #endregion
    }
}
