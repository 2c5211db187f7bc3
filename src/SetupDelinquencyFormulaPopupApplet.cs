/*
 * Drives a modal popup that lists the handlers attached to one event of a business component and
 * lets the user add, edit, delete or pick one. The InitView overloads open the popup page at 600
 * by 286 and save the owner moniker, event name, selected identity and, in some overloads, three
 * access IDs in applet state. InitialLoad and the handler methods read these values back, so an
 * InitView overload must run first. InitialLoad and OnRefreshGrid both load the event by the
 * owner's family and component names and turn each associated handler into a row of key and
 * display name. Adding or editing opens a CodeEventApplet child, and when that child returns it
 * calls OnRefreshGrid.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Billing {
    public class SetupDelinquencyFormulaPopupApplet : ChildVisualApplet {
        protected override string PageUrl {
            get { return PagePath + "/SetupDelinquencyFormulaPopup.aspx"; }
        }

        public SetupDelinquencyFormulaPopupApplet() {
        }

        /// <summary>
        /// Clears all six keys the InitView overloads can save, so a later opening of the popup
        /// does not see stale owner, event, selection or access values.
        /// </summary>
        protected override void CleanUpStateSettings() {
            base.CleanUpStateSettings();
            ClearStateValue("owner");
            ClearStateValue("event");
            ClearStateValue("selIdent");
            ClearStateValue("AddAccess");
            ClearStateValue("UpdAccess");
            ClearStateValue("DelAccess");
        }


        protected override Result SetDefaultValues() {
            Result r = Result.Success;

            r += base.SetDefaultValues();

            return r;
        }

        #region Open View Methods
        /// <summary>
        /// Calls the parameterless InitView first and opens the popup with the fixed title only if
        /// that succeeds. This overload does not save the access IDs.
        /// </summary>
        public Result InitView(string owner, string evtName) {
            Result r = Result.Success;

            r += InitView();
            if (r.IsSuccess) {
                r += InitView(false, owner, evtName, -1, "");
            }

            return r;
        }

        public Result InitView(string owner, string evtName, string sPopupTitle) {
            return InitView(true, owner, evtName, -1, sPopupTitle);
        }

        /// <summary>
        /// Saves the access IDs before opening, because the five-argument overload it calls stores
        /// only owner, event and selection.
        /// </summary>
        public Result InitView(string owner, string evtName, string sPopupTitle, int nAddAccess, int nUpdAccess, int nDelAccess) {
            Result r = Result.Success;

            SaveStateValue("AddAccess", nAddAccess);
            SaveStateValue("UpdAccess", nUpdAccess);
            SaveStateValue("DelAccess", nDelAccess);

            r = InitView(true, owner, evtName, -1, sPopupTitle);

            return r;
        }

        /// <summary>
        /// Opens the page as a 600 by 286 modal window, titled with sPopupTitle only when bUseTitle
        /// is true, then stores owner, event and selection for InitialLoad. The state is saved even
        /// when OpenModalWindow returns a failed Result. An exception skips the remaining saves, is
        /// shown in an error box, and r is returned as it stood at that point.
        /// </summary>
        public Result InitView(bool bUseTitle, string owner, string evtName, int selectedIdent, string sPopupTitle) {
            Result r = Result.Success;

            try {
                if (bUseTitle) {
                    r = OpenModalWindow(PageUrl, 600, 286, sPopupTitle);
                } else {
                    r = OpenModalWindow(PageUrl, 600, 286, "Formula Popup");
                }
                SaveStateValue("owner", owner);
                SaveStateValue("event", evtName);
                SaveStateValue("selIdent", selectedIdent);
            } catch (Exception e) {
                OpenErrorBox(e);
            }

            return r;
        }

        /// <summary>
        /// Works like the five-argument overload but also stores the three access IDs inside the
        /// same try block.
        /// </summary>
        public Result InitView(bool bUseTitle, string owner, string evtName, int selectedIdent, string sPopupTitle, int nAddAccess, int nUpdAccess, int nDelAccess) {
            Result r = Result.Success;

            try {
                if (bUseTitle) {
                    r = OpenModalWindow(PageUrl, 600, 286, sPopupTitle);
                } else {
                    r = OpenModalWindow(PageUrl, 600, 286, "Formula Popup");
                }
                SaveStateValue("owner", owner);
                SaveStateValue("event", evtName);
                SaveStateValue("selIdent", selectedIdent);
                SaveStateValue("AddAccess", nAddAccess);
                SaveStateValue("UpdAccess", nUpdAccess);
                SaveStateValue("DelAccess", nDelAccess);
            } catch (Exception e) {
                OpenErrorBox(e);
            }

            return r;
        }
        #endregion

        /// <summary>
        /// Builds the grid data on first load. It reads the saved owner and event, loads that
        /// event, and adds one row per associated handler, with HandlerKey as intName and
        /// HandlerDisplayName as dispName. The direct (int) cast of selIdent needs an InitView
        /// overload to have stored it first.
        /// </summary>
        protected override Result InitialLoad() {
            Result r = Result.Success;
            string owner = (string)GetStateValue("owner");
            string evtName = (string)GetStateValue("event");
            int selectedIdent = (int)GetStateValue("selIdent");
            int nAddAccess = Converter.CastToInt(GetStateValue("AddAccess"));
            int nUpdAccess = Converter.CastToInt(GetStateValue("UpdAccess"));
            int nDelAccess = Converter.CastToInt(GetStateValue("DelAccess"));

            // Page must be a SetupDelinquencyFormulaPopup. The as-cast gives null otherwise, and
            // the SelectionGrid access below would then throw.
            SetupDelinquencyFormulaPopup page = Page as SetupDelinquencyFormulaPopup;

            // Create Data Table
            DataTable dt = new DataTable();
            dt.Columns.Add("dispName");
            dt.Columns.Add("intName");

            // Find the Event
            IWelririxEvent ev = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, CurrentUser);
            // The owner moniker is split into product family and component name, and together with
            // the event name these identify the event to load.
            ev.ProductFamilyName = Moniker.GetFamilyName(owner);
            ev.BusinessObjectName = Moniker.GetCompName(owner);
            ev.Name = evtName;
            r = ev.Load();
            if (r.IsSuccess) {
                foreach (IEventHandler handler in ev.AssociatedEvents) {
                    DataRow row = dt.NewRow();
                    row["intName"] = handler.HandlerKey;
                    row["dispName"] = handler.HandlerDisplayName;
                    dt.Rows.Add(row);
                }

                // The grid is keyed on intName, so its rows are identified by handler key. The
                // three saved access IDs are assigned to its add, edit and delete access
                // properties.
                page.SelectionGrid.AddData(dt);

                page.SelectionGrid.KeyColumn = "intName";
                page.SelectionGrid.AddAccessID = nAddAccess;
                page.SelectionGrid.EditAccessID = nUpdAccess;
                page.SelectionGrid.DeleteAccessID = nDelAccess;
            }

            return r;
        }

        /// <summary>
        /// Opens the code-event child applet for the given method of the owner's event; when it
        /// returns, OnRefreshGrid rebuilds the handler rows.
        /// </summary>
        public Result OnEditFormula(string methodName) {
            Result r = Result.Success;
            string owner = (string)GetStateValue("owner");
            string evtName = (string)GetStateValue("event");

            GridState curFormulaGridState = (GridState)GetControlValue("CalcGrid");
            r = CallChildApplet("Welririx.EventMaintenance.CodeEventApplet", new EventDelegate(OnRefreshGrid), owner, evtName, "component", "", methodName);
            return r;
        }

        /// <summary>
        /// Uses the same child applet as editing but passes no method name.
        /// </summary>
        public Result OnAddFormula() {
            Result r = Result.Success;
            string owner = (string)GetStateValue("owner");
            string evtName = (string)GetStateValue("event");

            r = CallChildApplet("Welririx.EventMaintenance.CodeEventApplet", new EventDelegate(OnRefreshGrid), owner, evtName, "component");
            return r;
        }

        /// <summary>
        /// Closes the popup and hands the current CalcGrid state back as the modal result.
        /// </summary>
        public Result OnNavSelect() {
            GridState state = (GridState)GetControlValue("CalcGrid");
            return CloseModalView(state);
        }

        /// <summary>
        /// Deletes the first key in the grid's DeletedKeys. The key is parsed as an int and the
        /// handler is loaded. It is then deleted inside a transaction that commits only when both
        /// begin and delete succeed, and rolls back otherwise. An empty DeletedKeys list or a
        /// non-numeric key makes the indexing or int.Parse throw.
        /// </summary>
        public Result OnDeleteFormula() {
            string owner = (string)GetStateValue("owner");
            string evtName = (string)GetStateValue("event");

            GridState curFormulaGridState = (GridState)GetControlValue("CalcGrid");

            int curDelKey = int.Parse(Converter.CastToString(curFormulaGridState.DeletedKeys[0]));
            IEventHandler curFormula = (IEventHandler)ServerApplication.NewComponent("Welririx.Core.EventHandler", null, CurrentUser);
            curFormula.HandlerKey = curDelKey;
            Result r = curFormula.Load();
            if (r.IsSuccess) {
                r += curFormula.BeginTransaction();
                if (r.IsSuccess)
                    r += curFormula.Delete();
                if (r.IsSuccess)
                    curFormula.CommitTransaction();
                else
                    curFormula.RollBackTransaction();
            }
            return r;
        }

        /// <summary>
        /// Callback from the child applet, which ignores parms. Unlike InitialLoad, it calls Load
        /// on AssociatedEvents before reading the collection.
        /// </summary>
        public Result OnRefreshGrid(params object[] parms) {
            Result r = Result.Success;
            string owner = (string)GetStateValue("owner");
            string evtName = (string)GetStateValue("event");
            int selectedIdent = (int)GetStateValue("selIdent");

            GridState curFormulaGridState = (GridState)GetControlValue("CalcGrid");

            // Create Data Table
            DataTable dt = new DataTable();
            dt.Columns.Add("dispName");
            dt.Columns.Add("intName");

            // Find the Event
            IWelririxEvent ev = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, CurrentUser);
            ev.ProductFamilyName = Moniker.GetFamilyName(owner);
            ev.BusinessObjectName = Moniker.GetCompName(owner);
            ev.Name = evtName;
            r = ev.Load();
            if (r.IsSuccess) {
                ev.AssociatedEvents.Load();
                foreach (IEventHandler handler in ev.AssociatedEvents) {
                    DataRow row = dt.NewRow();
                    row["intName"] = handler.HandlerKey;
                    row["dispName"] = handler.HandlerDisplayName;
                    dt.Rows.Add(row);
                }
            }

            // The table is pushed into the CalcGrid state even when the event failed to load, in
            // which case it has no rows.
            curFormulaGridState.AddData(dt, false);

            return r;
        }
    }
}
