/*
 * Runs the delinquency setup screen: a tree of setup, groups, schemes and milestones, with action
 * grids backed by business components. SetDefaultValues creates an empty component of each
 * delinquency type for the current user and registers it under a short name. InitialLoad marks the
 * tree root as expandable when setup children exist, then renders the page named by the
 * CurrentPage state value; when a group page is shown with the UpdateDelinquencyMilestone action,
 * it also replays the milestone formula selections. InitialLoad for a named control parses the
 * selected tree node and sets the state of the matching grid by node type. OnConditionFormulaPopup
 * finds which action grid posted, stores that grid's formula column in the session under a key
 * unique to the view context, and opens the formula editor; OnConditionFormulaPopupClosed reads
 * and removes that key and writes the chosen formula back. CleanUpStateSettings clears the state
 * values these steps share.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Xml.XPath;
using System.Xml.Xsl;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Common;
using Welririx.Common.Constants;
using Welririx.Core.Search;
using Welririx.Core.Sorting;
using Welririx.Collections;
using Welririx.Database.Commands;
using Welririx.UI.Web;
using Welririx.FileTransfer;
using Welririx.Ledger;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;



using Welririx.CRM;

using Welririx.UI.WebControls;

namespace Welririx.Billing
{
    public partial class SetupDelinquencyApplet : Welririx.UI.Web.VisualApplet
    {
        #region Class Scope Declarations
        //Name space 
        private const string m_NameSpace = "Welririx.Billing.";
        private const string m_FamilyNAME = "Billing";//family name

        //Componenets 
        private const string m_DELINQUENCYSETUP = "DelinquencySetup";
        /// <summary>
        /// These short names are the keys passed to AddToComplist in SetDefaultValues.
        /// DelinquencySetup, DelinquencyGroup, DelinquencyScheme and DelinquencyMilestone are also
        /// the CurrentPage values that InitialLoad compares against to choose a detail page.
        /// </summary>
        private const string m_DELINQUENCYGROUP = "DelinquencyGroup";
        private const string m_DELINQUENCYGROUPS = "DelinquencyGroupCollection";
        private const string m_DELINQUENCYSCHEME = "DelinquencyScheme";
        private const string m_DELINQUENCYSCHEMES = "DelinquencySchemeCollection";
        private const string m_DELINQUENCYMILESTONE = "DelinquencyMilestone";
        private const string m_DelinquencyMilestoneCollection = "DelinquencyMilstoneCollection";
        private const string m_DelinquencyMSLogComp = "DelinquencyMSLog";
        private const string m_DelinquencyMSLogCollection = "DelinquencyMSLogCollection";

        private const string m_DelinquencyMSNoticeComp = "DelinquencyMSNotice";
        private const string m_DelinquencyMSNoticeCollection = "DelinquencyMSNoticeCollection";

        private const string m_DelinquencyMSOneoffChargeComp = "DelinquencyMSOneoffCharge";
        private const string m_DelinquencyMSOneoffChargeCollection = "DelinquencyMSOneoffChargeCollection";

        private const string m_DelinquencyMSServiceRequestComp = "DelinquencyMSServiceRequest";
        private const string m_DelinquencyMSServiceRequestCollection = "DelinquencyMSServiceRequestCollection";

        private const string m_DelinquencyMSAlertComp = "DelinquencyMSAlert";
        private const string m_DelinquencyMSAlertCollection = "DelinquencyMSAlertCollection";

        private const string m_BILLTYPEMoniker = "Welririx.Billing.BillType";

        private const string m_DelinquencyMSDepositChargeComp = "DelinquencyMSDeposit";
        private const string m_DelinquencyMSDepositCollection = "DelinquencyMSDepositCollection";

        private const string m_DelinquencyMSOneoffPenaltyComp = "DelinquencyMSPenalty";
        private const string m_DelinquencyMSOneoffPenaltyCollection = "DelinquencyMSOneoffPenaltyCollection";

        private const string DELINQUENCYMSCREDITRATE_COMP = "DelinquencyMSCreditRate";
        private const string DELINQUENCYMSCREDITRATE_COLLECTION = "DelinquencyMSCreditRateCollection";

        //Moniker list used in service/activity/time
        private const string m_DecrementMilestonePopupMoniker = "Welririx.Billing.SetupDelinquencyDecrementMilestoneApplet";
        /// <summary>
        /// Child applet opened by OnConditionFormulaPopup, with OnConditionFormulaPopupClosed
        /// registered as the callback for when it closes.
        /// </summary>
        private const string m_FormulaEditorPopupMoniker = "Welririx.Billing.SetupDelinquencyFormulaPopupApplet";

        /// <summary>
        /// Full monikers passed to ServerApplication.NewComponent in SetDefaultValues, each paired
        /// with one short component name above. The alert, notice, one-off charge, service request,
        /// deposit, one-off penalty and credit rate item monikers also become the component name
        /// handed to the formula editor popup.
        /// </summary>
        private const string m_DELINQUENCYSETUPMoniker = "Welririx.Billing.DelinquencySetup";
        private const string m_DELINQUENCYRESOLUTIONMoniker = "Welririx.Billing.DelinquencyResolution";
        private const string m_DELINQUENCYSETUPSMoniker = "Welririx.Billing.DelinquencySetupCollection";
        private const string m_DELINQUENCYGROUPMoniker = "Welririx.Billing.DelinquencyGroup";
        private const string m_DELINQUENCYGROUPSMoniker = "Welririx.Billing.DelinquencyGroupCollection";
        private const string m_DELINQUENCYSCHEMEMoniker = "Welririx.Billing.DelinquencyScheme";
        private const string m_DELINQUENCYSCHEMESMoniker = "Welririx.Billing.DelinquencySchemeCollection";
        private const string m_DELINQUENCYMILESTONEMoniker = "Welririx.Billing.DelinquencyMilestone";
        private const string m_DELINQUENCYMILESTONESMoniker = "Welririx.Billing.DelinquencyMilestoneCollection";
        private const string m_DELINQUENCYALERTMoniker = "Welririx.Billing.DelinquencyMSAlert";
        private const string m_DELINQUENCYALERTSMoniker = "Welririx.Billing.DelinquencyMSAlertCollection";
        private const string m_DELINQUENCYSERVICEREQUESTMoniker = "Welririx.Billing.DelinquencyMSServiceRequest";
        private const string m_DELINQUENCYSERVICEREQUESTSMoniker = "Welririx.Billing.DelinquencyMSServiceRequestCollection";
        private const string m_DELINQUENCYSERVICECHARGEMoniker = "Welririx.Billing.DelinquencyMSOneoffCharge";
        private const string m_DELINQUENCYSERVICECHARGESMoniker = "Welririx.Billing.DelinquencyMSOneoffChargeCollection";
        private const string m_DELINQUENCYNOTICEMoniker = "Welririx.Billing.DelinquencyMSNotice";
        private const string m_DELINQUENCYNOTICESMoniker = "Welririx.Billing.DelinquencyMSNoticeCollection";
        private const string m_DELINQUENCYLOGMoniker = "Welririx.Billing.DelinquencyMSLog";
        private const string m_DELINQUENCYLOGSMoniker = "Welririx.Billing.DelinquencyMSLogCollection";
        private const string m_ACCOUNTDELINQUENCYSMoniker = "Welririx.Billing.AccountDelinquencyCollection";
        private const string m_DELINQUENCYDEPOSITMoniker = "Welririx.Billing.DelinquencyMSDeposit";
        private const string m_DELINQUENCYDEPOSITSMoniker = "Welririx.Billing.DelinquencyMSDepositCollection";
        private const string m_DELINQUENCYONEOFFPENALTYMoniker = "Welririx.Billing.DelinquencyMSOneoffPenalty";
        private const string m_DELINQUENCYONEOFFPENALTIESMoniker = "Welririx.Billing.DelinquencyMSOneoffPenaltyCollection";
        private const string DELINQUENCYCREDITRATE_MONIKER = "Welririx.Billing.DelinquencyMSCreditRate";
        private const string DELINQUENCYCREDITRATES_MONIKER = "Welririx.Billing.DelinquencyMSCreditRateCollection";
        private const string m_LINEITEMSETUPMoniker = "Welririx.Billing.LineItemSetup";
        private const string m_SERVICEREQUESTTYPEMoniker = "Welririx.CRM.ServiceRequestType";
        private const string m_LINEITEMSETUPSMoniker = "Welririx.Billing.LineItemSetupCollection";

        private const string m_BILLTYPEPOPUPAPPLET_Moniker = "Welririx.Billing.TransactionLookupBillTypePopupApplet";
        private const string m_LINEITEMSearchAppletMoniker = "Welririx.Billing.LineItemSearchApplet";
        private const string m_REQUESTTYPELookApplet = "Welririx.CRM.RequestTypeLookupApplet";
        private const string m_CORRESPONDENCEPROCESSSETUPApplet = "Welririx.Core.Correspondence.CorrespondenceSetupApplet";
        //Global constants for nodes
        private const string m_Delinquency_Tree_Id = "trDelinquencySetupTree";
        private const string m_DelinquencySetup_Node_Id = "Setup_0_0_0";
        private const string m_DelinquencyActions_Node_Id = "NodeDelinquencyActions";
        private const string m_DelinquencyMilestones_Node_Id = "NodeDelinquencyMilestones";
        private const string m_DelinquencyActions_Node_Type = "Delinquency Actions";
        private const string m_DelinquencyMilestones_Node_Type = "Delinquency Milestones";
        private const string m_OpenGroupContextMenu = "Open Group";
        private const string m_CreateSchemeContextMenu = "Create Scheme";
        private const string m_OpenSchemeContextMenu = "Open Scheme";
        private const string m_CreateMilestoneContextMenu = "Create Milestone";
        private const string m_OpenMilestoneContextMenu = "Open Milestone";

        //Child node names 
        private const string m_ServiceRequestName = "Service Requests";
        private const string m_OneoffChargesName = "One-Off Charges";
        private const string m_AlertsName = "Alerts";
        private const string m_NoticesName = "Notices";
        private const string _CREDITRATING_NAME = "Credit Rating";
        private const string m_LogsName = "Logs";
        private const string m_DepositDemand = "Deposit Demand";
        private const string m_OneoffPenalty = "One-Off Penalty";
        private const string m_NOTEXISTSPROCESSTYPEKEY = "NotExistsProcessType";

        //PopUp Menu item 
        private const string m_OpenSetupContextMenu = "Open Delinquency Setup";
        private const string m_CreateGroupContextMenu = "Create Group";

        // The unhanlded accesscode address 
        private const int m_OPENDELINQUENCYACCESSCODE = 8570;
        private const int m_ADDGROUPACCESSCODE = 8568;
        private const int m_OPENGROUPACCESSCODE = 8569;
        private const int m_ADDSCHEMEACCESSCODE = 8565;
        private const int m_OPENSCHEMEACCESSCODE = 8566;
        private const int m_ADDMILESTONEACCESSCODE = 8563;
        private const int m_OPENMILESTONEACCESSCODE = 8564;
        private const int m_DEFAULTACCESSCODE = 0;

        private const string m_SetupName = "ebSetupName";
        private const string m_CreateSetupContextMenu = "Create Delinquency Setup";

        //Global constants
        private const string m_ebRESOLUTIONCODE = "ebResolutionCode";

        //Global constant view pages for controls
        //The starting page
        private const string m_DELINQUENCY_Page = "SetupDelinquency.aspx";

        //The milestone child pages for the contents 
        private const string m_CREDITPOINTFORMULA_Page = "SetupDelinquencyMS_CreditPointFormula.ascx";
        private const string m_MSALERT_Page = "SetupDelinquencyMS_Alert.ascx";
        private const string m_MSBLANK_Page = "SetupDelinquencyMS_Blank.ascx";
        private const string m_MSCREDITPOINTVALUE_Page = "SetupDelinquencyMS_CreditPointValue.ascx";
        private const string m_MSDURATIONFORMULA_Page = "SetupDelinquencyMS_DurationFormula.ascx";
        private const string m_DURATIONVALUE_Page = "SetupDelinquencyMS_DurationValue.ascx";
        private const string m_MSLOG_Page = "SetupDelinquencyMS_Log.ascx";
        private const string m_NEXTFORMULA_Page = "SetupDelinquencyMS_NextFormula.ascx";
        private const string m_NEXTVALUE_Page = "SetupDelinquencyMS_NextValue.ascx";
        private const string m_PAGE_VIEW_SETUP = "ManageDelinquencySetupSwap.ascx";
        private const string m_PAGE_VIEW_GROUP = "ManageDelinquencyGroupSwap.ascx";
        private const string m_PAGE_VIEW_SCHEME = "ManageDelinquencySchemeSwap.ascx";
        private const string m_PAGE_VIEW_MILESTONE = "ManageDelinquencyMilestoneSwap.ascx";
        private const string m_PAYMENTREVERSEFORMULA_Page = "SetupDelinquencyMS_PaymentReverseFormula.ascx";
        private const string m_PAYMENTREVERSEVALUE_Page = "SetupDelinquencyMS_PaymentReverseValue.ascx";
        private const string m_DECREMENTFORMULA_Page = "SetupDelinquencyMS_DecrementFormula.ascx";
        private const string m_DECREMENTVALUE_Page = "SetupDelinquencyMS_DecrementValue.ascx";
        private const string m_AUTODECREMENTFORMULA_Page = "SetupDelinquencyMS_AutoDecrementFormula.ascx";
        private const string m_AUTODECREMENTVALUE_Page = "SetupDelinquencyMS_AutoDecrementValue.ascx";

        private const string m_RESOLVEFORMULA_Page = "SetupDelinquencyMS_ResolveFormula.ascx";
        private const string m_RESOLVEVALUE_Page = "SetupDelinquencyMS_ResolveValue.ascx";

        private const string m_RESOLUTIONCODEFORMULA_Page = "SetupDelinquencyMS_ResolutionCodeFormula.ascx";
        private const string m_RESOLUTIONCODEVALUE_Page = "SetupDelinquencyMS_ResolutionCodeValue.ascx";
        private const string m_NOTICE_Page = "SetupDelinquencyMS_Notice.ascx";
        private const string m_SERVICECHARGE_Page = "SetupDelinquencyMS_OneoffCharge.ascx";
        private const string m_SERVICEREQUEST_Page = "SetupDelinquencyMS_ServiceRequest.ascx";
        private const string m_DEPOSITCHARGE_Page = "SetupDelinquencyMS_DepositDemand.ascx";
        private const string m_ONEOFFPENALTY_Page = "SetupDelinquencyMS_OneoffPenalty.ascx";

        //Plugin/Detail view content view pages
        private const string CREDITRATING_PAGE = "SetupDelinquencyMS_CreditRatingPage.ascx";

        //Node/View Children view pages
        private const string m_SETUP_Page = "ManageDelinquencySetup.aspx";
        private const string m_GROUP_Page = "ManageDelinquencyGroup.aspx";
        private const string m_SCHEME_Page = "ManageDelinquencyScheme.aspx";
        private const string m_MILESTONE_Page = "ManageDelinquencyMilestone.aspx";

        private const string m_COMMENT_Page = "SetupDelinquencyComments.ascx";
        private const string m_COMMENT_UserContainerControl = "uccComments";
        private const string m_ADDVIEWComment_Label = "lblAddViewComments";
        private const string m_CORRESPONDENCESETUPGridColumn = "gcCorrespondenceProcessSetup";
        #endregion  // Global Vars

        //global path variable for the application
        public DELINQUENCY_NODE m_SelectedNode;

        //  Init the view
        public override Result InitView()
        {
            Result l_Res = Result.Success;

            // Records the starting page in view state before the view is set, and
            // CleanUpStateSettings removes this key again. InitialLoad reads the same key but acts
            // only on the four component names, so this page name on its own renders no detail
            // page there.
            this.SaveStateValue("CurrentPage", m_DELINQUENCY_Page);
            //Only start initialization when there is no error
            if (l_Res.IsSuccess)
            {
                // Loads the view from PageUrl and adds its result to l_Res.
                l_Res += SetViewPage(this.PageUrl);
            }
            return l_Res;
        }

        /// <summary>
        /// Combines the base PagePath with the starting page; for a PagePath of Billing this yields
        /// Billing/SetupDelinquency.aspx.
        /// </summary>
        protected override string PageUrl
        {
            get { return this.PagePath + "/" + m_DELINQUENCY_Page; }
        }

        // All default value settings for applet should be put in this method
        protected override Result SetDefaultValues()
        {
            Result l_Res = Result.Success;

            // The base defaults run first. The delinquency components are created only when the
            // base step succeeds; otherwise the base failure is returned unchanged.
            l_Res = base.SetDefaultValues();
            if (l_Res.IsSuccess)
            {
                //Setup applet global vars for this applet
                IDelinquencySetup l_DelinquencySetup = (IDelinquencySetup)(ServerApplication.NewComponent(m_DELINQUENCYSETUPMoniker, null, this.CurrentUser));
                // Like the setup component above, each component is created empty (null second
                // argument) for the current user from its full moniker. The direct casts throw
                // InvalidCastException if a moniker yields a component of another type.
                IDelinquencyGroup l_DelinquencyGroup = (IDelinquencyGroup)(ServerApplication.NewComponent(m_DELINQUENCYGROUPMoniker, null, this.CurrentUser));
                IDelinquencyGroupCollection l_DelinquencyGroupCollection = (IDelinquencyGroupCollection)(ServerApplication.NewComponent(m_DELINQUENCYGROUPSMoniker, null, this.CurrentUser));
                IDelinquencyScheme l_DelinquencyScheme = (IDelinquencyScheme)(ServerApplication.NewComponent(m_DELINQUENCYSCHEMEMoniker, null, this.CurrentUser));
                IDelinquencySchemeCollection l_DelinquencySchemeCollection = (IDelinquencySchemeCollection)(ServerApplication.NewComponent(m_DELINQUENCYSCHEMESMoniker, null, this.CurrentUser));
                IDelinquencyMilestone l_DelinquencyMilestone = (IDelinquencyMilestone)(ServerApplication.NewComponent(m_DELINQUENCYMILESTONEMoniker, null, this.CurrentUser));
                IDelinquencyMilestoneCollection l_DelinquencyMilestoneCollection = (IDelinquencyMilestoneCollection)(ServerApplication.NewComponent(m_DELINQUENCYMILESTONESMoniker, null, this.CurrentUser));
                IDelinquencyMSLog l_DelinquencyMSLog = (IDelinquencyMSLog)(ServerApplication.NewComponent(m_DELINQUENCYLOGMoniker, null, this.CurrentUser));
                IDelinquencyMSLogCollection l_DelinquencyMSLogCollection = (IDelinquencyMSLogCollection)(ServerApplication.NewComponent(m_DELINQUENCYLOGSMoniker, null, this.CurrentUser));
                IDelinquencyMSNotice l_DelinquencyMSNotice = (IDelinquencyMSNotice)(ServerApplication.NewComponent(m_DELINQUENCYNOTICEMoniker, null, this.CurrentUser));
                IDelinquencyMSNoticeCollection l_DelinquencyMSNoticeCollection = (IDelinquencyMSNoticeCollection)(ServerApplication.NewComponent(m_DELINQUENCYNOTICESMoniker, null, this.CurrentUser));
                IDelinquencyMSOneoffCharge l_DelinquencyMSOneoffCharge = (IDelinquencyMSOneoffCharge)(ServerApplication.NewComponent(m_DELINQUENCYSERVICECHARGEMoniker, null, this.CurrentUser));
                IDelinquencyMSOneoffChargeCollection l_DelinquencyMSOneoffChargeCollection = (IDelinquencyMSOneoffChargeCollection)(ServerApplication.NewComponent(m_DELINQUENCYSERVICECHARGESMoniker, null, this.CurrentUser));
                IDelinquencyMSServiceRequestCollection l_DelinquencyMSRequestCollection = (IDelinquencyMSServiceRequestCollection)(ServerApplication.NewComponent(m_DELINQUENCYSERVICEREQUESTSMoniker, null, this.CurrentUser));
                IDelinquencyMSServiceRequest l_DelinquencyMSRequest = (IDelinquencyMSServiceRequest)(ServerApplication.NewComponent(m_DELINQUENCYSERVICEREQUESTMoniker, null, this.CurrentUser));
                IDelinquencyMSAlert l_DelinquencyMSAlert = (IDelinquencyMSAlert)(ServerApplication.NewComponent(m_DELINQUENCYALERTMoniker, null, this.CurrentUser));
                IDelinquencyMSAlertCollection l_DelinquencyMSAlertCollection = (IDelinquencyMSAlertCollection)(ServerApplication.NewComponent(m_DELINQUENCYALERTSMoniker, null, this.CurrentUser));
                IDelinquencyMSDeposit l_DelinquencyDepositCharge = (IDelinquencyMSDeposit)(ServerApplication.NewComponent(m_DELINQUENCYDEPOSITMoniker, null, this.CurrentUser));
                IDelinquencyMSDepositCollection l_DelinquencyDepositCharges = (IDelinquencyMSDepositCollection)(ServerApplication.NewComponent(m_DELINQUENCYDEPOSITSMoniker, null, this.CurrentUser));
                IDelinquencyMSOneoffPenalty l_DelinquencyOneoffPenalty = (IDelinquencyMSOneoffPenalty)(ServerApplication.NewComponent(m_DELINQUENCYONEOFFPENALTYMoniker, null, this.CurrentUser));
                IDelinquencyMSOneoffPenaltyCollection l_DelinquencyOneoffPenalties = (IDelinquencyMSOneoffPenaltyCollection)(ServerApplication.NewComponent(m_DELINQUENCYONEOFFPENALTIESMoniker, null, this.CurrentUser));
                IDelinquencyMSCreditRate l_DelinquencyCreditRate = (IDelinquencyMSCreditRate)(ServerApplication.NewComponent(DELINQUENCYCREDITRATE_MONIKER, null, this.CurrentUser));
                IDelinquencyMSCreditRateCollection l_DelinquencyCreditRates = (IDelinquencyMSCreditRateCollection)(ServerApplication.NewComponent(DELINQUENCYCREDITRATES_MONIKER, null, this.CurrentUser));

                // Registers each of the 23 created components, both the single items and their
                // collections, under its short name so other applet code can look it up by that
                // name. The name used here must match the name used for lookup.
                AddToComplist(l_DelinquencySetup, m_DELINQUENCYSETUP);
                AddToComplist(l_DelinquencyGroup, m_DELINQUENCYGROUP);
                AddToComplist(l_DelinquencyGroupCollection, m_DELINQUENCYGROUPS);
                AddToComplist(l_DelinquencyScheme, m_DELINQUENCYSCHEME);
                AddToComplist(l_DelinquencySchemeCollection, m_DELINQUENCYSCHEMES);
                AddToComplist(l_DelinquencyMilestone, m_DELINQUENCYMILESTONE);
                AddToComplist(l_DelinquencyMilestoneCollection, m_DelinquencyMilestoneCollection);
                AddToComplist(l_DelinquencyMSAlert, m_DelinquencyMSAlertComp);
                AddToComplist(l_DelinquencyMSAlertCollection, m_DelinquencyMSAlertCollection);
                AddToComplist(l_DelinquencyMSLog, m_DelinquencyMSLogComp);
                AddToComplist(l_DelinquencyMSLogCollection, m_DelinquencyMSLogCollection);
                AddToComplist(l_DelinquencyMSNotice, m_DelinquencyMSNoticeComp);
                AddToComplist(l_DelinquencyMSNoticeCollection, m_DelinquencyMSNoticeCollection);
                AddToComplist(l_DelinquencyMSOneoffChargeCollection, m_DelinquencyMSOneoffChargeCollection);
                AddToComplist(l_DelinquencyMSOneoffCharge, m_DelinquencyMSOneoffChargeComp);
                AddToComplist(l_DelinquencyMSRequestCollection, m_DelinquencyMSServiceRequestCollection);
                AddToComplist(l_DelinquencyMSRequest, m_DelinquencyMSServiceRequestComp);
                AddToComplist(l_DelinquencyDepositCharge, m_DelinquencyMSDepositChargeComp);
                AddToComplist(l_DelinquencyDepositCharges, m_DelinquencyMSDepositCollection);
                AddToComplist(l_DelinquencyOneoffPenalty, m_DelinquencyMSOneoffPenaltyComp);
                AddToComplist(l_DelinquencyOneoffPenalties, m_DelinquencyMSOneoffPenaltyCollection);
                AddToComplist(l_DelinquencyCreditRate, DELINQUENCYMSCREDITRATE_COMP);
                AddToComplist(l_DelinquencyCreditRates, DELINQUENCYMSCREDITRATE_COLLECTION);
            }
            return l_Res;
        }

        /// <summary>
        /// Builds the page on load in a fixed order: base work, tab title, tree expand marker, the
        /// detail page chosen by the CurrentPage state value, and finally CheckOtherNode. Each
        /// stage runs only while l_Res is still successful, so an early failure stops the rest and
        /// is the result returned.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result l_Res = Result.Success;

            l_Res = base.InitialLoad();
            //Set the tab title
            if (l_Res.IsSuccess)
            {
                // Sets the tab title to the fixed text Delinquency.
                l_Res += SetViewTabTitle("Delinquency");

            }

            // Need to check existance of child nodes 
            // and push the + sign accordingly

            if (l_Res.IsSuccess)
            {
                // FindControl returns null when the tree is not part of the current view; in that
                // case the expand marker step is skipped and no error is raised.
                Tree l_tree = (Tree)FindControl(m_Delinquency_Tree_Id);
                // Only the setup node is checked for children here. On success, the first child of
                // the root is flagged as possibly having children, so its children are loaded only
                // when the user expands it.
                if (l_tree != null && CheckforChildren("NODEDELINQUENCYSETUP").IsSuccess)
                {
                    (l_tree.RootNode.Children[0] as Node).MightHaveChildren = true;
                }

                //For those nodes that don't have child node , they are the hard links
                //between the applet and the control (VContext object --the datalink)
                //Other children will be processed upon the event that user click the + sign button
                object l_CurrentPage = GetStateValue("CurrentPage");
                // When CurrentPage has never been stored, or has been cleared, no detail page is
                // rendered.
                if (l_CurrentPage != null)
                {
                    string l_CurrentPageName = Converter.CastToString(l_CurrentPage);
                    // Only the four component names DelinquencySetup, DelinquencyGroup,
                    // DelinquencyScheme and DelinquencyMilestone select a page; any other value
                    // falls through with nothing rendered. The comparison is exact and
                    // case-sensitive.
                    if (l_CurrentPageName.Equals(m_DELINQUENCYSETUP))
                    {
                        l_Res += RenderDelinquencySetupPage();
                    }
                    else if (l_CurrentPageName.Equals(m_DELINQUENCYGROUP))
                    {
                        // Renders the group page. The Action handling below runs only if this
                        // render succeeded.
                        l_Res += RenderDelinquencyGroupPage();
                        if (l_Res.IsSuccess)
                        {
                            // The Action state value is checked only on the group page; for the
                            // other pages it is ignored.
                            object l_Action = GetStateValue("Action");
                            if (l_Action != null)
                            {
                                string l_ActionName = Converter.CastToString(l_Action);
                                // For UpdateDelinquencyMilestone, the eight formula selection
                                // handlers are replayed in this order. Each one runs even if an
                                // earlier one failed, and all their results are added into l_Res.
                                if (l_ActionName.Equals("UpdateDelinquencyMilestone"))
                                {
                                    l_Res += OnSelectDuration();
                                    l_Res += OnSelectCreditPoint();
                                    l_Res += OnSelectNextFormula();
                                    l_Res += OnSelectReversePaymentFormula();
                                    l_Res += OnSelectDecrementFormula();
                                    l_Res += OnSelectAutoDecrementFormula();
                                    l_Res += OnSelectResolutionCodeFormula();  
                                    l_Res += OnSelectResolveFormula();  

                                }
                            }
                        }
                    }
                    else if (l_CurrentPageName.Equals(m_DELINQUENCYSCHEME))
                    {
                        l_Res += RenderDelinquencySchemePage();
                    }
                    else if (l_CurrentPageName.Equals(m_DELINQUENCYMILESTONE))
                    {
                        l_Res += RenderDelinquencyMilestonePage();
                    }
                }
            }
            //Check the case that some activities still stay in otherActivities part 
            if (l_Res.IsSuccess)
            {
                // Runs only when every earlier stage succeeded.
                l_Res += CheckOtherNode();

            }

            return l_Res;
        }
        /// <summary>
        /// Clears the base state first, then each key this applet keeps. Among them are CurrentPage
        /// and Action, read by InitialLoad, and SelectedNodeName, read by InitialLoad(string).
        /// After this, a later InitialLoad finds no CurrentPage and renders no detail page.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // object list to clear the state values

            this.ClearStateValue("CurrentPage");
            this.ClearStateValue("Action");
            this.ClearStateValue("SelectedNodeId");
            this.ClearStateValue("SelectedNodeInfo");
            this.ClearStateValue("ParentId");
            this.ClearStateValue("DecrementMilestoneCode");
            this.ClearStateValue("HandlerKey");
            this.ClearStateValue("GridParentNodeID");
            this.ClearStateValue("RootNoodId");
            this.ClearStateValue("SourceId");
            this.ClearStateValue("SelectedNodeName");
            this.ClearStateValue("ChildId");
            this.ClearStateValue("DelinquencySetupBillTypes");
            this.ClearStateValue("SelectedNodeType");
        }
        /// <summary>
        /// Overload for a single control: it sets the state of the action grid that matches the
        /// selected tree node, using the node name kept in view state.
        /// </summary>
        protected override Result InitialLoad(string p_ControlName)
        {
            Result l_Res = Result.Success;

            // A null control name, or the tbDelinquency control, returns Success without touching
            // any grid.
            if (p_ControlName != null && !p_ControlName.Equals("tbDelinquency"))
            {
                //Update status of the enable for grids with associated system status
                //Get Node Information via state management
                string l_SelectedNodeName = Converter.CastToString(this.GetStateValue("SelectedNodeName"));

                //Parse this selected node and store it onto the member variable selected node
                l_Res += ParseNode(l_SelectedNodeName, ref m_SelectedNode);
                // ParseNode fills the public m_SelectedNode field by ref from the SelectedNodeName
                // state value. Its NodeType picks the grid only when parsing succeeded.
                if (l_Res.IsSuccess)
                {
                    // DA node types call DisableGrid with both flags false, and ML node types call
                    // it with both flags true on the same grid; for example, DAAlert and MLAlert
                    // both target gridMSAlert. Node types not listed leave every grid as it is.
                    switch (m_SelectedNode.NodeType)
                    {
                        case DELINQUENCY_NODE_TYPE.DAServiceRequest:
                            l_Res += DisableGrid("grdServiceRequest", false, false);
                            break;
                        case DELINQUENCY_NODE_TYPE.DAOneoffCharge:
                            l_Res += DisableGrid("grdOneoffCharge", false, false);
                            break;
                        case DELINQUENCY_NODE_TYPE.DAAlert:
                            l_Res += DisableGrid("gridMSAlert", false, false);
                            break;
                        case DELINQUENCY_NODE_TYPE.DALog:
                            l_Res += DisableGrid("grdMSLogs", false, false);
                            break;
                        case DELINQUENCY_NODE_TYPE.DANotice:
                            l_Res += DisableGrid("grdMSNotice", false, false);
                            break;
                        case DELINQUENCY_NODE_TYPE.DADepositDemand:
                            l_Res += DisableGrid("grdDepositCharge", false, false);
                            break;
                        case DELINQUENCY_NODE_TYPE.DAOneoffPenalty:
                            l_Res += DisableGrid("grdOneoffPenalty", false, false);
                            break;
                        case DELINQUENCY_NODE_TYPE.DACreditRating:
                            l_Res += DisableGrid("grdCreditRate", false, false);
                            break;

                        // Same eight grids as the DA cases above, here with both flags true.
                        case DELINQUENCY_NODE_TYPE.MLServiceRequest:
                            l_Res += DisableGrid("grdServiceRequest", true, true);
                            break;
                        case DELINQUENCY_NODE_TYPE.MLOneoffCharge:
                            l_Res += DisableGrid("grdOneoffCharge", true, true);
                            break;
                        case DELINQUENCY_NODE_TYPE.MLLog:
                            l_Res += DisableGrid("grdMSLogs", true, true);
                            break;
                        case DELINQUENCY_NODE_TYPE.MLNotice:
                            l_Res += DisableGrid("grdMSNotice", true, true);
                            break;
                        case DELINQUENCY_NODE_TYPE.MLAlert:
                            l_Res += DisableGrid("gridMSAlert", true, true);
                            break;
                        case DELINQUENCY_NODE_TYPE.MLDepositDemand:
                            l_Res += DisableGrid("grdDepositCharge", true, true);
                            break;
                        case DELINQUENCY_NODE_TYPE.MLOneoffPenalty:
                            l_Res += DisableGrid("grdOneoffPenalty", true, true);
                            break;
                        case DELINQUENCY_NODE_TYPE.MLCreditRating:
                            l_Res += DisableGrid("grdCreditRate", true, true);
                            break;

                    }

                }
            }

            return l_Res;
        }

        #region Condition formula popup

        /// <summary>
        ///  Reated to the conditional events
        /// </summary>
        /// <returns></returns>
        public Result OnConditionFormulaPopup()
        {
            Result l_Res = Result.Success;
            // The component name and formula column start as the platform's default string, and
            // keep that value when no posted control matches a known grid.
            string l_ComponentName = Welririx.Core.Business.NullDefault.StringDefault;
            // The same formula parameter is passed to the editor for every grid type.
            string l_FormulaParameter = "ConditionFormula";
            string l_FormulaLogGridName = Welririx.Core.Business.NullDefault.StringDefault;

            try
            {
                // With no VContext, nothing is opened and Success is returned.
                if (this.VContext != null)
                {
                    //retrieve the objects from VContext to find the current source grid 
                    IEnumerator v = this.VContext.ControlValues.Keys.GetEnumerator();
                    string l_CurrentKey = Welririx.Core.Business.NullDefault.StringDefault;
                    // Walks the posted control keys in the order their enumerator yields them.
                    // Each key is matched by suffix, so any prefix in front of the grid id is
                    // ignored.
                    while (v.MoveNext())
                    {
                        // Each key is converted to a string before the suffix tests.
                        l_CurrentKey = v.Current.ToString();
                        //Determine the current node that is paased in and map the nodes to components/children
                        if (l_CurrentKey.EndsWith("grdMSNotice"))
                        {
                            // Suffixes are tried in this order and the first match wins for a key.
                            // For example, a key ending in grdOneoffCharge selects the one-off
                            // charge moniker and the gcOneoffChargeConditionalFormula column.
                            l_ComponentName = m_DELINQUENCYNOTICEMoniker;
                            l_FormulaLogGridName = "gcNoticeConditionFormula";
                        }
                        else
                            if (l_CurrentKey.EndsWith("grdOneoffCharge"))
                            {
                                l_ComponentName = m_DELINQUENCYSERVICECHARGEMoniker;
                                l_FormulaLogGridName = "gcOneoffChargeConditionalFormula";
                            }
                            else
                                if (l_CurrentKey.EndsWith("grdDepositCharge"))
                                {
                                    l_ComponentName = m_DELINQUENCYDEPOSITMoniker;
                                    l_FormulaLogGridName = "gcDepositConditionalFormula";
                                }
                                else
                                    if (l_CurrentKey.EndsWith("grdServiceRequest"))
                                    {
                                        l_ComponentName = m_DELINQUENCYSERVICEREQUESTMoniker;
                                        l_FormulaLogGridName = "gcRequestConditionalFormula";
                                    }
                                    else
                                        if (l_CurrentKey.EndsWith("gridMSAlert"))
                                        {
                                            l_ComponentName = m_DELINQUENCYALERTMoniker;
                                            l_FormulaLogGridName = "gcAlertConditionFormula";
                                        }
                                        else
                                            if (l_CurrentKey.EndsWith("grdOneoffPenalty"))
                                            {
                                                l_ComponentName = m_DELINQUENCYONEOFFPENALTYMoniker;
                                                l_FormulaLogGridName = "gcOneoffPenaltyConditionalFormula";
                                            }
                                            else if (l_CurrentKey.EndsWith("grdCreditRate"))
                                            {
                                                l_ComponentName = DELINQUENCYCREDITRATE_MONIKER;
                                                l_FormulaLogGridName = "gcCreditRatingConditionalFormula";
                                            }


                        //If the formula log grid name has been found and it is not an empty
                        //call make aself define method to find the selected record 
                        if (!l_FormulaLogGridName.Equals(Welririx.Core.Business.NullDefault.StringDefault))
                        {
                            // The matched column name is stored in the session under
                            // SessionPopupSource for the close callback to read. The loop then
                            // stops at this first matching key, so if several known grids are
                            // posted, the one enumerated first wins.
                            this.VContext.Session[SessionPopupSource] = l_FormulaLogGridName;
                            break;

                        }//If the FormulaLogGridName is not equal to the default - found the component name and the formula parameter 

                    }//End of the Node-Component matching and mapping based on members of session 

                    // The editor opens with the matched component name and the fixed title Formula
                    // Popup. When no key matched, it still opens, but with the default component
                    // name and no session entry stored.
                    l_Res += CallChildApplet(m_FormulaEditorPopupMoniker, new EventDelegate(OnConditionFormulaPopupClosed),
                                            l_ComponentName, l_FormulaParameter, "Formula Popup", 0, 0, 0);
                } //End of the VContext not null
            }
            catch (Exception l_Exception)
            {
                // Any exception becomes an UnHandledException error result instead of propagating.
                // A session entry stored before the exception stays in place.
                l_Res += new Result(this, ResultCodesApplet.UnHandledException, (ResultSeverity)Severity.Error,
                                "Unhandled exception occurred in OnConditionFormulaPopup method", l_Exception);
            }
            return l_Res;
        }

        /// <summary>
        /// Callback for the formula editor popup. p_SelectedRecord carries a GridState as its first
        /// element. It writes the chosen formula into the column that OnConditionFormulaPopup
        /// recorded in the session.
        /// </summary>
        public Result OnConditionFormulaPopupClosed(params object[] p_SelectedRecord)
        {
            //Basic local declarations 
            Result l_Res = Result.Success;
            string l_VmodelStateKey = Welririx.Core.Business.NullDefault.StringDefault;

            //Retrieve the vmodel state key value to determine the current grid view type
            if (this.VContext.Session[SessionPopupSource] != null)
            {
                // The source column is read and removed at once, so the entry is used up even when
                // the checks below then report an error. Without an entry, the column name stays
                // the default string.
                l_VmodelStateKey = (string)this.VContext.Session[SessionPopupSource];
                this.VContext.Session.Remove(SessionPopupSource);
            }

            //VERY IMPORTANT 
            if (p_SelectedRecord != null)
            {
                //Always make sure the count larger than 0 to avoid exception
                if (p_SelectedRecord.Length > 0)
                {
                    // Only the first element is used, and it must be a GridState or the cast
                    // throws. An empty array skips this whole block and returns Success with no
                    // error; a null element gives the unable-to-get-records error.
                    GridState l_CurGrid = (GridState)p_SelectedRecord[0];
                    if (l_CurGrid != null)
                    {
                        // The selected key is converted to a string and then to an int, and only
                        // keys above 1 are accepted. For example, a selected key of "7" becomes 7
                        // and is stored, while a key of 1 gives the unable-to-get-formula-key
                        // error.
                        int l_FormulaKey = Converter.CastToInt(Converter.CastToString(l_CurGrid.SelectedKey));
                        if (l_FormulaKey > 1)
                        {
                            // Passes the source column name, the dispName cell of the first
                            // selected row as display text, and the numeric formula key.
                            l_Res += SetConditionFormulaKey(l_VmodelStateKey, Converter.CastToString(l_CurGrid.SelectedRows[0].Cells["dispName"].Value), l_FormulaKey);
                        }
                        else
                        {
                            l_Res += new Result(this, ResultCodesApplet.FAILOperation, (ResultSeverity)Severity.Error, LoadLocalString("OnFormulaPopupClosedUnabletoGetFormulaKey"));
                        }
                    }
                    else
                    {
                        l_Res += new Result(this, ResultCodesApplet.FAILOperation, (ResultSeverity)Severity.Error, LoadLocalString("OnFormulaPopupClosedUnabletoGetRecords"));
                    }
                }
            }
            else
            {
                // A null argument array gives the same unable-to-get-records error as a null grid
                // state.
                l_Res += new Result(this, ResultCodesApplet.FAILOperation, (ResultSeverity)Severity.Error, LoadLocalString("OnFormulaPopupClosedUnabletoGetRecords"));
            }
            return l_Res;
        }

        protected string SessionPopupSource
        {
            // Builds the key from the VContext instance id plus _SOURCE, so each view context
            // keeps its own source entry. Both popup methods must read and write through this
            // property to find the same entry.
            get { return this.VContext.InstanceId + "_SOURCE"; }
        }
        #endregion//End of conditon formul ainit handler 
    }//End of the class 
}//End of name space
