// Stand-in for the Welririx page commands (Welririx.UI.Web.Controls): what the server tells the browser after an event.
namespace Welririx.UI.Web.Controls
{
    /// <summary>An instruction sent to the client with the response of an event.</summary>
    public abstract class PageCommand
    {
    }

    /// <summary>Adds a node under a parent node of a tree.</summary>
    public class CmdAddTreeNode : PageCommand
    {
        public CmdAddTreeNode(string p_TreeId, string p_ParentNodeId, TreeNodeWeb p_Node) : this(p_TreeId, p_ParentNodeId, p_Node, false)
        {
        }

        public CmdAddTreeNode(string p_TreeId, string p_ParentNodeId, TreeNodeWeb p_Node, bool p_Select)
        {
            TreeId = p_TreeId;
            ParentNodeId = p_ParentNodeId;
            Node = p_Node;
            Select = p_Select;
        }

        public string TreeId { get; private set; }
        public string ParentNodeId { get; private set; }
        public TreeNodeWeb Node { get; private set; }
        public bool Select { get; private set; }

        public override string ToString()
        {
            return "AddTreeNode " + ParentNodeId + " <- " + Node.ID + " \"" + Node.Text + "\"" + (Node.MightHaveChildren ? " +" : "");
        }
    }

    /// <summary>Tells the tree that a node has no (more) children.</summary>
    public class CmdNoMoreTreeNodes : PageCommand
    {
        public CmdNoMoreTreeNodes(string p_TreeId, string p_NodeId)
        {
            TreeId = p_TreeId;
            NodeId = p_NodeId;
        }

        public string TreeId { get; private set; }
        public string NodeId { get; private set; }

        public override string ToString()
        {
            return "NoMoreTreeNodes " + NodeId;
        }
    }

    /// <summary>Drops a node's children so that the client expands it again.</summary>
    public class CmdResetNode : PageCommand
    {
        public CmdResetNode(string p_TreeId, string p_NodeId)
        {
            TreeId = p_TreeId;
            NodeId = p_NodeId;
        }

        public string TreeId { get; private set; }
        public string NodeId { get; private set; }

        public override string ToString()
        {
            return "ResetNode " + NodeId;
        }
    }

    /// <summary>Shows a validation message at a control.</summary>
    public class CmdSetValidationMsg : PageCommand
    {
        public CmdSetValidationMsg(string p_ControlId, string p_Message)
        {
            ControlId = p_ControlId;
            Message = p_Message;
        }

        public string ControlId { get; private set; }
        public string Message { get; private set; }

        public override string ToString()
        {
            return "ValidationMsg " + ControlId + ": " + Message;
        }
    }

    /// <summary>Disables or enables a button of a navigation bar.</summary>
    public class CmdSetInternalButtonDisabled : PageCommand
    {
        public CmdSetInternalButtonDisabled(string p_ButtonId, bool p_Disabled)
        {
            ButtonId = p_ButtonId;
            Disabled = p_Disabled;
        }

        public string ButtonId { get; private set; }
        public bool Disabled { get; private set; }

        public override string ToString()
        {
            return "ButtonDisabled " + ButtonId + " = " + Disabled;
        }
    }

    /// <summary>Shows a message box.</summary>
    public class CmdShowMessageBox : PageCommand
    {
        /// <summary>Buttons and icon of the box.</summary>
        public enum MessageBoxType { OK = 0, mtStop = 1 }

        public CmdShowMessageBox(string p_Text, MessageBoxType p_Type)
        {
            Text = p_Text;
            Type = p_Type;
        }

        public string Text { get; private set; }
        public MessageBoxType Type { get; private set; }

        public override string ToString()
        {
            return "MessageBox " + Type + ": " + Text;
        }
    }
}
