/*
 * Drives one session on the Delinquency setup screen through AppletHost. It adds log type LOG1 and
 * opens SetupDelinquencyApplet. It then builds setup North, group G1, scheme S1 and milestone M1
 * at level 1 by right-clicking tree nodes, posting field values and firing save buttons, and
 * finally adds a LOG1 row to the milestone's log grid. Step, Child and Check share m_Host, and
 * each node id comes from the node Child found under the one before, so the steps must run in this
 * order. A failed step throws, and Main turns that into exit code 1.
 */
using System;
using System.Linq;
using Welririx.Billing;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Hosting;

namespace DelinquencySetup.Example
{
    /// <summary>
    /// The start: does the portal's and the user's part of one short session on the Delinquency screen, on the stand-in
    /// host, and prints what each event sent back. Exits 1 when a step fails.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each tree step posts the chosen node id to this control and then fires the event on the
        /// same control.
        /// </summary>
        private const string m_Tree = "trDelinquencySetupTree";
        private static AppletHost m_Host;

        public static int Main()
        {
            try
            {
                // a record another module owns: the log type the milestone's log action uses
                LogType l_LogType = new LogType();
                l_LogType.Code = "LOG1";
                Check("put in log type LOG1", l_LogType.Add());

                m_Host = new AppletHost();
                Check("open SetupDelinquencyApplet", m_Host.Open("Welririx.Billing.SetupDelinquencyApplet"));
                Console.WriteLine("   tab title: " + m_Host.TabTitle);

                // Setup_0_0_0 is the only node id written by hand; each later id is read back from
                // the tree by Child.
                Step("right-click the root: Create Delinquency Setup", "Setup_0_0_0", "OnContextMenu", "Create Delinquency Setup");
                m_Host.Post("ebSetupName", "North");
                Check("type North and save", m_Host.Fire("btnDelinquencySetupTypeSave", "OnClick"));
                string l_Setup = Child("Setup_0_0_0", "North");

                Step("right-click North: Create Group", l_Setup, "OnContextMenu", "Create Group");
                m_Host.Post("ebGroupKey", "G1");
                Check("type G1 and save", m_Host.Fire("btnDelinquencyGroupTypeSave", "OnClick"));
                string l_Group = Child(l_Setup, "G1");

                Step("right-click G1: Create Scheme", l_Group, "OnContextMenu", "Create Scheme");
                m_Host.Post("ebSchemeKey", "S1");
                Check("type S1 and save", m_Host.Fire("btnDelinquencySchemeSave", "OnClick"));
                // S1 itself is only passed through: its Delinquency Milestones child is the node
                // that offers Create Milestone.
                string l_Milestones = Child(Child(l_Group, "S1"), "Delinquency Milestones");

                Step("right-click Delinquency Milestones: Create Milestone", l_Milestones, "OnContextMenu", "Create Milestone");
                m_Host.Post("ebMilestoneCode", "M1");
                m_Host.Post("ebLevel", "1");
                Check("type M1, level 1 and save", m_Host.Fire("btnDelinquencyMilestoneSave", "OnClick"));
                // The milestone node's text is expected as M1(1), the code and the level typed
                // above; its Logs child is the node that shows the log grid.
                string l_Logs = Child(Child(l_Milestones, "M1(1)"), "Logs");

                Step("click Logs", l_Logs, "OnClick");
                // All the row's values are posted to the grid's controls first; the OnCreate event
                // on grdMSLogs comes only after them.
                m_Host.Post("grdMSLogs", -1);
                m_Host.Post("dgLog", "LOG1");
                m_Host.Post("gdPerformOn", "Day");
                m_Host.Post("gdDisplayOrder", "1");
                Check("add log row LOG1 / Day / 1", m_Host.Fire("grdMSLogs", "OnCreate"));
                // The grid's state is read after the event so each row's cells can be printed as
                // name=value.
                Grid l_Grid = (Grid)m_Host.Find("grdMSLogs");
                foreach (GridState.GridRow l_Row in l_Grid.State.Rows)
                {
                    Console.WriteLine("   row: " + string.Join(", ", l_Row.Cells.Cast<GridState.GridCell>().Select(c => c.Name + "=" + c.Value)));
                }
                // Exactly one row is expected, because this session adds the only log to a
                // milestone it has just created.
                if (l_Grid.State.Rows.Count != 1)
                {
                    throw new InvalidOperationException("the log grid does not show the added row");
                }
                Console.WriteLine("The session ran through.");
                return 0;
            }
            catch (Exception l_Exception)
            {
                // Reached by any exception, including those Check throws, so the printed message
                // names the step that failed.
                Console.WriteLine("FAILED: " + l_Exception.Message);
                return 1;
            }
        }

        /// <summary>Points the tree at a node and raises a tree event on it.</summary>
        private static void Step(string p_What, string p_NodeId, string p_ClientEvent, params object[] p_Args)
        {
            // The node id is posted as the tree's value before Fire, pointing the tree at the node
            // the event is raised on.
            m_Host.Post(m_Tree, p_NodeId);
            Check(p_What, m_Host.Fire(m_Tree, p_ClientEvent, p_Args));
        }

        /// <summary>Expands a node and returns the id of its child with the given text.</summary>
        private static string Child(string p_NodeId, string p_Text)
        {
            Step("expand " + p_NodeId, p_NodeId, "OnExpand");
            // Searches the host's commands after the expand for an added tree node whose text
            // matches exactly; if two children share the text, the first one wins.
            CmdAddTreeNode l_Add = m_Host.Commands.OfType<CmdAddTreeNode>().FirstOrDefault(c => c.Node.Text == p_Text);
            if (l_Add == null)
            {
                throw new InvalidOperationException("no node " + p_Text + " under " + p_NodeId);
            }
            return l_Add.Node.ID;
        }

        /// <summary>Prints what an event sent back; a failed result ends the session.</summary>
        private static void Check(string p_What, Result p_Result)
        {
            Console.WriteLine("> " + p_What + ": " + (p_Result.IsSuccess ? "ok" : p_Result.ToString()));
            // m_Host is still null when the log type is checked before the host is opened, so only
            // the result line is printed then.
            if (m_Host != null)
            {
                foreach (PageCommand l_Command in m_Host.Commands)
                {
                    Console.WriteLine("   " + l_Command);
                }
                foreach (string l_Message in m_Host.Messages)
                {
                    Console.WriteLine("   message: " + l_Message);
                }
                Console.WriteLine("   view: " + m_Host.Top);
            }
            // The printing comes first, so the commands and messages of a failed event are on
            // screen before the exception ends the session.
            if (!p_Result.IsSuccess)
            {
                throw new InvalidOperationException(p_What + " failed");
            }
        }
    }
}
