// Stand-in for the Welririx applet framework (Welririx.UI.Web): applets with their state, view context, component list and view operations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Hosting;

namespace Welririx.UI.Web.Events
{
    /// <summary>An applet method called back with the values a popup or lookup hands over.</summary>
    public delegate Result EventDelegate(params object[] p_Args);
}

namespace Welririx.UI.Web
{
    /// <summary>The request context of an applet's event.</summary>
    public class ViewContext
    {
        /// <summary>The user's session, shared by the applets.</summary>
        public IDictionary Session { get; internal set; }

        /// <summary>Decorated id of the control that raised the event.</summary>
        public string SourceID { get; internal set; }

        /// <summary>The posted values of the event's page, by decorated id.</summary>
        public IDictionary ControlValues { get; internal set; }

        /// <summary>Id of the applet instance.</summary>
        public string InstanceId { get; internal set; }
    }

    /// <summary>The components an applet keeps under aliases; views bind to them.</summary>
    public class ComponentList
    {
        private readonly Dictionary<string, IComponent> m_Items = new Dictionary<string, IComponent>();

        /// <summary>The component under the alias, or null.</summary>
        public IComponent GetByID(string p_Alias)
        {
            IComponent l_Component;
            m_Items.TryGetValue(p_Alias, out l_Component);
            return l_Component;
        }

        public void Add(IComponent p_Component, string p_Alias)
        {
            m_Items[p_Alias] = p_Component;
        }
    }

    /// <summary>Helpers shared by applets.</summary>
    public class AppletUtilities
    {
        /// <summary>Finds a formula by display name among the handlers of a component's event; key 0 when there is none.</summary>
        public Result ValidateFormula(IUser p_User, string p_Moniker, string p_EventName, string p_FormulaName, out int p_HandlerKey, out string p_HandlerDisplayName)
        {
            p_HandlerKey = 0;
            p_HandlerDisplayName = "";
            IWelririxEvent l_Event = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, p_User);
            l_Event.ProductFamilyName = Moniker.GetFamilyName(p_Moniker);
            l_Event.BusinessObjectName = Moniker.GetCompName(p_Moniker);
            l_Event.Name = p_EventName;
            Result l_Res = l_Event.Load();
            if (!l_Res.IsSuccess) return l_Res;
            foreach (IEventHandler l_Handler in l_Event.AssociatedEvents)
            {
                if (string.Equals(l_Handler.HandlerDisplayName, p_FormulaName, StringComparison.OrdinalIgnoreCase))
                {
                    p_HandlerKey = l_Handler.HandlerKey;
                    p_HandlerDisplayName = l_Handler.HandlerDisplayName;
                    break;
                }
            }
            return Result.Success;
        }
    }

    /// <summary>An applet: a screen of a module, with its views, state and components, run by the host.</summary>
    public abstract class VisualApplet
    {
        private readonly Hashtable m_State = new Hashtable();
        private readonly ComponentList m_CompList = new ComponentList();
        private readonly ViewContext m_Context = new ViewContext();

        internal AppletHost Host { get; set; }

        /// <summary>The applet that started this one with CallChildApplet, its callback and the SourceID of that event.</summary>
        internal VisualApplet Caller { get; set; }
        internal EventDelegate Callback { get; set; }
        internal string CallerSourceId { get; set; }

        public ViewContext VContext
        {
            get { return m_Context; }
        }

        public ComponentList CompList
        {
            get { return m_CompList; }
        }

        public IUser CurrentUser
        {
            get { return Host.User; }
        }

        /// <summary>The applet's top page (its popup when one is open).</summary>
        public Welririx.UI.Web.Controls.Page Page
        {
            get
            {
                HostView l_View = Host.TopViewOf(this);
                return l_View == null ? null : l_View.Page;
            }
        }

        /// <summary>The "Views" folder beside the applet's assembly (where it was loaded from, also when shadow-copied).</summary>
        protected string PagePath
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(GetType().Assembly.CodeBase).LocalPath), "Views").Replace('\\', '/'); }
        }

        /// <summary>The applet's own page.</summary>
        protected internal virtual string PageUrl
        {
            get { return null; }
        }

        /// <summary>Opens the applet's view; the portal calls it after SetDefaultValues.</summary>
        public virtual Result InitView()
        {
            return SetViewPage(PageUrl);
        }

        protected internal virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        /// <summary>Called by the host after a page or popup of the applet opened.</summary>
        protected internal virtual Result InitialLoad()
        {
            return Result.Success;
        }

        /// <summary>Called by the host after SwapView or FillTab loaded a view into the container (or tab control).</summary>
        protected internal virtual Result InitialLoad(string p_ContainerId)
        {
            return Result.Success;
        }

        /// <summary>Called by the host when the applet closes.</summary>
        protected internal virtual void CleanUpStateSettings()
        {
        }

        public void SaveStateValue(string p_Key, object p_Value)
        {
            m_State[p_Key] = p_Value;
        }

        public object GetStateValue(string p_Key)
        {
            return m_State[p_Key];
        }

        public void ClearStateValue(string p_Key)
        {
            m_State.Remove(p_Key);
        }

        /// <summary>The control with this decorated or raw id in the applet's views (top first), or null.</summary>
        public System.Web.UI.Control FindControl(string p_Id)
        {
            return Host.FindControl(this, p_Id, false);
        }

        /// <summary>The decorated id of a control; an already decorated or unknown id unchanged.</summary>
        public string GetDecoratedName(string p_Id)
        {
            WebControlBase l_Control = Host.FindControl(this, p_Id, false);
            return l_Control == null ? p_Id : l_Control.Key;
        }

        public object GetControlValue(string p_Id)
        {
            WebControlBase l_Control = Host.FindControl(this, p_Id, false);
            return l_Control == null ? null : l_Control.Value;
        }

        /// <summary>Value of the control whose id is, ends with "_" + or else contains the given text.</summary>
        public object GetControlValueContaining(string p_Part)
        {
            WebControlBase l_Control = Host.FindControl(this, p_Part, true);
            return l_Control == null ? null : l_Control.Value;
        }

        public Result SetControlValue(string p_Id, object p_Value)
        {
            return Host.SetValue(Host.FindControl(this, p_Id, false), p_Id, p_Value);
        }

        public Result SetControlValueContaining(string p_Part, object p_Value)
        {
            return Host.SetValue(Host.FindControl(this, p_Part, true), p_Part, p_Value);
        }

        public Result EnableControl(string p_Id, bool p_Enabled)
        {
            WebControlBase l_Control = Host.FindControl(this, p_Id, false);
            if (l_Control == null) return AppletHost.NotFound(p_Id);
            l_Control.Enabled = p_Enabled;
            return Result.Success;
        }

        /// <summary>True when every bound control of the applet's top page holds a value of its property's type.</summary>
        public bool ValidatePageControls()
        {
            return Host.Validate(this);
        }

        /// <summary>A text of the module's Views/Strings.xml.</summary>
        public string LoadLocalString(string p_Id)
        {
            return ServerApplication.Strings.LoadLocalString(p_Id);
        }

        public string LoadLocalString(string p_Id, params object[] p_Args)
        {
            return string.Format(LoadLocalString(p_Id), p_Args);
        }

        public Result LoadLocalString(ref string p_Text, string p_Id)
        {
            p_Text = LoadLocalString(p_Id);
            return string.IsNullOrEmpty(p_Text) ? Result.NoDataFound : Result.Success;
        }

        public Result OpenMessageBox(string p_Text)
        {
            return OpenMessageBox(p_Text, CmdShowMessageBox.MessageBoxType.OK);
        }

        public Result OpenMessageBox(string p_Text, CmdShowMessageBox.MessageBoxType p_Type)
        {
            return Host.Record(new CmdShowMessageBox(p_Text, p_Type));
        }

        public void OpenErrorBox(Exception p_Exception)
        {
            Host.Record(new CmdShowMessageBox(p_Exception.Message, CmdShowMessageBox.MessageBoxType.mtStop));
        }

        /// <summary>Shows the page as the applet's page.</summary>
        public Result SetViewPage(string p_Path)
        {
            return Host.OpenView(this, p_Path, false, 0, 0, null);
        }

        public Result SetViewTabTitle(string p_Title)
        {
            Host.TabTitle = p_Title;
            return Result.Success;
        }

        /// <summary>Opens a page of this applet as a popup on top.</summary>
        public Result OpenModalWindow(string p_Path, int p_Width, int p_Height, string p_Title)
        {
            return Host.OpenView(this, p_Path, true, p_Width, p_Height, p_Title);
        }

        /// <summary>Closes the applet's popup: runs the method named by a string argument on the page below, or hands the arguments to the caller's callback when the applet ends.</summary>
        public Result CloseModalView(params object[] p_Args)
        {
            return Host.CloseView(this, p_Args);
        }

        /// <summary>Loads a view into a container.</summary>
        public Result SwapView(string p_ContainerId, string p_Path)
        {
            return Host.LoadInto(this, p_ContainerId, null, p_Path);
        }

        /// <summary>Loads a view into a page of a tab control.</summary>
        public Result FillTab(string p_TabControlId, string p_TabPageId, string p_Path)
        {
            return Host.LoadInto(this, p_TabControlId, p_TabPageId, p_Path);
        }

        /// <summary>Starts an applet by moniker with the InitView overload fitting the arguments; the callback gets what it hands back.</summary>
        public Result CallChildApplet(string p_Moniker, EventDelegate p_Callback, params object[] p_Args)
        {
            return Host.CallChild(this, p_Moniker, p_Callback, p_Args);
        }

        /// <summary>Opens the platform's search window; the callback gets the picked GridState.</summary>
        public void OpenGenericSearchWindow(EventDelegate p_Callback, bool p_Popup, bool p_SearchOnOpen)
        {
            Host.AddLookup(this, "GenericSearch", p_Callback, new object[] { p_Popup, p_SearchOnOpen });
        }

        public object NewComponent(string p_Moniker)
        {
            return ServerApplication.NewComponent(p_Moniker, null, CurrentUser);
        }

        public object NewComponent(string p_Moniker, IUser p_User)
        {
            return ServerApplication.NewComponent(p_Moniker, null, p_User);
        }
    }

    /// <summary>An applet started by another applet.</summary>
    public abstract class ChildVisualApplet : VisualApplet
    {
    }
}
