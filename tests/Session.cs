using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Hosting;
using Xunit;

namespace DelinquencySetup.Tests
{
    /// <summary>A user's session on the Delinquency screen, on a fresh database: the steps the tests share.</summary>
    public class Session
    {
        public const string Tree = "trDelinquencySetupTree";
        public const string Root = "Setup_0_0_0";

        public Session()
        {
            // The reset comes before the open, so the screen adds the Other setup to an empty
            // database.
            Database.Reset();
            Host = new AppletHost();
            Assert.True(Host.Open("Welririx.Billing.SetupDelinquencyApplet").IsSuccess);
        }

        public AppletHost Host { get; private set; }

        /// <summary>Expands a node; returns the nodes the applet added under it.</summary>
        public List<TreeNodeWeb> Expand(string p_NodeId)
        {
            Host.Post(Tree, p_NodeId);
            Assert.True(Host.Fire(Tree, "OnExpand").IsSuccess);
            // The ids returned are those of the nodes the applet added in answer to this expand.
            return Host.Commands.OfType<CmdAddTreeNode>().Select(c => c.Node).ToList();
        }

        /// <summary>Expands a node and returns the id of its child with the given text.</summary>
        public string Child(string p_NodeId, string p_Text)
        {
            // Single throws unless exactly one child has the text, so the text must be unique
            // among the children.
            return Expand(p_NodeId).Single(n => n.Text == p_Text).ID;
        }

        public Result Click(string p_NodeId)
        {
            Host.Post(Tree, p_NodeId);
            return Host.Fire(Tree, "OnClick");
        }

        public Result Menu(string p_NodeId, string p_MenuText)
        {
            Host.Post(Tree, p_NodeId);
            return Host.Fire(Tree, "OnContextMenu", p_MenuText);
        }

        /// <summary>Types the values into the popup's boxes (id, value pairs) and presses its save button.</summary>
        public Result Save(string p_SaveButton, params object[] p_IdsAndValues)
        {
            // Arguments come in box id, value pairs, and a trailing odd item is ignored. Boxes not
            // posted keep their current values.
            for (int l_Index = 0; l_Index + 1 < p_IdsAndValues.Length; l_Index += 2)
            {
                Host.Post((string)p_IdsAndValues[l_Index], p_IdsAndValues[l_Index + 1]);
            }
            return Host.Fire(p_SaveButton, "OnClick");
        }

        public string CreateSetup(string p_Name)
        {
            Assert.True(Menu(Root, "Create Delinquency Setup").IsSuccess);
            Assert.True(Save("btnDelinquencySetupTypeSave", "ebSetupName", p_Name).IsSuccess);
            // The parent is expanded again after the save, because the new node's id is only known
            // from the refreshed children.
            return Child(Root, p_Name);
        }

        public string CreateGroup(string p_SetupNode, string p_Code)
        {
            Assert.True(Menu(p_SetupNode, "Create Group").IsSuccess);
            Assert.True(Save("btnDelinquencyGroupTypeSave", "ebGroupKey", p_Code).IsSuccess);
            return Child(p_SetupNode, p_Code);
        }

        public string CreateScheme(string p_GroupNode, string p_Code)
        {
            Assert.True(Menu(p_GroupNode, "Create Scheme").IsSuccess);
            Assert.True(Save("btnDelinquencySchemeSave", "ebSchemeKey", p_Code).IsSuccess);
            return Child(p_GroupNode, p_Code);
        }

        public string CreateMilestone(string p_SchemeNode, string p_Code, int p_Level)
        {
            string l_Milestones = Child(p_SchemeNode, "Delinquency Milestones");
            Assert.True(Menu(l_Milestones, "Create Milestone").IsSuccess);
            Assert.True(Save("btnDelinquencyMilestoneSave", "ebMilestoneCode", p_Code, "ebLevel", p_Level).IsSuccess);
            // Milestone nodes are titled code(level); "M1" at level 1 is "M1(1)".
            return Child(l_Milestones, p_Code + "(" + p_Level + ")");
        }

        /// <summary>A setup "North" with group "G1", scheme "S1" and milestone "M1" at level 1; returns the milestone's node.</summary>
        public string CreateMilestoneTree()
        {
            return CreateMilestone(CreateScheme(CreateGroup(CreateSetup("North"), "G1"), "S1"), "M1", 1);
        }
    }
}
