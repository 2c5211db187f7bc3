/*
 * Drives the delinquency setup screens through a Session. Tree menu items open the group, scheme
 * and milestone popups, values are posted into their boxes, and a save button is fired. Each test
 * then checks the rows in Database.Current and the commands the host sent back. CmdResetNode
 * commands show which tree node is refreshed, and CmdSetValidationMsg commands show which box
 * refused its text. Rows that the popups only look up, such as resolutions and formulas, are
 * written straight into their tables with Insert. Two lookup applets are also opened on their own
 * in a fresh AppletHost.
 */
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Record = Welririx.Core.Data.Record;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Hosting;
using Xunit;

namespace DelinquencySetup.Tests
{
    /// <summary>Groups, schemes and milestones through their popups; the milestone and schemes lookups.</summary>
    public class RecordPopupTests
    {
        private const string SaveGroup = "btnDelinquencyGroupTypeSave";
        private const string SaveScheme = "btnDelinquencySchemeSave";
        private const string SaveMilestone = "btnDelinquencyMilestoneSave";
        /// <summary>
        /// Specifiers, FormulaBoxes, FormulaEvents and FormulaColumns are parallel arrays. The same
        /// index names one milestone field's dropdown, formula box, handler event and record
        /// column, so index 6 is the resolve field in each. Columns match the event names except at
        /// index 5, where the column is AutoDecrementMSFormula.
        /// </summary>
        private static readonly string[] Specifiers = { "ddDurationSpecifier", "ddCreditHistoryPoint", "ddNextMileStone", "ddDecrementMilestone",
            "ddPaymentReversalMileStone", "ddAutoDecrementMilestone", "ddResolve", "ddResolutionCode" };
        private static readonly string[] FormulaBoxes = { "ebDurationFormula", "ebCreditHistoryFormula", "ebNextMilestoneFormula", "ebDecrementMilestoneFormula",
            "ebPaymentReverseMilestoneFormula", "ebAutoDecrementMilestoneFormula", "ebResolveFormula", "ebResolutionCodeFormula" };
        private static readonly string[] FormulaEvents = { "DurationFormula", "CreditRatingPointsFormula", "NextMilestoneFormula", "DecrementMilestoneFormula",
            "ReversePayMilestoneFormula", "AutoDecrementMilestoneFormula", "ResolveFormula", "ResolutionCodeFormula" };
        private static readonly string[] FormulaColumns = { "DurationFormula", "CreditRatingPointsFormula", "NextMilestoneFormula", "DecrementMilestoneFormula",
            "ReversePayMilestoneFormula", "AutoDecrementMSFormula", "ResolveFormula", "ResolutionCodeFormula" };
        /// <summary>
        /// Each test gets its own instance and so its own Session; Host is that session's
        /// AppletHost.
        /// </summary>
        private readonly Session m_Session = new Session();

        private AppletHost Host
        {
            get { return m_Session.Host; }
        }

        private static Record Find(string p_Table, string p_Code)
        {
            // SingleOrDefault gives null when no row has the code and throws when two rows do.
            // Tests therefore call it only on codes that occur once in the whole table, not just
            // once under one parent. p_Code.Equals matches only a string cell with the same text.
            return Database.Current.Table(p_Table).Records.SingleOrDefault(r => p_Code.Equals(r["Code"]));
        }

        private static int Key(object p_Reference)
        {
            // Any value that is not a RecordRef, such as an empty reference, gives 0. Tests
            // compare with 0 to check that no row was linked.
            return p_Reference is RecordRef ? ((RecordRef)p_Reference).Key : 0;
        }

        private static int Insert(string p_Table, params string[] p_ColumnsAndValues)
        {
            Record l_Record = new Record(p_Table);
            // Arguments are read as column and value pairs. With an odd count, the last item has
            // no partner and is skipped, so ("Code", "PAID") sets one column. The result is the
            // key of the new row, which tests compare with Key of a reference.
            for (int l_Index = 0; l_Index + 1 < p_ColumnsAndValues.Length; l_Index += 2)
            {
                l_Record[p_ColumnsAndValues[l_Index]] = p_ColumnsAndValues[l_Index + 1];
            }
            return Database.Current.Table(p_Table).Insert(l_Record);
        }

        /// <summary>A formula (event handler) of a milestone event; returns its key.</summary>
        private static int Formula(string p_Event, string p_Name)
        {
            // The handler display name is the text a formula box accepts. It counts only for the
            // event given, so a name under NextMilestoneFormula is refused in the duration formula
            // box.
            return Insert("EventHandler", "ProductFamilyName", "Billing", "BusinessObjectName", "DelinquencyMilestone", "EventName", p_Event, "HandlerDisplayName", p_Name);
        }

        /// <summary>Types a value into a box and leaves it (its OnChange).</summary>
        private Result Type(string p_Box, string p_Value)
        {
            // Posting and then firing mirrors typing into the box and leaving it. The result is
            // what the OnChange handling returned.
            Host.Post(p_Box, p_Value);
            return Host.Fire(p_Box, "OnChange");
        }

        private Result Select(string p_DropDown, string p_Item)
        {
            Host.Post(p_DropDown, p_Item);
            return Host.Fire(p_DropDown, "OnSelect");
        }

        /// <summary>Opens the milestone lookup from a box and picks the milestone with the code; returns the codes it listed.</summary>
        private string[] PickMilestone(string p_Box, string p_Code)
        {
            Assert.True(Host.Fire(p_Box, "OnLookup").IsSuccess);
            Assert.Equal("SetupDelinquencyDecrementMilestone.ascx", Host.Top.Name);
            GridState l_Grid = (GridState)Host.Value("grdDecrementMilestone");
            string[] l_Codes = l_Grid.Rows.Select(r => Converter.CastToString(r.Cells["DelinquencyMilestone.Code"].Value)).ToArray();
            // The grid is selected by row index, and a code that is not listed gives IndexOf -1.
            // The codes come back in grid order, so callers sort them before comparing.
            Host.Post("grdDecrementMilestone", l_Codes.ToList().IndexOf(p_Code));
            Assert.True(Host.Fire("grdDecrementMilestone", "OnSelect").IsSuccess);
            return l_Codes;
        }

        private bool Refused(string p_Box, string p_Message)
        {
            // EndsWith lets a short box name match a control id that carries a prefix, such as one
            // ending in "_ebNextMilestone". The message must match exactly.
            return Host.Commands.OfType<CmdSetValidationMsg>().Any(c => c.ControlId.EndsWith(p_Box) && c.Message == p_Message);
        }

        [Fact]
        public void Creating_and_opening_a_group_saves_its_values_and_refreshes_its_setup_node()
        {
            string l_North = m_Session.CreateSetup("North");

            Assert.True(m_Session.Menu(l_North, "Create Group").IsSuccess);
            Assert.Equal("ManageDelinquencyGroup.aspx", Host.Top.Name);
            Assert.True(m_Session.Save(SaveGroup, "ebGroupKey", "G1", "ebDisplayOrder", "4").IsSuccess);
            // The group's setup node is reset so the tree reloads its children after the save.
            Assert.Contains(Host.Commands.OfType<CmdResetNode>(), c => c.NodeId == l_North);
            Record l_Group = Find("DelinquencyGroup", "G1");
            Assert.Equal(4, Converter.CastToInt(l_Group["DisplayOrder"]));
            // Follow walks the reference path from the group to its setup's name.
            Assert.Equal("North", l_Group.Follow("DelinquencySetup.DelinquencySetupName"));

            Assert.True(m_Session.Menu(m_Session.Child(l_North, "G1"), "Open Group").IsSuccess);
            Assert.Equal("G1", Host.Value("ebGroupKey"));
            Assert.Equal("4", Host.Value("ebDisplayOrder"));
            // Saving from the Open Group popup edits the same row. The table still holds one
            // record with the original key, now with code G2 and display order 7.
            Assert.True(m_Session.Save(SaveGroup, "ebGroupKey", "G2", "ebDisplayOrder", "7").IsSuccess);

            Assert.False(Host.Top.IsPopup);
            Assert.Contains(Host.Commands.OfType<CmdResetNode>(), c => c.NodeId == l_North);
            Record l_Saved = Database.Current.Table("DelinquencyGroup").Records.Single();
            Assert.Equal(l_Group.Key, l_Saved.Key);
            Assert.Equal("G2", l_Saved["Code"]);
            Assert.Equal(7, Converter.CastToInt(l_Saved["DisplayOrder"]));
        }

        [Fact]
        public void A_group_code_is_refused_twice_in_a_setup_but_not_in_another_setup()
        {
            string l_North = m_Session.CreateSetup("North"), l_South = m_Session.CreateSetup("South");
            m_Session.CreateGroup(l_North, "G1");
            string l_G2 = m_Session.CreateGroup(l_North, "G2");
            m_Session.CreateGroup(l_South, "G1");

            m_Session.Menu(l_North, "Create Group");
            // North already has G1, so the save is refused on the code box and the popup stays
            // open. The same popup then saves G3.
            m_Session.Save(SaveGroup, "ebGroupKey", "G1");
            Assert.True(Host.Top.IsPopup);
            Assert.True(Refused("ebGroupKey", "A delinquency group with this code already exists."));
            Assert.True(m_Session.Save(SaveGroup, "ebGroupKey", "G3").IsSuccess);

            m_Session.Menu(l_G2, "Open Group");
            // Renaming G2 to G1 is refused too and leaves G2 as it was.
            m_Session.Save(SaveGroup, "ebGroupKey", "G1");
            Assert.True(Refused("ebGroupKey", "A delinquency group with this code already exists."));
            Assert.NotNull(Find("DelinquencyGroup", "G2"));
            // Two G1 rows, North's and South's, show that the duplicate rule is per setup and that
            // no refused save wrote a row.
            Assert.Equal(2, Database.Current.Table("DelinquencyGroup").Records.Count(r => "G1".Equals(r["Code"])));
        }

        [Fact]
        public void Creating_and_opening_a_scheme_saves_its_values_and_refreshes_its_group_node()
        {
            string l_G1 = m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1");

            Assert.True(m_Session.Menu(l_G1, "Create Scheme").IsSuccess);
            Assert.Equal("ManageDelinquencyScheme.aspx", Host.Top.Name);
            Assert.True(m_Session.Save(SaveScheme, "ebSchemeKey", "S1", "ebDisplayOrder", "2", "cmtSchemeComments", "Monthly").IsSuccess);
            Assert.Contains(Host.Commands.OfType<CmdResetNode>(), c => c.NodeId == l_G1);
            Record l_Scheme = Find("DelinquencyScheme", "S1");
            Assert.Equal("Monthly", l_Scheme["Comments"]);
            Assert.Equal("G1", l_Scheme.Follow("Group.Code"));

            Assert.True(m_Session.Menu(m_Session.Child(l_G1, "S1"), "Open Scheme").IsSuccess);
            Assert.Equal("S1", Host.Value("ebSchemeKey"));
            Assert.Equal("Monthly", Host.Value("cmtSchemeComments"));
            // Only the display order is posted; the code and comments loaded into the popup are
            // saved back unchanged.
            Assert.True(m_Session.Save(SaveScheme, "ebDisplayOrder", "5").IsSuccess);

            Assert.Contains(Host.Commands.OfType<CmdResetNode>(), c => c.NodeId == l_G1);
            Record l_Saved = Database.Current.Table("DelinquencyScheme").Records.Single();
            Assert.Equal(5, Converter.CastToInt(l_Saved["DisplayOrder"]));
            Assert.Equal("S1", l_Saved["Code"]);
        }

        [Fact]
        public void A_scheme_code_is_refused_twice_in_a_group_but_not_in_another_group()
        {
            string l_North = m_Session.CreateSetup("North");
            string l_G1 = m_Session.CreateGroup(l_North, "G1"), l_G2 = m_Session.CreateGroup(l_North, "G2");
            m_Session.CreateScheme(l_G1, "S1");
            m_Session.CreateScheme(l_G2, "S1");

            m_Session.Menu(l_G1, "Create Scheme");
            // S1 already exists under G1, so this save is refused. S1 under G2 was accepted
            // earlier, and the count stays at the two schemes created first.
            m_Session.Save(SaveScheme, "ebSchemeKey", "S1");

            Assert.True(Host.Top.IsPopup);
            Assert.True(Refused("ebSchemeKey", "A delinquency scheme with this code already exists."));
            Assert.Equal(2, Database.Current.Table("DelinquencyScheme").Records.Count());
        }

        [Fact]
        public void A_milestone_keeps_the_values_and_milestones_typed_in_its_value_views()
        {
            string l_S1 = m_Session.CreateScheme(m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1"), "S1");
            string[] l_Boxes = { "ebNextMilestone", "ebDecrementMilestone", "ebReversePaymentMilestone", "ebAutoDecrementMilestone" };
            // Milestones M1 to M4 at levels 1 to 4 give the value boxes valid names in this
            // scheme.
            for (int l_Level = 1; l_Level <= 4; l_Level++)
            {
                m_Session.CreateMilestone(l_S1, "M" + l_Level, l_Level);
            }
            int l_Paid = Insert("DelinquencyResolution", "Code", "PAID");
            string l_Milestones = m_Session.Child(l_S1, "Delinquency Milestones");

            Assert.True(m_Session.Menu(l_Milestones, "Create Milestone").IsSuccess);
            Assert.Equal("ManageDelinquencyMilestone.aspx", Host.Top.Name);
            for (int l_Index = 0; l_Index < 4; l_Index++)
            {
                // Box i gets milestone M(i+1): ebNextMilestone takes M1, ebDecrementMilestone M2,
                // ebReversePaymentMilestone M3 and ebAutoDecrementMilestone M4.
                Assert.True(Type(l_Boxes[l_Index], "M" + (l_Index + 1)).IsSuccess);
            }
            Assert.True(Type("ebResolutionCode", "PAID").IsSuccess);
            Assert.Empty(Host.Commands.OfType<CmdSetValidationMsg>());
            Assert.True(m_Session.Save(SaveMilestone, "ebMilestoneCode", "M5", "ebLevel", "5", "ebDurationValue", "30", "ebCreditRatingPoints", "7",
                "ebAutoDecrementBelowAmount", "10.5", "ebResolveBelowAmount", "2.5").IsSuccess);

            Assert.Contains(Host.Commands.OfType<CmdResetNode>(), c => c.NodeId == l_Milestones);
            Record l_M5 = Find("DelinquencyMilestone", "M5");
            // Numbers are cast back before comparing. The amounts typed as 10.5 and 2.5 come back
            // as decimals, and the scheme and resolution are read through their references.
            Assert.Equal(new object[] { 5, 30, 7, 10.5m, 2.5m, "S1", "PAID" }, new object[] { Converter.CastToInt(l_M5["Level"]),
                Converter.CastToInt(l_M5["Duration"]), Converter.CastToInt(l_M5["CreditRatingPoints"]), Converter.CastToDecimal(l_M5["AutoDecrementBelowAmount"]),
                Converter.CastToDecimal(l_M5["ResolveBelowAmount"]), l_M5.Follow("Scheme.Code"), l_M5.Follow("ResolutionCode.Code") });
            Assert.Equal(l_Paid, Key(l_M5["ResolutionCode"]));
            // The four milestone columns, in box order, point to M1 through M4.
            Assert.Equal(new[] { "M1", "M2", "M3", "M4" }, new[] { "NextMilestone", "DecrementMilestone", "ReversePayMilestone", "AutoDecrementMilestone" }
                .Select(c => l_M5.Follow(c + ".Code")));

            // The tree lists a milestone as its code followed by the level in parentheses, so M5
            // at level 5 is the node M5(5).
            Assert.True(m_Session.Menu(m_Session.Child(l_Milestones, "M5(5)"), "Open Milestone").IsSuccess);
            // Reopening shows every saved value as box text, including the codes of the linked
            // milestones and the resolution.
            Assert.Equal(new object[] { "M5", "5", "30", "7", "M1", "M2", "M3", "M4", "PAID" }, new[] { "ebMilestoneCode", "ebLevel", "ebDurationValue",
                "ebCreditRatingPoints" }.Concat(l_Boxes).Concat(new[] { "ebResolutionCode" }).Select(b => Host.Value(b)));
            Assert.True(m_Session.Save(SaveMilestone, "ebLevel", "6").IsSuccess);
            Record l_Saved = Find("DelinquencyMilestone", "M5");
            Assert.Equal(6, Converter.CastToInt(l_Saved["Level"]));
            // Only the level was posted, so every other column, compared as strings, must still
            // hold what the first save wrote.
            Assert.Equal(l_M5.Columns.Where(c => c != "Level").Select(c => Converter.CastToString(l_M5[c])),
                l_M5.Columns.Where(c => c != "Level").Select(c => Converter.CastToString(l_Saved[c])));
        }

        [Fact]
        public void A_milestone_keeps_the_formulas_named_in_its_formula_views_when_saved_and_opened_again()
        {
            string l_S1 = m_Session.CreateScheme(m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1"), "S1");
            // One handler is created per event, named F plus the event (for example
            // FDurationFormula), so each formula box has its own valid name.
            int[] l_Formulas = FormulaEvents.Select(e => Formula(e, "F" + e)).ToArray();
            string l_Milestones = m_Session.Child(l_S1, "Delinquency Milestones");

            m_Session.Menu(l_Milestones, "Create Milestone");
            for (int l_Index = 0; l_Index < 8; l_Index++)
            {
                // Each dropdown is switched to Formula before its formula box is typed into.
                Assert.True(Select(Specifiers[l_Index], "Formula").IsSuccess);
                Assert.True(Type(FormulaBoxes[l_Index], "F" + FormulaEvents[l_Index]).IsSuccess);
            }
            Assert.Empty(Host.Commands.OfType<CmdSetValidationMsg>());
            Assert.True(m_Session.Save(SaveMilestone, "ebMilestoneCode", "M1", "ebLevel", "1").IsSuccess);
            Record l_M1 = Find("DelinquencyMilestone", "M1");
            // The eight formula columns hold references whose keys match the handlers in event
            // order.
            Assert.Equal(l_Formulas, FormulaColumns.Select(c => Key(l_M1[c])));
            Assert.All(l_M1.Columns.Where(c => c.EndsWith("Specifier")), c => Assert.Equal("Formula", Converter.CastToString(l_M1[c])));
            // The count shows the record has exactly these eight specifier columns, and each holds
            // Formula.
            Assert.Equal(8, l_M1.Columns.Count(c => c.EndsWith("Specifier")));

            Assert.True(m_Session.Menu(m_Session.Child(l_Milestones, "M1(1)"), "Open Milestone").IsSuccess);
            Assert.Equal(FormulaEvents.Select(e => "F" + e), FormulaBoxes.Select(b => Host.Value(b)));
            Assert.True(Select("ddResolve", "Value").IsSuccess);
            Assert.True(m_Session.Save(SaveMilestone, "ebResolveBelowAmount", "2.5").IsSuccess);
            Assert.Contains(Host.Commands.OfType<CmdResetNode>(), c => c.NodeId == l_Milestones);

            l_M1 = Find("DelinquencyMilestone", "M1");
            // Switching ddResolve to Value drops the resolve formula at index 6. Its column now
            // gives key 0, while the other seven keep their handlers.
            l_Formulas[6] = 0;
            Assert.Equal(l_Formulas, FormulaColumns.Select(c => Key(l_M1[c])));
            Assert.Equal("Value", Converter.CastToString(l_M1["ResolveSpecifier"]));
            Assert.Equal(2.5m, Converter.CastToDecimal(l_M1["ResolveBelowAmount"]));
        }

        [Fact]
        public void Unknown_milestone_resolution_and_formula_names_are_refused_on_their_boxes()
        {
            string l_G1 = m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1");
            string l_S1 = m_Session.CreateScheme(l_G1, "S1");
            // M9 exists but in scheme S2, and Grace is a handler for NextMilestoneFormula. Both
            // names exist, yet each is wrong for the box it is typed into here.
            m_Session.CreateMilestone(m_Session.CreateScheme(l_G1, "S2"), "M9", 1);
            Formula("NextMilestoneFormula", "Grace");

            m_Session.Menu(m_Session.Child(l_S1, "Delinquency Milestones"), "Create Milestone");
            Type("ebNextMilestone", "M9");
            Assert.True(Refused("_ebNextMilestone", "Invalid milestone."));
            Type("ebResolutionCode", "NONE");
            Assert.True(Refused("_ebResolutionCode", "Invalid resolution code."));
            Select("ddDurationSpecifier", "Formula");
            Type("ebDurationFormula", "Grace");
            Assert.True(Refused("_ebDurationFormula", "Invalid formula."));

            // An empty formula box under a Formula specifier blocks the save with a message and
            // keeps the popup open.
            m_Session.Save(SaveMilestone, "ebMilestoneCode", "M1", "ebLevel", "1", "ebDurationFormula", "");
            Assert.Contains("A formula name is required for every field set to Formula.", Host.Messages);
            Assert.True(Host.Top.IsPopup);
            Select("ddDurationSpecifier", "Value");
            // No values are posted on this save. The code and level posted before stay in the
            // popup, and the duration now needs no formula.
            Assert.True(m_Session.Save(SaveMilestone).IsSuccess);
            Record l_M1 = Find("DelinquencyMilestone", "M1");
            // The refused milestone and resolution names were not stored, so both references give
            // key 0.
            Assert.Equal(new[] { 0, 0 }, new[] { Key(l_M1["NextMilestone"]), Key(l_M1["ResolutionCode"]) });
        }

        [Fact]
        public void A_milestone_code_is_refused_twice_in_a_scheme_but_not_in_another_scheme()
        {
            string l_G1 = m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1");
            string l_S1 = m_Session.CreateScheme(l_G1, "S1");
            m_Session.CreateMilestone(l_S1, "M1", 1);
            m_Session.CreateMilestone(m_Session.CreateScheme(l_G1, "S2"), "M1", 1);

            m_Session.Menu(m_Session.Child(l_S1, "Delinquency Milestones"), "Create Milestone");
            // M1 is taken in S1, though M1 in S2 was accepted. The refused save leaves the table
            // at the two milestones created first.
            m_Session.Save(SaveMilestone, "ebMilestoneCode", "M1", "ebLevel", "2");

            Assert.True(Host.Top.IsPopup);
            Assert.True(Refused("ebMilestoneCode", "A milestone with this code already exists in this scheme."));
            Assert.Equal(2, Database.Current.Table("DelinquencyMilestone").Records.Count());
        }

        [Fact]
        public void The_milestone_and_resolution_lookups_list_the_scheme_milestones_and_hand_the_pick_to_the_box_they_were_opened_from()
        {
            string l_G1 = m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1");
            string l_S1 = m_Session.CreateScheme(l_G1, "S1");
            m_Session.CreateMilestone(l_S1, "M1", 1);
            m_Session.CreateMilestone(l_S1, "M2", 2);
            m_Session.CreateMilestone(m_Session.CreateScheme(l_G1, "S2"), "M9", 1);
            int l_Paid = Insert("DelinquencyResolution", "Code", "PAID");

            m_Session.Menu(m_Session.Child(l_S1, "Delinquency Milestones"), "Create Milestone");
            // The lookup lists only S1's milestones, not S2's M9. Grid order is not checked, hence
            // the sort.
            Assert.Equal(new[] { "M1", "M2" }, PickMilestone("ebDecrementMilestone", "M2").OrderBy(c => c));
            Assert.Equal("ManageDelinquencyMilestone.aspx", Host.Top.Name);
            // The pick returns to the milestone popup and fills only the box the lookup was opened
            // from.
            Assert.Equal("M2", Host.Value("ebDecrementMilestone"));
            PickMilestone("ebNextMilestone", "M1");
            Assert.Equal("M1", Host.Value("ebNextMilestone"));
            // A second pick from another box leaves the first box as it was.
            Assert.Equal("M2", Host.Value("ebDecrementMilestone"));
            Assert.True(Host.Fire("ebResolutionCode", "OnLookup").IsSuccess);
            Assert.True(Host.Pick(AppletHost.Row("DelinquencyResolution.Code", "PAID")).IsSuccess);
            Assert.Equal("PAID", Host.Value("ebResolutionCode"));
            Assert.True(m_Session.Save(SaveMilestone, "ebMilestoneCode", "M3", "ebLevel", "3").IsSuccess);

            Record l_M3 = Find("DelinquencyMilestone", "M3");
            // Each box's pick is saved as the key of the chosen row: M2 for decrement, M1 for next
            // and PAID for the resolution.
            Assert.Equal(new[] { Find("DelinquencyMilestone", "M2").Key, Find("DelinquencyMilestone", "M1").Key, l_Paid },
                new[] { Key(l_M3["DecrementMilestone"]), Key(l_M3["NextMilestone"]), Key(l_M3["ResolutionCode"]) });
        }

        [Fact]
        public void A_search_of_the_milestone_lookup_keeps_to_its_scheme()
        {
            string l_G1 = m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1");
            m_Session.CreateMilestone(m_Session.CreateScheme(l_G1, "S1"), "M1", 1);
            m_Session.CreateMilestone(m_Session.CreateScheme(l_G1, "S2"), "M9", 1);
            AppletHost l_Host = new AppletHost();
            // The decrement milestone applet is opened directly, with the key of S1 as its only
            // argument, passed as text.
            Assert.True(l_Host.Open("Welririx.Billing.SetupDelinquencyDecrementMilestoneApplet", Find("DelinquencyScheme", "S1").Key.ToString()).IsSuccess);

            l_Host.Post("SearchEdit_ebCode", "M9");

            // M9 exists only in S2, so the search finds nothing and the grid stays empty.
            Assert.True(l_Host.Fire("btnSearch", "OnClick").IsNoDataFound);
            Assert.Empty(((GridState)l_Host.Value("grdDecrementMilestone")).Rows);
        }

        [Fact]
        public void The_schemes_popup_fills_its_search_boxes_and_lists_the_milestones_of_the_scheme_they_name()
        {
            string l_G1 = m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1");
            m_Session.CreateMilestone(m_Session.CreateScheme(l_G1, "S1"), "M1", 1);
            m_Session.CreateMilestone(m_Session.CreateScheme(l_G1, "S2"), "M9", 1);
            AppletHost l_Host = new AppletHost();

            // The three arguments are the setup, group and scheme names, in that order.
            Result l_Result = l_Host.Open("Welririx.Billing.SetupDelinquencySchemesPopupApplet", "North", "G1", "S1");

            Assert.True(l_Result.IsSuccess);
            Assert.Equal("SetupDelinquencySchemesPopup.ascx", l_Host.Top.Name);
            Assert.Equal(new object[] { "North", "G1", "S1" }, new[] { "Setup", "Group", "Scheme" }.Select(b => l_Host.Value("SearchEdit_ebDelinquency" + b)));
            GridState.GridRow l_Row = Assert.Single(((GridState)l_Host.Value("gdDelinquencySchemes")).Rows);
            // The single row carries S1's key as text, so S2 is filtered out by the scheme named
            // in the arguments.
            Assert.Equal(Find("DelinquencyScheme", "S1").Key.ToString(), l_Row.Cells["gcDelinquencySchemeKey"].Value);
        }
    }
}
