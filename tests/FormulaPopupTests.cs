/*
 * Exercises the formula popup that a lookup on a formula box or grid cell opens. The popup lists
 * the handlers of one Billing component's event in CalcGrid. Selecting a row and pressing button1
 * closes it and puts the handler's display name on the page, while its key is what gets saved.
 * button2 and button3 go through the code editor lookup to add and edit handlers, and OnDelete
 * removes one. Tests then save through the Session and read the stored records back, following
 * each formula reference to its handler name.
 */
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Hosting;
using Xunit;
using Record = Welririx.Core.Data.Record;

namespace DelinquencySetup.Tests
{
    /// <summary>The formula popup, formula picks for formula fields and for action grid rows.</summary>
    public class FormulaPopupTests
    {
        /// <summary>
        /// A fresh Session per test, since xUnit creates a new instance for each test.
        /// </summary>
        private readonly Session m_Session = new Session();

        private AppletHost Host
        {
            get { return m_Session.Host; }
        }

        /// <summary>A formula of another module: a handler of a Billing component's event.</summary>
        private static int AddFormula(string p_Component, string p_Event, string p_Name)
        {
            // A handler of the named component's event, stored with family "Billing". Its key is
            // returned so callers can compare it with the popup's hidden column.
            WelririxEventHandler l_Handler = new WelririxEventHandler { ProductFamilyName = "Billing", BusinessObjectName = p_Component, EventName = p_Event, HandlerDisplayName = p_Name };
            Assert.True(l_Handler.Add().IsSuccess);
            return l_Handler.HandlerKey;
        }

        private GridState.GridRow[] PopupRows()
        {
            // The grid's posted value is its GridState; its rows are copied so they can be indexed
            // and counted.
            return ((GridState)Host.Value("CalcGrid")).Rows.ToArray();
        }

        /// <summary>Opens the popup from a lookup button, checks it lists only the event's formula, selects it and presses Select.</summary>
        private void PickFormula(string p_Id, string p_Component, string p_Event, string p_Name)
        {
            int l_Key = AddFormula(p_Component, p_Event, p_Name);
            Assert.True(Host.Fire(p_Id, "OnLookup").IsSuccess);
            Assert.Equal("SetupDelinquencyFormulaPopup.aspx", Host.Top.Name);
            // Single also checks that handlers added for other events or components are not
            // listed.
            GridState.GridRow l_Row = Assert.Single(PopupRows());
            Assert.Equal(p_Name, l_Row.Cells["dispName"].Value);
            Assert.Equal(l_Key, Converter.CastToInt(l_Row.Cells["intName"].Value));
            // Selects row 0 before Select; without a selection the popup refuses, as the last test
            // shows.
            Host.Post("CalcGrid", 0);
            Assert.True(Host.Fire("button1", "OnClick").IsSuccess);
        }

        private static Record Stored(string p_Table, string p_Column, object p_Value)
        {
            // Single fails unless exactly one row matches, so saved names must be unique per
            // table.
            return Database.Current.Table(p_Table).Records.Single(r => DataValues.Equal(r[p_Column], p_Value));
        }

        /// <summary>A milestone's notice grid (Notices node clicked) with a new row being edited.</summary>
        private void EditNewNotice()
        {
            // Builds the milestone tree, clicks the milestone's Notices node and posts -1 to the
            // notice grid, leaving a new row being edited.
            string l_Notices = m_Session.Child(m_Session.CreateMilestoneTree(), "Notices");
            Assert.True(m_Session.Click(l_Notices).IsSuccess);
            Host.Post("grdMSNotice", -1);
        }

        [Fact]
        public void Picking_an_entry_formula_shows_its_name_and_saves_its_key_with_the_setup_group_and_scheme()
        {
            // Each entry formula is picked on its own create screen, in turn: setup, then group,
            // then scheme.
            Assert.True(m_Session.Menu(Session.Root, "Create Delinquency Setup").IsSuccess);
            PickFormula("ebEntryGroupFormula", "DelinquencySetup", "EntryGroupFormula", "Group entry");
            Assert.Equal("ManageDelinquencySetup.aspx", Host.Top.Name);
            Assert.Equal("Group entry", Host.Value("ebEntryGroupFormula"));
            // Saving after the pick posts the key field and value. The formula must already be on
            // the page.
            Assert.True(m_Session.Save("btnDelinquencySetupTypeSave", "ebSetupName", "North").IsSuccess);
            string l_Setup = m_Session.Child(Session.Root, "North");

            Assert.True(m_Session.Menu(l_Setup, "Create Group").IsSuccess);
            PickFormula("ebEntrySchemeFormula", "DelinquencyGroup", "EntrySchemeFormula", "Scheme entry");
            Assert.Equal("Scheme entry", Host.Value("ebEntrySchemeFormula"));
            Assert.True(m_Session.Save("btnDelinquencyGroupTypeSave", "ebGroupKey", "G1").IsSuccess);

            Assert.True(m_Session.Menu(m_Session.Child(l_Setup, "G1"), "Create Scheme").IsSuccess);
            PickFormula("ebEntryMilestoneFormula", "DelinquencyScheme", "EntryMilestoneFormula", "Milestone entry");
            Assert.Equal("Milestone entry", Host.Value("ebEntryMilestoneFormula"));
            Assert.True(m_Session.Save("btnDelinquencySchemeSave", "ebSchemeKey", "S1").IsSuccess);

            // Follow reads through the stored formula reference, so each record must hold a
            // handler key for the right event.
            Assert.Equal("Group entry", Stored("DelinquencySetup", "DelinquencySetupName", "North").Follow("EntryGroupFormula.HandlerDisplayName"));
            Assert.Equal("Scheme entry", Stored("DelinquencyGroup", "Code", "G1").Follow("EntrySchemeFormula.HandlerDisplayName"));
            Assert.Equal("Milestone entry", Stored("DelinquencyScheme", "Code", "S1").Follow("EntryMilestoneFormula.HandlerDisplayName"));
        }

        [Fact]
        public void Each_milestone_formula_box_picks_from_its_own_event_and_saves_to_its_own_field()
        {
            // The event name and milestone column are kept apart because they differ for the
            // auto-decrement row.
            string[][] l_Boxes =
            {
                // dropdown, formula box, event, milestone column
                new[] { "ddDurationSpecifier", "ebDurationFormula", "DurationFormula", "DurationFormula" },
                new[] { "ddCreditHistoryPoint", "ebCreditHistoryFormula", "CreditRatingPointsFormula", "CreditRatingPointsFormula" },
                new[] { "ddNextMileStone", "ebNextMilestoneFormula", "NextMilestoneFormula", "NextMilestoneFormula" },
                new[] { "ddDecrementMilestone", "ebDecrementMilestoneFormula", "DecrementMilestoneFormula", "DecrementMilestoneFormula" },
                new[] { "ddPaymentReversalMileStone", "ebPaymentReverseMilestoneFormula", "ReversePayMilestoneFormula", "ReversePayMilestoneFormula" },
                new[] { "ddAutoDecrementMilestone", "ebAutoDecrementMilestoneFormula", "AutoDecrementMilestoneFormula", "AutoDecrementMSFormula" },
                new[] { "ddResolve", "ebResolveFormula", "ResolveFormula", "ResolveFormula" },
                new[] { "ddResolutionCode", "ebResolutionCodeFormula", "ResolutionCodeFormula", "ResolutionCodeFormula" },
            };
            string l_Scheme = m_Session.CreateScheme(m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1"), "S1");
            Assert.True(m_Session.Menu(m_Session.Child(l_Scheme, "Delinquency Milestones"), "Create Milestone").IsSuccess);

            foreach (string[] l_Box in l_Boxes)
            {
                // Posts "Formula" into the specifier dropdown and raises its select event before
                // the formula box is looked up.
                Host.Post(l_Box[0], "Formula");
                Assert.True(Host.Fire(l_Box[0], "OnSelect").IsSuccess);
                // Naming each formula after its event makes every box's formula distinct, so the
                // final check shows which field got which handler.
                PickFormula(l_Box[1], "DelinquencyMilestone", l_Box[2], l_Box[2] + " rule");
                Assert.Equal(l_Box[2] + " rule", Host.Value(l_Box[1]));
            }
            Assert.True(m_Session.Save("btnDelinquencyMilestoneSave", "ebMilestoneCode", "M1", "ebLevel", 1).IsSuccess);

            Record l_Milestone = Stored("DelinquencyMilestone", "Code", "M1");
            foreach (string[] l_Box in l_Boxes)
            {
                // Each column must resolve to the handler picked in its own box.
                Assert.Equal(l_Box[2] + " rule", l_Milestone.Follow(l_Box[3] + ".HandlerDisplayName"));
            }
        }

        [Fact]
        public void Picking_a_condition_formula_fills_the_row_being_edited_and_the_grid_saves_it()
        {
            // A formula for the one-off charge event. The notice lookup must not list it, which
            // PickFormula's Single enforces.
            AddFormula("DelinquencyMSOneoffCharge", "ConditionFormula", "Charge rule");
            Welririx.Core.Notice.CorrespondenceProcessSetup l_Letter = new Welririx.Core.Notice.CorrespondenceProcessSetup { Name = "Letter" };
            Assert.True(l_Letter.Add().IsSuccess);
            EditNewNotice();
            // Fills the rest of the new notice row before the formula is picked.
            Host.Post("gcCorrespondenceProcessSetupKey", l_Letter.CorrespondenceProcessSetupKey);
            Host.Post("gdPerformOn", "Entry");
            Host.Post("gcDisplayOrder", 1);

            PickFormula("gcNoticeConditionFormula", "DelinquencyMSNotice", "ConditionFormula", "Big debt");

            // Select closed the popup, so the milestone page is on top again with the row still
            // being edited.
            Assert.Equal("SetupDelinquency.aspx", Host.Top.Name);
            Assert.Equal("Big debt", Host.Value("gcNoticeConditionFormula"));
            // The row keeps the handler key beside the displayed name; OnCreate must store this
            // key.
            int l_Key = Converter.CastToInt(Host.Value("gcHandlerKey"));
            Assert.True(Host.Fire("grdMSNotice", "OnCreate").IsSuccess);
            // Creating the row writes exactly one notice record whose ConditionFormula is the
            // picked key.
            Record l_Notice = Assert.Single(Database.Current.Table("DelinquencyMSNotice").Records);
            Assert.True(DataValues.Equal(l_Key, l_Notice["ConditionFormula"]));
            Assert.Equal("Big debt", l_Notice.Follow("ConditionFormula.HandlerDisplayName"));
        }

        [Fact]
        public void The_popup_adds_edits_and_deletes_formulas_of_its_event_through_the_code_editor()
        {
            Assert.True(m_Session.Menu(Session.Root, "Create Delinquency Setup").IsSuccess);
            Assert.True(Host.Fire("ebEntryGroupFormula", "OnLookup").IsSuccess);
            // No handler exists yet for the setup's EntryGroupFormula event.
            Assert.Empty(PopupRows());

            Assert.True(Host.Fire("button2", "OnClick").IsSuccess);
            PendingLookup l_Editor = Assert.Single(Host.Lookups);
            Assert.Equal("Welririx.EventMaintenance.CodeEventApplet", l_Editor.Moniker);
            // The code editor is asked for the component's full moniker, the event and
            // "component".
            Assert.Equal(new object[] { "Welririx.Billing.DelinquencySetup", "EntryGroupFormula", "component" }, l_Editor.Arguments);
            // Stands in for the code editor handing back a name and code. The popup then lists the
            // new handler, stored under the popup's event.
            Assert.True(Host.Pick("Late fee", "return Balance > 100;").IsSuccess);
            GridState.GridRow l_Row = Assert.Single(PopupRows());
            Assert.Equal("Late fee", l_Row.Cells["dispName"].Value);
            Assert.Equal("EntryGroupFormula", Stored("EventHandler", "HandlerDisplayName", "Late fee")["EventName"]);

            Host.Post("CalcGrid", 0);
            // With row 0 selected, button3 edits that handler. The single EventHandler record
            // afterwards shows the edit replaced it instead of adding one.
            Assert.True(Host.Fire("button3", "OnClick").IsSuccess);
            Assert.True(Host.Pick("Late fee over 200", "return Balance > 200;").IsSuccess);
            Assert.Equal("Late fee over 200", Assert.Single(PopupRows()).Cells["dispName"].Value);
            Assert.Equal("return Balance > 200;", Assert.Single(Database.Current.Table("EventHandler").Records)["Code"]);

            Host.Post("CalcGrid", 0);
            // Deleting the selected row removes its handler record.
            Assert.True(Host.Fire("CalcGrid", "OnDelete").IsSuccess);
            Assert.Empty(Database.Current.Table("EventHandler").Records);
        }

        [Fact]
        public void Another_module_opening_the_popup_with_owner_and_event_sees_that_events_formulas()
        {
            AddFormula("DelinquencySetup", "EntryGroupFormula", "Late fee");
            AddFormula("DelinquencyGroup", "EntrySchemeFormula", "Scheme entry");
            // Opening the popup applet directly by moniker, with owner and event, must list only
            // that event's handlers. Scheme entry is left out.
            Assert.True(Host.Open("Welririx.Billing.SetupDelinquencyFormulaPopupApplet", "Welririx.Billing.DelinquencySetup", "EntryGroupFormula").IsSuccess);
            Assert.Equal("SetupDelinquencyFormulaPopup.aspx", Host.Top.Name);
            Assert.Equal("Late fee", Assert.Single(PopupRows()).Cells["dispName"].Value);
        }

        [Fact]
        public void Select_with_no_formula_selected_is_refused_and_keeps_what_was_there()
        {
            EditNewNotice();
            Assert.True(Host.Fire("gcNoticeConditionFormula", "OnLookup").IsSuccess);
            // The notice row's formula lookup is open with nothing selected in CalcGrid.
            Result l_Result = Host.Fire("button1", "OnClick");
            Assert.False(l_Result.IsSuccess);
            Assert.Equal("No formula was selected.", l_Result.Description);
            // The refused Select leaves the row's handler key unset.
            Assert.Null(Host.Value("gcHandlerKey"));

            Assert.True(m_Session.Menu(Session.Root, "Create Delinquency Setup").IsSuccess);
            PickFormula("ebEntryGroupFormula", "DelinquencySetup", "EntryGroupFormula", "Late fee");
            AddFormula("DelinquencySetup", "EntryGroupFormula", "Old fee");
            Assert.True(Host.Fire("ebEntryGroupFormula", "OnLookup").IsSuccess);
            // Selects the "Old fee" row by its position, then deletes it, leaving no selection for
            // the Select below.
            Host.Post("CalcGrid", PopupRows().ToList().FindIndex(r => "Old fee".Equals(r.Cells["dispName"].Value)));
            Assert.True(Host.Fire("CalcGrid", "OnDelete").IsSuccess);
            l_Result = Host.Fire("button1", "OnClick");
            Assert.False(l_Result.IsSuccess);
            Assert.Equal("No formula was selected.", l_Result.Description);
            // The refused Select keeps the formula picked earlier, and saving stores that one.
            Assert.Equal("Late fee", Host.Value("ebEntryGroupFormula"));
            Assert.True(m_Session.Save("btnDelinquencySetupTypeSave", "ebSetupName", "South").IsSuccess);
            Assert.Equal("Late fee", Stored("DelinquencySetup", "DelinquencySetupName", "South").Follow("EntryGroupFormula.HandlerDisplayName"));
        }
    }
}
