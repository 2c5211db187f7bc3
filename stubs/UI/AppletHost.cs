// Stand-in for the Welririx portal and the user's browser (Welririx.UI.Web.Hosting): opens applets, raises client events, shows what the client is told.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Hosting
{
    using Grid = Welririx.UI.Web.Controls.Grid;

    /// <summary>One open page or popup of an applet, with its controls (nested views included) by decorated id.</summary>
    public class HostView
    {
        internal HostView(VisualApplet p_Applet, string p_Path, string p_Title, bool p_IsPopup, int p_Width, int p_Height)
        {
            Applet = p_Applet;
            Name = System.IO.Path.GetFileName(p_Path.Replace('\\', '/'));
            Title = p_Title;
            IsPopup = p_IsPopup;
            Width = p_Width;
            Height = p_Height;
            Controls = new List<WebControlBase>();
        }

        public VisualApplet Applet { get; private set; }
        public Welririx.UI.Web.Controls.Page Page { get; internal set; }

        /// <summary>File name of the page, e.g. "ManageDelinquencySetup.aspx".</summary>
        public string Name { get; private set; }
        public string Title { get; private set; }
        public bool IsPopup { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public List<WebControlBase> Controls { get; private set; }

        /// <summary>Value of a control of this view by decorated or raw id.</summary>
        public object this[string p_Id]
        {
            get
            {
                WebControlBase l_Control = Find(p_Id, false);
                return l_Control == null ? null : l_Control.Value;
            }
        }

        /// <summary>The control whose key is the id, else ends with "_" + id, else (when asked) contains it.</summary>
        internal WebControlBase Find(string p_Id, bool p_Containing)
        {
            return Controls.FirstOrDefault(c => c.Key == p_Id) ?? Controls.FirstOrDefault(c => c.Key.EndsWith("_" + p_Id))
                ?? (p_Containing ? Controls.FirstOrDefault(c => c.Key.Contains(p_Id)) : null);
        }

        internal string OpenerSourceId { get; set; }

        public override string ToString()
        {
            return Name + (IsPopup ? " (popup \"" + Title + "\")" : "");
        }
    }

    /// <summary>A lookup of another module (or the generic search window) waiting for the user's pick.</summary>
    public class PendingLookup
    {
        internal VisualApplet Applet { get; set; }
        internal EventDelegate Callback { get; set; }
        internal string SourceId { get; set; }

        public string Moniker { get; internal set; }
        public object[] Arguments { get; internal set; }

        public override string ToString()
        {
            return Moniker + "(" + string.Join(", ", Arguments) + ")";
        }
    }

    /// <summary>
    /// Runs applets as the portal and the browser do. Usage:
    /// <code>
    /// AppletHost host = new AppletHost();
    /// host.Open("Welririx.Billing.SetupDelinquencyApplet");            // SetDefaultValues, InitView, InitialLoad
    /// host.Post("trDelinquencySetupTree", "Setup_0_0_0");              // the node the next tree event is about
    /// host.Fire("trDelinquencySetupTree", "OnContextMenu", "Create Delinquency Setup");
    /// host.Post("ebSetupName", "North");                               // typing; a grid takes a row index, a column its cell
    /// Result r = host.Fire("btnDelinquencySetupTypeSave", "OnClick");  // handler named by the markup attribute
    /// foreach (PageCommand c in host.Commands) Console.WriteLine(c);   // tree nodes, messages, validation messages
    /// HostView top = host.Top;                                         // page or popup on top: top.Name, top["ebSetupName"]
    /// host.Pick(AppletHost.Row("LineItemSetup.LineItemSetupKey", 5, "LineItemSetup.Code", "OC")); // completes host.Lookups' last
    /// </code>
    /// Open(moniker, args...) starts an applet with the InitView overload taking args (a popup applet other modules call).
    /// A grid event OnCreate / OnEdit / OnDelete posts the row being edited (Post(gridId, rowIndex) selects a row into it,
    /// Post(columnId, value) sets its cells) as AddedRows / UpdatedRows / DeletedKeys. A tab page's OnClick passes the page
    /// id with the tab control as SourceID; OnContextMenu on a tree passes the ServerRuleParameter of the menu item named; a button's
    /// click passes the selected key of its ArgumentGrid.
    /// </summary>
    public class AppletHost
    {
        private readonly List<HostView> m_Views = new List<HostView>();
        private readonly List<PageCommand> m_Commands = new List<PageCommand>();
        private readonly List<PendingLookup> m_Lookups = new List<PendingLookup>();
        private readonly Queue<Func<Result>> m_Queue = new Queue<Func<Result>>();
        private readonly HashSet<WebControlBase> m_SetByEvent = new HashSet<WebControlBase>();
        private readonly Hashtable m_Session = new Hashtable();
        private int m_AppletCount;

        public AppletHost() : this(new User("user"))
        {
        }

        public AppletHost(IUser p_User)
        {
            User = p_User;
        }

        public IUser User { get; private set; }

        /// <summary>Title of the portal tab (SetViewTabTitle).</summary>
        public string TabTitle { get; internal set; }

        /// <summary>What the last Open, Fire or Pick told the client.</summary>
        public IList<PageCommand> Commands
        {
            get { return m_Commands.AsReadOnly(); }
        }

        /// <summary>Texts of the message boxes among the Commands.</summary>
        public IList<string> Messages
        {
            get { return m_Commands.OfType<CmdShowMessageBox>().Select(c => c.Text).ToList(); }
        }

        /// <summary>Open pages and popups, bottom first.</summary>
        public IList<HostView> Views
        {
            get { return m_Views.AsReadOnly(); }
        }

        public HostView Top
        {
            get { return m_Views.LastOrDefault(); }
        }

        public IList<PendingLookup> Lookups
        {
            get { return m_Lookups.AsReadOnly(); }
        }

        /// <summary>The control with this decorated or raw id, top view first, or null.</summary>
        public WebControlBase Find(string p_Id)
        {
            return Enumerable.Reverse(m_Views).Select(v => v.Find(p_Id, false)).FirstOrDefault(c => c != null);
        }

        /// <summary>The value of a control (text, bool, GridState, TreeSelectionState).</summary>
        public object Value(string p_Id)
        {
            WebControlBase l_Control = Find(p_Id);
            return l_Control == null ? null : l_Control.Value;
        }

        /// <summary>Opens an applet as the portal does: SetDefaultValues, InitView (the overload taking the arguments, as another
        /// module calling it would), then InitialLoad.</summary>
        public Result Open(string p_Moniker, params object[] p_InitViewArgs)
        {
            Begin();
            VisualApplet l_Applet = Create(ServerApplication.ResolveType(p_Moniker) ?? throw new ArgumentException("No applet " + p_Moniker));
            return Settle(Start(l_Applet, p_InitViewArgs));
        }

        /// <summary>Sets what the client will post (controls of the top view): a box's text, a tree's node id, a grid's selected row index
        /// (-1: a new row), a grid column's cell of the row being edited.</summary>
        public void Post(string p_Id, object p_Value)
        {
            WebControlBase l_Control = OnTop(p_Id);
            if (l_Control is Grid) ((Grid)l_Control).State.Select(Converter.CastToInt(p_Value));
            else l_Control.Value = p_Value;
        }

        /// <summary>Raises a client event of a control of the top view: posts the bound values, runs the handler the markup names, then what follows.</summary>
        public Result Fire(string p_Id, string p_ClientEvent, params object[] p_Args)
        {
            Begin();
            WebControlBase l_Control = OnTop(p_Id);
            HostView l_View = Top;
            string l_Handler;
            l_Control.ClientEvents.TryGetValue(p_ClientEvent, out l_Handler);
            string l_SourceId = l_Control.Key;
            if (l_Control is TabPage)
            {
                l_SourceId = ((WebControlBase)l_Control.Parent).Key;
                p_Args = new object[] { l_Control.ID };
            }
            Tree l_Tree = l_Control as Tree;
            if (l_Tree != null && p_ClientEvent == "OnContextMenu" && p_Args.Length > 0)
            {
                TreeNodeWeb l_Node = l_Tree.RootNode.Find(((TreeSelectionState)l_Tree.Value).ActionNodeId);
                MenuCommand l_Menu = l_Node == null ? null : l_Node.ContextMenu.FirstOrDefault(m => m.Text == Converter.CastToString(p_Args[0]));
                if (l_Menu != null)
                {
                    l_Handler = l_Menu.Handler ?? l_Handler;
                    p_Args = new object[] { l_Menu.ServerRuleParameter ?? l_Menu.Text };
                }
            }
            if (l_Control is Grid) ((Grid)l_Control).State.Post(p_ClientEvent);
            Button l_Button = l_Control as Button;
            if (l_Button != null && l_Button.ArgumentGrid != null) p_Args = new object[] { ((Grid)OnTop(l_Button.ArgumentGrid)).State.SelectedKey };
            if (l_Handler == null) throw new InvalidOperationException(p_Id + " has no " + p_ClientEvent + " handler");
            foreach (WebControlBase l_Bound in l_View.Controls.Where(c => c.Binding != null && c.Enabled)) Binder.Post(l_Bound, true);
            return Settle(Run(l_View.Applet, l_SourceId, l_View, () => Call(l_View.Applet, l_Handler, p_Args)));
        }

        /// <summary>Completes the last pending lookup: its callback gets the values (usually one GridState, see Row). The formula
        /// code editor first stores what the user wrote (display name[, code]) as a handler of its event.</summary>
        public Result Pick(params object[] p_Values)
        {
            Begin();
            PendingLookup l_Lookup = m_Lookups.Last();
            m_Lookups.Remove(l_Lookup);
            Result l_Res = l_Lookup.Moniker == "Welririx.EventMaintenance.CodeEventApplet" && p_Values.Length > 0 ? SaveFormula(l_Lookup.Arguments, p_Values) : Result.Success;
            return Settle(l_Res + Run(l_Lookup.Applet, l_Lookup.SourceId, null, () => l_Lookup.Callback(p_Values)));
        }

        /// <summary>The code editor's save: arguments (owner moniker, event, "component") add a handler; (.., "", handler key) update it.</summary>
        private Result SaveFormula(object[] p_Args, object[] p_Values)
        {
            WelririxEventHandler l_Handler = new WelririxEventHandler { CurrentUser = User };
            bool l_Edit = p_Args.Length > 4;
            if (l_Edit)
            {
                l_Handler.HandlerKey = Converter.CastToInt(p_Args[4]);
                l_Handler.Load();
            }
            else
            {
                l_Handler.ProductFamilyName = Moniker.GetFamilyName((string)p_Args[0]);
                l_Handler.BusinessObjectName = Moniker.GetCompName((string)p_Args[0]);
                l_Handler.EventName = (string)p_Args[1];
            }
            l_Handler.HandlerDisplayName = Converter.CastToString(p_Values[0]);
            if (p_Values.Length > 1) l_Handler.Code = Converter.CastToString(p_Values[1]);
            return l_Edit ? l_Handler.Update() : l_Handler.Add();
        }

        /// <summary>A GridState with one selected row of the given cells: name, value, name, value, ...</summary>
        public static GridState Row(params object[] p_NamesAndValues)
        {
            GridState l_State = new GridState();
            GridState.GridRow l_Row = new GridState.GridRow();
            for (int i = 0; i + 1 < p_NamesAndValues.Length; i += 2)
            {
                l_Row.Cells[Converter.CastToString(p_NamesAndValues[i])].Value = p_NamesAndValues[i + 1];
            }
            l_State.Rows.Add(l_Row);
            l_State.SelectedRows.Add(l_Row);
            l_State.SelectedKey = p_NamesAndValues.Length > 1 ? p_NamesAndValues[1] : null;
            return l_State;
        }

        /// <summary>A control of the top view: a modal popup hides the views below it from the user.</summary>
        private WebControlBase OnTop(string p_Id)
        {
            WebControlBase l_Control = Top == null ? null : Top.Find(p_Id, false);
            if (l_Control == null) throw new ArgumentException("No control " + p_Id + " on " + Top);
            return l_Control;
        }

        internal static Result NotFound(string p_Id)
        {
            return new Result(null, 1, ResultSeverity.Warning, "No control " + p_Id);
        }

        internal Result Record(PageCommand p_Command)
        {
            m_Commands.Add(p_Command);
            string l_TreeId = p_Command is CmdAddTreeNode ? ((CmdAddTreeNode)p_Command).TreeId
                : p_Command is CmdResetNode ? ((CmdResetNode)p_Command).TreeId
                : p_Command is CmdNoMoreTreeNodes ? ((CmdNoMoreTreeNodes)p_Command).TreeId : null;
            Tree l_Tree = l_TreeId == null ? null : Find(l_TreeId) as Tree;
            if (l_Tree != null) l_Tree.Apply(p_Command);
            return Result.Success;
        }

        internal HostView TopViewOf(VisualApplet p_Applet)
        {
            return m_Views.LastOrDefault(v => v.Applet == p_Applet);
        }

        internal WebControlBase FindControl(VisualApplet p_Applet, string p_Id, bool p_Containing)
        {
            return Enumerable.Reverse(m_Views).Where(v => v.Applet == p_Applet).Select(v => v.Find(p_Id, p_Containing)).FirstOrDefault(c => c != null);
        }

        internal Result SetValue(WebControlBase p_Control, string p_Id, object p_Value)
        {
            if (p_Control == null) return NotFound(p_Id);
            p_Control.Value = p_Value;
            m_SetByEvent.Add(p_Control);
            return Result.Success;
        }

        /// <summary>True when the bound controls of the applet's top view hold values of their properties' types; else validation messages.</summary>
        internal bool Validate(VisualApplet p_Applet)
        {
            bool l_Valid = true;
            foreach (WebControlBase l_Control in TopViewOf(p_Applet).Controls.Where(c => c.Binding != null && c.Enabled))
            {
                if (Binder.Post(l_Control, false)) continue;
                Record(new CmdSetValidationMsg(l_Control.Key, "Invalid value"));
                l_Valid = false;
            }
            return l_Valid;
        }

        internal Result OpenView(VisualApplet p_Applet, string p_Path, bool p_Popup, int p_Width, int p_Height, string p_Title)
        {
            HostView l_View = new HostView(p_Applet, p_Path, p_Title, p_Popup, p_Width, p_Height);
            l_View.OpenerSourceId = p_Applet.VContext.SourceID;
            List<TabControl> l_Tabs = new List<TabControl>();
            Result l_Res = ViewLoader.Load(this, l_View, null, "", p_Path, l_Tabs);
            if (!l_Res.IsSuccess) return l_Res;
            if (!p_Popup) m_Views.RemoveAll(v => v.Applet == p_Applet);
            m_Views.Add(l_View);
            Enqueue(p_Applet, p_Applet.VContext.SourceID, () => p_Applet.InitialLoad());
            OpenFirstTabs(p_Applet, l_Tabs);
            return Result.Success;
        }

        /// <summary>Loads a view into a container (SwapView) or into a page of a tab control (FillTab), replacing its content.</summary>
        internal Result LoadInto(VisualApplet p_Applet, string p_ContainerId, string p_TabPageId, string p_Path)
        {
            WebControlBase l_Found = FindControl(p_Applet, p_ContainerId, false);
            UserControlContainer l_Container = l_Found as UserControlContainer;
            TabControl l_TabControl = l_Found as TabControl;
            if (l_TabControl != null)
            {
                foreach (TabPage l_Page in l_TabControl.Controls.OfType<TabPage>()) Clear(l_Page);
                l_Container = l_TabControl.Controls.OfType<TabPage>().FirstOrDefault(t => t.ID == p_TabPageId || t.Key == p_TabPageId);
                l_TabControl.SelectedPage = p_TabPageId;
            }
            if (l_Container == null) return NotFound(p_ContainerId + " " + p_TabPageId);
            Clear(l_Container);
            List<TabControl> l_Tabs = new List<TabControl>();
            Result l_Res = ViewLoader.Load(this, m_Views.First(v => v.Controls.Contains(l_Container)), l_Container, l_Container.Key + "_", p_Path, l_Tabs);
            if (!l_Res.IsSuccess) return l_Res;
            Enqueue(p_Applet, p_Applet.VContext.SourceID, () => p_Applet.InitialLoad(p_ContainerId));
            OpenFirstTabs(p_Applet, l_Tabs);
            return Result.Success;
        }

        internal Result CloseView(VisualApplet p_Applet, object[] p_Args)
        {
            HostView l_View = TopViewOf(p_Applet);
            if (l_View == null || !l_View.IsPopup) return new Result(this, 1, ResultSeverity.Error, "No popup to close");
            m_Views.RemoveRange(m_Views.IndexOf(l_View), m_Views.Count - m_Views.IndexOf(l_View));
            if (TopViewOf(p_Applet) == null)
            {
                p_Applet.CleanUpStateSettings();
                if (p_Applet.Callback != null) Enqueue(p_Applet.Caller, p_Applet.CallerSourceId, () => p_Applet.Callback(p_Args));
            }
            else if (p_Args.Length > 0 && p_Args[0] is string)
            {
                Enqueue(p_Applet, l_View.OpenerSourceId, () => Call(p_Applet, (string)p_Args[0], new object[0]));
            }
            return Result.Success;
        }

        internal Result CallChild(VisualApplet p_Caller, string p_Moniker, EventDelegate p_Callback, object[] p_Args)
        {
            Type l_Type = ServerApplication.ResolveType(p_Moniker);
            if (l_Type == null || !typeof(VisualApplet).IsAssignableFrom(l_Type))
            {
                AddLookup(p_Caller, p_Moniker, p_Callback, p_Args);
                return Result.Success;
            }
            VisualApplet l_Child = Create(l_Type);
            l_Child.Caller = p_Caller;
            l_Child.Callback = p_Callback;
            l_Child.CallerSourceId = p_Caller.VContext.SourceID;
            return Start(l_Child, p_Args);
        }

        /// <summary>SetDefaultValues, then the InitView overload fitting the arguments.</summary>
        private static Result Start(VisualApplet p_Applet, object[] p_Args)
        {
            MethodInfo l_InitView = p_Applet.GetType().GetMethods().FirstOrDefault(m => m.Name == "InitView" && Fits(m.GetParameters(), p_Args));
            if (l_InitView == null) return new Result(p_Applet, 1, ResultSeverity.Error, "No InitView for these arguments");
            Result l_Res = p_Applet.SetDefaultValues();
            if (l_Res.IsSuccess) l_Res += Invoke(l_InitView, p_Applet, p_Args);
            return l_Res;
        }

        internal void AddLookup(VisualApplet p_Caller, string p_Moniker, EventDelegate p_Callback, object[] p_Args)
        {
            m_Lookups.Add(new PendingLookup { Applet = p_Caller, Callback = p_Callback, SourceId = p_Caller.VContext.SourceID, Moniker = p_Moniker, Arguments = p_Args });
        }

        private VisualApplet Create(Type p_Type)
        {
            VisualApplet l_Applet = (VisualApplet)Activator.CreateInstance(p_Type);
            l_Applet.Host = this;
            l_Applet.VContext.Session = m_Session;
            l_Applet.VContext.InstanceId = "Applet" + (++m_AppletCount);
            l_Applet.VContext.ControlValues = new Hashtable();
            return l_Applet;
        }

        private void Clear(UserControlContainer p_Container)
        {
            foreach (HostView l_View in m_Views) l_View.Controls.RemoveAll(c => c.Key.StartsWith(p_Container.Key + "_"));
            p_Container.Controls.Clear();
            p_Container.ViewName = null;
        }

        /// <summary>A tab control shows its first page when its view opens: that page's OnClick is raised.</summary>
        private void OpenFirstTabs(VisualApplet p_Applet, List<TabControl> p_Tabs)
        {
            foreach (TabControl l_TabControl in p_Tabs)
            {
                TabPage l_Page = l_TabControl.Controls.OfType<TabPage>().FirstOrDefault();
                string l_Handler;
                if (l_Page != null && l_Page.ClientEvents.TryGetValue("OnClick", out l_Handler))
                {
                    Enqueue(p_Applet, l_TabControl.Key, () => Call(p_Applet, l_Handler, new object[] { l_Page.ID }));
                }
            }
        }

        private void Begin()
        {
            m_Commands.Clear();
            m_SetByEvent.Clear();
            foreach (Grid l_Grid in m_Views.SelectMany(v => v.Controls).OfType<Grid>()) l_Grid.State.ClearPending();
        }

        private void Enqueue(VisualApplet p_Applet, string p_SourceId, Func<Result> p_Action)
        {
            m_Queue.Enqueue(() => Run(p_Applet, p_SourceId, null, p_Action));
        }

        /// <summary>Runs an applet's code for an event of a view (the applet's top view when null).</summary>
        private Result Run(VisualApplet p_Applet, string p_SourceId, HostView p_View, Func<Result> p_Action)
        {
            HostView l_View = p_View ?? TopViewOf(p_Applet);
            Hashtable l_Values = new Hashtable();
            if (l_View != null)
            {
                foreach (WebControlBase l_Control in l_View.Controls.Where(c => !(c is GridColumn) && c.Value != null)) l_Values[l_Control.Key] = l_Control.Value;
            }
            p_Applet.VContext.SourceID = p_SourceId;
            p_Applet.VContext.ControlValues = l_Values;
            return p_Action() ?? Result.Success;
        }

        /// <summary>Runs what the event started (InitialLoads, first tabs, callbacks), then shows the bound values again.</summary>
        private Result Settle(Result p_Result)
        {
            while (m_Queue.Count > 0) p_Result += m_Queue.Dequeue()();
            foreach (WebControlBase l_Control in m_Views.SelectMany(v => v.Controls).Where(c => c.Binding != null && !m_SetByEvent.Contains(c)))
            {
                Binder.Show(l_Control);
            }
            return p_Result;
        }

        /// <summary>Calls an applet method by name: a params object[] overload gets the arguments, else one with as many parameters, else one without.</summary>
        private static Result Call(VisualApplet p_Applet, string p_Method, object[] p_Args)
        {
            MethodInfo[] l_Methods = p_Applet.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == p_Method).ToArray();
            MethodInfo l_Method = l_Methods.FirstOrDefault(IsParams) ?? l_Methods.FirstOrDefault(m => m.GetParameters().Length == p_Args.Length)
                ?? l_Methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (l_Method == null) throw new MissingMethodException(p_Applet.GetType().FullName, p_Method);
            object[] l_Args = IsParams(l_Method) ? new object[] { p_Args } : l_Method.GetParameters().Length == 0 ? new object[0] : p_Args;
            return Invoke(l_Method, p_Applet, l_Args);
        }

        private static bool IsParams(MethodInfo p_Method)
        {
            ParameterInfo[] l_Parameters = p_Method.GetParameters();
            return l_Parameters.Length == 1 && l_Parameters[0].ParameterType == typeof(object[]);
        }

        private static bool Fits(ParameterInfo[] p_Parameters, object[] p_Args)
        {
            return p_Parameters.Length == p_Args.Length && p_Parameters.Select((p, i) => p_Args[i] == null
                ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(p_Args[i])).All(b => b);
        }

        private static Result Invoke(MethodInfo p_Method, object p_Target, object[] p_Args)
        {
            try
            {
                return p_Method.Invoke(p_Target, p_Args) as Result ?? Result.Success;
            }
            catch (TargetInvocationException l_Exception)
            {
                ExceptionDispatchInfo.Capture(l_Exception.InnerException).Throw();
                throw;
            }
        }
    }
}
