/*
 * Drives the delinquency setup tree through a fresh test Session per test. It builds setups,
 * groups, schemes, milestones and logs, expands nodes and compares what a user would see (text,
 * "+" and context menus), then clicks nodes and checks which view each container shows and what
 * the loaded grids hold and allow. Fixture helpers write directly through the Billing components
 * (AddLog, AddFormula) or read the Database tables (MilestoneKey), so the tree and grids are
 * checked against records the UI did not create.
 */
using System.Collections.Generic;
using System.Linq;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Xunit;

namespace DelinquencySetup.Tests
{
    /// <summary>Browse the delinquency tree (OnExpandNode) and view its records (OnClickNode).</summary>
    public class BrowseTreeTests
    {
        /// <summary>
        /// The seven folders expected, in this order, under both a scheme's "Delinquency Actions"
        /// node and a milestone node. They are compared with Describe output, so none of them may
        /// carry a "+" or a menu.
        /// </summary>
        private static readonly string[] s_ActionKinds = { "Service Requests", "One-Off Charges", "Alerts", "Notices", "Logs", "One-Off Penalty", "Credit Rating" };

        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts from its own
        /// Session.
        /// </summary>
        private readonly Session m_Session = new Session();

        /// <summary>A node as the user sees it: text, "+" when expandable, its menus.</summary>
        private static string Describe(TreeNodeWeb p_Node)
        {
            // Example: expandable G1 with two menus gives "G1 + [Open Group] [Create Scheme]", and
            // a leaf without menus gives just its text.
            return p_Node.Text + (p_Node.MightHaveChildren ? " +" : "") + string.Concat(p_Node.ContextMenu.Select(m => " [" + m.Text + "]"));
        }

        /// <summary>
        /// Keeps the order in which Expand returns the children, so the assertions also check the
        /// listing order.
        /// </summary>
        private string[] ExpandAndDescribe(string p_NodeId)
        {
            return m_Session.Expand(p_NodeId).Select(Describe).ToArray();
        }

        /// <summary>
        /// Single throws when no milestone or several milestones have the code, so the codes in the
        /// fixtures must be unique.
        /// </summary>
        private static int MilestoneKey(string p_Code)
        {
            return Database.Current.Table("DelinquencyMilestone").Records.Single(r => (string)r["Code"] == p_Code).Key;
        }

        /// <summary>A log row of a milestone, put in through the Billing components.</summary>
        private static void AddLog(string p_MilestoneCode, string p_LogCode)
        {
            // The log type is added first because the log row refers to its primary key. The
            // asserts make a failed Add stop the test here.
            LogType l_Type = new LogType { Code = p_LogCode };
            Assert.True(l_Type.Add().IsSuccess);
            DelinquencyMSLog l_Log = new DelinquencyMSLog { PerformOn = PerformDMSActionType.Entry };
            l_Log.Milestone.MilestoneKey = MilestoneKey(p_MilestoneCode);
            l_Log.LogType.PrimaryKey = l_Type.PrimaryKey;
            Assert.True(l_Log.Add().IsSuccess);
        }

        /// <summary>
        /// North(3) / G1(2) / S1(2) with M1(2, level 1), M2(3, level 2) and S2(3) with M3(4): keys differ from level to level.
        /// Returns the scheme nodes S1, S2; logs: M1 "L1", "L3"; M2 "L2"; M3 "L4".
        /// </summary>
        private string[] TwoSchemes()
        {
            // Yields North/G1/S1 with milestone M1 at level 1; the chain below walks to G1 by node
            // text.
            m_Session.CreateMilestoneTree();
            string l_Group = m_Session.Child(m_Session.Child(Session.Root, "North"), "G1");
            string l_S1 = m_Session.Child(l_Group, "S1");
            // The number is the milestone level, which shows in the node text, so this node reads
            // "M2(2)".
            m_Session.CreateMilestone(l_S1, "M2", 2);
            string l_S2 = m_Session.CreateScheme(l_Group, "S2");
            m_Session.CreateMilestone(l_S2, "M3", 1);
            // Logs are added interleaved (M1, M2, M1). The scheme grid test therefore expects rows
            // in this insertion order, M1, M2, M1, rather than grouped by milestone.
            AddLog("M1", "L1");
            AddLog("M2", "L2");
            AddLog("M1", "L3");
            AddLog("M3", "L4");
            return new[] { l_S1, l_S2 };
        }

        /// <summary>
        /// The milestone text carries its level in parentheses, e.g. "M1(1)", so callers pass that
        /// form.
        /// </summary>
        private string Milestone(string p_SchemeNode, string p_Text)
        {
            return m_Session.Child(m_Session.Child(p_SchemeNode, "Delinquency Milestones"), p_Text);
        }

        /// <summary>
        /// The name of the view currently loaded in the container, read to see what a click swapped
        /// in.
        /// </summary>
        private string ViewIn(string p_Container)
        {
            return ((UserControlContainer)m_Session.Host.Find(p_Container)).ViewName;
        }

        /// <summary>
        /// Asserting the click first makes a failed click fail here, not later on a missing or
        /// wrong grid.
        /// </summary>
        private Grid ClickGrid(string p_NodeId, string p_GridId)
        {
            Assert.True(m_Session.Click(p_NodeId).IsSuccess);
            return (Grid)m_Session.Host.Find(p_GridId);
        }

        /// <summary>
        /// One value per row, in row order, so assertions also fix the order of the grid rows.
        /// </summary>
        private static IEnumerable<object> Column(Grid p_Grid, string p_ColumnId)
        {
            return p_Grid.State.Rows.Select(r => r.Cells[p_ColumnId].Value);
        }

        [Fact]
        public void Browsing_the_tree_lists_each_level_with_its_menus_and_plus_signs()
        {
            // The returned node is milestone M1, whose expansion is checked against the action
            // folders at the end.
            string l_Milestone = m_Session.CreateMilestoneTree();
            m_Session.CreateSetup("East");

            // East has no groups, so it shows no "+" even though it still offers both menus.
            Assert.Equal(new[] { "North + [Open Delinquency Setup] [Create Group]", "East [Open Delinquency Setup] [Create Group]",
                "Other [Open Delinquency Setup] [Create Group]" }, ExpandAndDescribe(Session.Root));
            Assert.Equal(new[] { "G1 + [Open Group] [Create Scheme]" }, ExpandAndDescribe(m_Session.Child(Session.Root, "North")));
            string l_Group = m_Session.Child(m_Session.Child(Session.Root, "North"), "G1");
            Assert.Equal(new[] { "S1 + [Open Scheme]" }, ExpandAndDescribe(l_Group));
            string l_Scheme = m_Session.Child(l_Group, "S1");
            Assert.Equal(new[] { "Delinquency Actions +", "Delinquency Milestones + [Create Milestone]" }, ExpandAndDescribe(l_Scheme));
            Assert.Equal(s_ActionKinds, ExpandAndDescribe(m_Session.Child(l_Scheme, "Delinquency Actions")));
            Assert.Equal(new[] { "M1(1) + [Open Milestone]" }, ExpandAndDescribe(m_Session.Child(l_Scheme, "Delinquency Milestones")));
            Assert.Equal(s_ActionKinds, ExpandAndDescribe(l_Milestone));
            // Browsing a full tree must not raise any message box.
            Assert.Empty(m_Session.Host.Messages);
        }

        [Fact]
        public void Node_ids_carry_the_parent_key_the_node_key_and_the_path_to_the_root()
        {
            string l_S2 = TwoSchemes()[1];
            // Every id below the group shares this path. Each step down appends the kind of the
            // node just left and that node's own parent key.
            string l_Path = "Setup:0|Delinquency:0|Group:3";

            // Format is kind_parentKey_nodeKey_path: North is a Delinquency node under parent key
            // 0, with key 3, below Setup:0.
            Assert.Equal("Delinquency_0_3_Setup:0", m_Session.Child(Session.Root, "North"));
            // G1 keeps North's key 3 as its parent key, has key 2, and its path gains
            // "Delinquency:0", North's kind with North's parent key.
            Assert.Equal("Group_3_2_Setup:0|Delinquency:0", m_Session.Child("Delinquency_0_3_Setup:0", "G1"));
            Assert.Equal("Scheme_2_3_" + l_Path, l_S2);
            Assert.Equal("SchemeAction_3_3_" + l_Path + "|Scheme:2", m_Session.Child(l_S2, "Delinquency Actions"));
            Assert.Equal("DALog_3_4_" + l_Path + "|Scheme:2|SchemeAction:3", m_Session.Child(m_Session.Child(l_S2, "Delinquency Actions"), "Logs"));
            Assert.Equal("SchemeMilestone_3_3_" + l_Path + "|Scheme:2", m_Session.Child(l_S2, "Delinquency Milestones"));
            string l_M3 = Milestone(l_S2, "M3(1)");
            // M3 has key 4 under scheme key 3. Its path adds the milestones folder as
            // "SchemeMilestone:3", taken from that folder's parent key.
            Assert.Equal("Milestone_3_4_" + l_Path + "|Scheme:2|SchemeMilestone:3", l_M3);
            // The Logs node's parent key is the milestone key 4, and the path gains "Milestone:3",
            // the milestone's kind and its parent key.
            Assert.Equal("MLLog_4_4_" + l_Path + "|Scheme:2|SchemeMilestone:3|Milestone:3", m_Session.Child(l_M3, "Logs"));
        }

        [Fact]
        public void An_empty_level_has_no_plus_sign_and_expanding_it_shows_NoDataFound()
        {
            m_Session.CreateSetup("East");
            string l_North = m_Session.CreateSetup("North");
            m_Session.CreateGroup(l_North, "G1");
            string l_Scheme = m_Session.CreateScheme(m_Session.CreateGroup(l_North, "G2"), "S1");

            // Gathers the nodes of three levels by text. Duplicate texts would make ToDictionary
            // throw, which the distinct names here avoid.
            Dictionary<string, TreeNodeWeb> l_Nodes = m_Session.Expand(Session.Root).Concat(m_Session.Expand(l_North))
                .Concat(m_Session.Expand(l_Scheme)).ToDictionary(n => n.Text);
            foreach (string l_Empty in new[] { "East", "G1", "Delinquency Milestones" })
            {
                Assert.False(l_Nodes[l_Empty].MightHaveChildren, l_Empty);
                Assert.Empty(m_Session.Expand(l_Nodes[l_Empty].ID));
                // After each expansion exactly one message is expected, so messages from an
                // earlier expansion must not remain.
                Assert.Equal(new[] { "No data found." }, m_Session.Host.Messages);
            }
            // G2 holds scheme S1 and so, unlike empty G1, keeps its "+".
            Assert.True(l_Nodes["G2"].MightHaveChildren);
        }

        [Fact]
        public void Without_the_Utility_Billing_licence_no_Deposit_Demand_node_is_listed_yet_its_grids_open_behind_the_check()
        {
            string l_Milestone = m_Session.CreateMilestoneTree();
            // Walks root, North, G1, S1 to the scheme's actions folder by node text.
            string l_Actions = m_Session.Child(m_Session.Child(m_Session.Child(m_Session.Child(Session.Root, "North"), "G1"), "S1"), "Delinquency Actions");
            Assert.DoesNotContain("Deposit Demand", m_Session.Expand(l_Actions).Select(n => n.Text));
            Assert.DoesNotContain("Deposit Demand", m_Session.Expand(l_Milestone).Select(n => n.Text));

            // The count 4 splits the Logs id into kind, parent key, node key and path, keeping any
            // further '_' inside the path. A Deposit Demand id is then built with the same parent
            // key and path.
            string[] l_Log = m_Session.Child(l_Milestone, "Logs").Split(new[] { '_' }, 4);
            Grid l_Grid = ClickGrid("MLDepositDemand_" + l_Log[1] + "_5_" + l_Log[3], "grdDepositCharge");
            Assert.Equal("SetupDelinquencyMS_DepositDemand.ascx", ViewIn("uccTypes"));
            // At milestone level the deposit charge grid opens with add, edit and delete allowed.
            Assert.True(l_Grid.CanAdd && l_Grid.CanEdit && l_Grid.CanDelete);

            l_Log = m_Session.Child(l_Actions, "Logs").Split(new[] { '_' }, 4);
            l_Grid = ClickGrid("DADepositDemand_" + l_Log[1] + "_5_" + l_Log[3], "grdDepositCharge");
            // The scheme-level variant opens the same grid read-only.
            Assert.False(l_Grid.CanAdd || l_Grid.CanEdit || l_Grid.CanDelete);
        }

        [Fact]
        public void Clicking_a_setup_group_scheme_or_milestone_shows_its_record_in_uccTypes()
        {
            string[] l_Schemes = TwoSchemes();
            string l_North = m_Session.Child(Session.Root, "North");

            Assert.True(m_Session.Click(l_North).IsSuccess);
            Assert.Equal("ManageDelinquencySetupSwap.ascx", ViewIn("uccTypes"));
            Assert.Equal("North", m_Session.Host.Value("ebSetupName"));
            // The bill type grid is disabled on the setup view.
            Assert.False(m_Session.Host.Find("gdBillType").Enabled);

            Assert.True(m_Session.Click(m_Session.Child(l_North, "G1")).IsSuccess);
            Assert.Equal("ManageDelinquencyGroupSwap.ascx", ViewIn("uccTypes"));
            Assert.Equal("G1", m_Session.Host.Value("ebGroupKey"));

            Assert.True(m_Session.Click(l_Schemes[1]).IsSuccess);
            Assert.Equal("ManageDelinquencySchemeSwap.ascx", ViewIn("uccTypes"));
            Assert.Equal("S2", m_Session.Host.Value("ebSchemeKey"));

            Assert.True(m_Session.Click(Milestone(l_Schemes[0], "M1(1)")).IsSuccess);
            Assert.Equal("ManageDelinquencyMilestoneSwap.ascx", ViewIn("uccTypes"));
            Assert.Equal("M1", m_Session.Host.Value("ebMilestoneCode"));
            Assert.Equal("SetupDelinquencyMS_DurationValue.ascx", ViewIn("uccDuration"));
            Assert.Equal("SetupDelinquencyMS_CreditPointValue.ascx", ViewIn("uccCreditPoint"));
            // A milestone click also fills the three sub-view containers with their value
            // variants.
            Assert.Equal("SetupDelinquencyMS_ResolutionCodeValue.ascx", ViewIn("uccResolutionCode"));

            // DisableMilestoneViewControls disables the controls posted with the click: those of a milestone view
            Assert.True(m_Session.Click(Milestone(l_Schemes[1], "M3(1)")).IsSuccess);
            // This milestone's values must be loaded before the disabled checks mean anything.
            Assert.Equal("M3", m_Session.Host.Value("ebMilestoneCode"));
            Assert.False(m_Session.Host.Find("ebMilestoneCode").Enabled);
            Assert.False(m_Session.Host.Find("ebDurationValue").Enabled);
        }

        [Fact]
        public void The_root_and_the_actions_and_milestones_folders_show_the_blank_view()
        {
            string l_North = m_Session.CreateSetup("North");
            string l_Scheme = m_Session.CreateScheme(m_Session.CreateGroup(l_North, "G1"), "S1");

            foreach (string l_Node in new[] { Session.Root, m_Session.Child(l_Scheme, "Delinquency Actions"), m_Session.Child(l_Scheme, "Delinquency Milestones") })
            {
                // Clicking North first puts a different view into uccTypes, so the blank view must
                // come from the node click and not be left from before.
                m_Session.Click(l_North);
                Assert.True(m_Session.Click(l_Node).IsSuccess);
                Assert.Equal("SetupDelinquencyMS_Blank.ascx", ViewIn("uccTypes"));
            }
        }

        [Fact]
        public void A_milestones_action_node_shows_that_milestones_actions_in_an_editable_grid()
        {
            string l_M1 = Milestone(TwoSchemes()[0], "M1(1)");

            // Only M1's logs (L1, L3) are expected; M2's L2 must not appear.
            Grid l_Grid = ClickGrid(m_Session.Child(l_M1, "Logs"), "grdMSLogs");

            Assert.Equal(new object[] { "L1", "L3" }, Column(l_Grid, "dgLog"));
            Assert.True(l_Grid.CanAdd && l_Grid.CanEdit && l_Grid.CanDelete);
            // Column 1 stays hidden here but is shown in the scheme-level grid.
            Assert.True(l_Grid.Columns[1].HideAlways);
        }

        [Fact]
        public void A_schemes_action_node_shows_the_actions_of_all_its_milestones_read_only()
        {
            string[] l_Schemes = TwoSchemes();
            // S3 is created after TwoSchemes and gets no milestones.
            string l_Empty = m_Session.CreateScheme(m_Session.Child(m_Session.Child(Session.Root, "North"), "G1"), "S3");

            Grid l_Grid = ClickGrid(m_Session.Child(m_Session.Child(l_Schemes[0], "Delinquency Actions"), "Logs"), "grdMSLogs");

            // One row per log across the scheme's milestones, each carrying its milestone code.
            Assert.Equal(new object[] { "M1", "M2", "M1" }, Column(l_Grid, "gcMilestone"));
            Assert.Equal(new object[] { "L1", "L2", "L3" }, Column(l_Grid, "dgLog"));
            Assert.False(l_Grid.CanAdd || l_Grid.CanEdit || l_Grid.CanDelete);
            Assert.False(l_Grid.Columns[1].HideAlways);

            // a scheme without milestones: SetActionsInComplist empties the collection
            l_Grid = ClickGrid(m_Session.Child(m_Session.Child(l_Empty, "Delinquency Actions"), "Logs"), "grdMSLogs");
            // No rows are left from the grid loaded by the previous click.
            Assert.Empty(l_Grid.State.Rows);
        }

        [Fact]
        public void A_milestone_with_formulas_opens_with_its_formula_sub_views_and_keeps_the_reversal_formula()
        {
            string l_Node = m_Session.CreateMilestoneTree();
            DelinquencyMilestone l_Milestone = new DelinquencyMilestone { MilestoneKey = MilestoneKey("M1") };
            Assert.True(l_Milestone.LoadByKey().IsSuccess);
            // Credit points and payment reversal switch to formulas, while resolve stays a value.
            // The click below must pick a sub-view per specifier.
            l_Milestone.CreditRatingPointsSpecifier = FormulaOrValue.Formula;
            l_Milestone.CreditRatingPointsFormula.HandlerKey = AddFormula("CreditPoints");
            l_Milestone.ReversePayMilestoneSpecifier = FormulaOrValue.Formula;
            l_Milestone.ReversePayMilestoneFormula.HandlerKey = AddFormula("Reversal");
            l_Milestone.ResolveSpecifier = FormulaOrValue.Value;
            Assert.True(l_Milestone.Update().IsSuccess);

            Assert.True(m_Session.Click(l_Node).IsSuccess);

            Assert.Equal("SetupDelinquencyMS_CreditPointFormula.ascx", ViewIn("uccCreditPoint"));
            // The box shows the handler display name, not the key stored on the milestone.
            Assert.Equal("CreditPoints", m_Session.Host.Value("ebCreditHistoryFormula"));
            Assert.Equal("SetupDelinquencyMS_PaymentReverseFormula.ascx", ViewIn("uccPaymentReversal"));
            Assert.Equal("Reversal", m_Session.Host.Value("ebPaymentReverseMilestoneFormula"));
            // The value variant is expected in uccResolveFormula when ResolveSpecifier is Value.
            Assert.Equal("SetupDelinquencyMS_ResolveValue.ascx", ViewIn("uccResolveFormula"));
        }

        private static int AddFormula(string p_Name)
        {
            // No event name is set. The tests only use the returned key, which is stored directly
            // on the milestone.
            WelririxEventHandler l_Formula = new WelririxEventHandler { HandlerDisplayName = p_Name, ProductFamilyName = "Billing", BusinessObjectName = "DelinquencyMilestone" };
            Assert.True(l_Formula.Add().IsSuccess);
            return l_Formula.HandlerKey;
        }
    }
}
