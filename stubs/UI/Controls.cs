// Stand-in for the Welririx web controls (Welririx.UI.Web.Controls) as the host keeps them: id, value, binding, client events.
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    /// <summary>Base of the Welririx controls: a decorated id, a value, a binding and the client events named in the markup.</summary>
    public abstract class WebControlBase : System.Web.UI.Control
    {
        private readonly Dictionary<string, string> m_Events = new Dictionary<string, string>();

        protected WebControlBase()
        {
            Enabled = true;
        }

        /// <summary>The id the applet knows: the markup id, prefixed "containerKey_" inside a container.</summary>
        public string Key { get; internal set; }

        public string Text { get; set; }

        /// <summary>"Alias.Property.Path": the CompList component and property the control shows and posts.</summary>
        public string Binding { get; set; }

        public bool Enabled { get; set; }

        /// <summary>Client event (OnClick, OnChange, ...) to applet method name.</summary>
        public IDictionary<string, string> ClientEvents
        {
            get { return m_Events; }
        }

        /// <summary>The value last shown from the binding, as text.</summary>
        internal string Shown { get; set; }

        /// <summary>The applet whose view holds the control.</summary>
        internal VisualApplet Applet { get; set; }

        /// <summary>The value the client posts and is shown; null for controls without one.</summary>
        public virtual object Value
        {
            get { return null; }
            set { }
        }
    }

    /// <summary>A control whose value is its text.</summary>
    public abstract class TextValueControl : WebControlBase
    {
        public override object Value
        {
            get { return Text ?? ""; }
            set { Text = Converter.CastToString(value); }
        }
    }

    /// <summary>Text box.</summary>
    public class EditBox : TextValueControl
    {
        /// <summary>The CommonID a search field asks for.</summary>
        public string DataField { get; set; }
    }

    /// <summary>Drop-down list; its value is the text of the chosen item.</summary>
    public class DropDownBox : TextValueControl
    {
        /// <summary>The items, comma separated.</summary>
        public string Items { get; set; }
    }

    /// <summary>Comments editor.</summary>
    public class HTMLComments : TextValueControl
    {
    }

    /// <summary>Check box; its value is a bool.</summary>
    public class CheckBox : WebControlBase
    {
        public bool Checked { get; set; }

        public override object Value
        {
            get { return Checked; }
            set { Checked = Converter.CastToBool(value); }
        }
    }

    /// <summary>Layout area.</summary>
    public class GroupArea : WebControlBase
    {
    }

    /// <summary>Framed group.</summary>
    public class GroupBox : WebControlBase
    {
    }

    /// <summary>Static text or link.</summary>
    public class TextTemplate : WebControlBase
    {
    }

    /// <summary>Bar of buttons.</summary>
    public class NavigationBar : WebControlBase
    {
    }

    /// <summary>Button (OnClick).</summary>
    public class Button : WebControlBase
    {
        /// <summary>Id of a grid: a click passes the key of its selected row to the handler.</summary>
        public string ArgumentGrid { get; set; }
    }

    /// <summary>Layout of search fields; its fields are known as "SearchEdit_" + id.</summary>
    public class SearchGridLayout : WebControlBase
    {
    }

    /// <summary>Place a view (user control) is loaded into by SwapView.</summary>
    public class UserControlContainer : WebControlBase
    {
        /// <summary>File name of the view loaded into it.</summary>
        public string ViewName { get; internal set; }
    }

    /// <summary>Tab control; FillTab loads a view into one of its pages.</summary>
    public class TabControl : WebControlBase
    {
        /// <summary>Id of the page shown.</summary>
        public string SelectedPage { get; internal set; }
    }

    /// <summary>Page of a tab control (OnClick).</summary>
    public class TabPage : UserControlContainer
    {
    }

    /// <summary>Base class of the module's pages; commands added go to the client.</summary>
    public class Page : System.Web.UI.Page
    {
        internal Hosting.AppletHost Host { get; set; }

        public Result AddCommand(PageCommand p_Command)
        {
            return Host.Record(p_Command);
        }
    }

    /// <summary>Context menu item of a tree node; Handler is the applet method it calls with ServerRuleParameter.</summary>
    public class MenuCommand
    {
        public MenuCommand()
        {
        }

        public MenuCommand(string p_Text, string p_Handler)
        {
            Text = p_Text;
            Handler = p_Handler;
        }

        public string Text { get; set; }
        public string Handler { get; set; }
        public string ServerRuleParameter { get; set; }
        public int ViewAccessId { get; set; }
    }

    /// <summary>Context menu of a tree node.</summary>
    public class MenuCommandCollection : List<MenuCommand>
    {
    }

    /// <summary>Node of a tree.</summary>
    public class TreeNodeWeb
    {
        public TreeNodeWeb()
        {
            ContextMenu = new MenuCommandCollection();
            Children = new ArrayList();
        }

        public TreeNodeWeb(string p_Id, string p_Text) : this()
        {
            ID = p_Id;
            Text = p_Text;
        }

        public string ID { get; set; }
        public string Text { get; set; }
        public string IconUrl { get; set; }
        public bool MightHaveChildren { get; set; }
        public MenuCommandCollection ContextMenu { get; private set; }
        public IList Children { get; private set; }

        /// <summary>This node or the descendant with the given id, or null.</summary>
        public TreeNodeWeb Find(string p_Id)
        {
            if (ID == p_Id) return this;
            foreach (TreeNodeWeb l_Child in Children)
            {
                TreeNodeWeb l_Found = l_Child.Find(p_Id);
                if (l_Found != null) return l_Found;
            }
            return null;
        }
    }

    /// <summary>A tree node written in the markup.</summary>
    public class Node : TreeNodeWeb
    {
    }

    /// <summary>Value of a tree: the node the last event was about.</summary>
    public class TreeSelectionState
    {
        public string ActionNodeId { get; set; }
    }

    /// <summary>Tree; the client's nodes follow the tree commands the applet sends.</summary>
    public class Tree : WebControlBase
    {
        private readonly TreeSelectionState m_State = new TreeSelectionState();

        public Tree()
        {
            RootNode = new Node();
        }

        public Node RootNode { get; private set; }

        /// <summary>The TreeSelectionState; setting a string sets its ActionNodeId.</summary>
        public override object Value
        {
            get { return m_State; }
            set { m_State.ActionNodeId = Converter.CastToString(value); }
        }

        /// <summary>Applies an add, reset or no-more-nodes command to the nodes.</summary>
        internal void Apply(PageCommand p_Command)
        {
            CmdAddTreeNode l_Add = p_Command as CmdAddTreeNode;
            if (l_Add != null)
            {
                TreeNodeWeb l_Parent = RootNode.Find(l_Add.ParentNodeId) ?? RootNode;
                TreeNodeWeb l_Old = l_Parent.Find(l_Add.Node.ID);
                if (l_Old != null) l_Parent.Children.Remove(l_Old);
                l_Parent.Children.Add(l_Add.Node);
            }
            CmdResetNode l_Reset = p_Command as CmdResetNode;
            TreeNodeWeb l_Node = l_Reset == null ? null : RootNode.Find(l_Reset.NodeId);
            if (l_Node != null) l_Node.Children.Clear();
            CmdNoMoreTreeNodes l_NoMore = p_Command as CmdNoMoreTreeNodes;
            l_Node = l_NoMore == null ? null : RootNode.Find(l_NoMore.NodeId);
            if (l_Node != null) l_Node.MightHaveChildren = false;
        }
    }
}
