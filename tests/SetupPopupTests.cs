/*
 * Tests for the delinquency setup popup, each run against a fresh database and an opened applet
 * through its own Session, since xUnit builds a new test class instance for every test. Helpers
 * seed bill type records straight into the database, drive the bill type grid and its lookup
 * through the host, and read the results back both from the grid and from the tables. The tests
 * then compare what the popup shows against what was stored.
 */
using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Record = Welririx.Core.Data.Record;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Hosting;
using Xunit;

namespace DelinquencySetup.Tests
{
    /// <summary>Create and open a delinquency setup, its bill types and its comments.</summary>
    public class SetupPopupTests
    {
        private const string Save = "btnDelinquencySetupTypeSave";
        /// <summary>
        /// Built once per test, so each test starts from a reset database with the applet already
        /// opened.
        /// </summary>
        private readonly Session m_Session = new Session();

        private AppletHost Host
        {
            get { return m_Session.Host; }
        }

        /// <summary>
        /// SingleOrDefault returns null when no setup has the name, and throws if two do. The name
        /// is the receiver of Equals, so a non-string column value never matches.
        /// </summary>
        private static Record Setup(string p_Name)
        {
            return Database.Current.Table("DelinquencySetup").Records.SingleOrDefault(r => p_Name.Equals(r["DelinquencySetupName"]));
        }

        /// <summary>Codes of the bill types the setup holds in the database.</summary>
        private static string[] HeldBillTypes(string p_Name)
        {
            // The setup must exist; a null from Setup would fail here rather than yield an empty
            // list.
            int l_Setup = Setup(p_Name).Key;
            // Follows each link row to its bill type code and sorts the codes, so asserts do not
            // depend on insert order. For example, IND and RES come back as { "IND", "RES" }.
            return Database.Current.Table("DelinquencySetupBillType").Records.Where(r => DataValues.Equal(r["DelinquencySetup"], l_Setup))
                .Select(r => Converter.CastToString(r.Follow("BillType.BillType"))).OrderBy(c => c).ToArray();
        }

        /// <summary>A bill type of the Billing module; returns its key.</summary>
        private static int BillType(string p_Code, string p_Exempt = "N", object p_Effective = null, object p_Expire = null)
        {
            // Written directly to the table, bypassing the applet. "N" means not exempt, and null
            // dates leave the bill type unbounded in time, as the Other setup test relies on.
            Record l_BillType = new Record("BillType");
            l_BillType["BillType"] = p_Code;
            l_BillType["Description"] = p_Code + " bills";
            l_BillType["BillingFamily"] = "Utility";
            l_BillType["IsDelinquencyExempt"] = p_Exempt;
            l_BillType["EffectiveDate"] = p_Effective;
            l_BillType["ExpireDate"] = p_Expire;
            // The key returned by Insert is what PickBillType and the AccountDelinquency rows
            // refer to.
            return Database.Current.Table("BillType").Insert(l_BillType);
        }

        /// <summary>Adds a bill type through the bill type lookup of the other module: cells [0] code, [1] description,
        /// [2] key, [5] billing family.</summary>
        private Result PickBillType(int p_Key, string p_Code)
        {
            Assert.True(Host.Fire("gdBillType", "OnAdd").IsSuccess);
            // Checks that OnAdd opened the other module's lookup before a row is picked from it.
            Assert.Equal("Welririx.Billing.TransactionLookupBillTypePopupApplet", Host.Lookups.Last().Moniker);
            // Pick answers that lookup with one row shaped like its result, carrying the key the
            // grid stores.
            return Host.Pick(AppletHost.Row("BillType", p_Code, "Description", p_Code + " bills", "BillTypeKey", p_Key,
                "EffectiveDate", null, "ExpireDate", null, "BillingFamily", "Utility"));
        }

        private Result RemoveBillType(string p_Code)
        {
            GridState l_Grid = (GridState)Host.Value("gdBillType");
            // Selects the row by its index among the grid rows; a code with no row gives
            // FindIndex's -1.
            Host.Post("gdBillType", l_Grid.Rows.ToList().FindIndex(r => p_Code.Equals(r.Cells["gcBillType"].Value)));
            return Host.Fire("gdBillType", "OnDelete");
        }

        /// <summary>Code: status of each bill type row shown in the grid.</summary>
        private string[] ShownBillTypes()
        {
            // A row picked in this session shows ADD, and a row loaded from the database shows
            // NONE.
            return ((GridState)Host.Value("gdBillType")).Rows.Select(r => r.Cells["gcBillType"].Value + ":" + r.Cells["gcStatus"].Value).ToArray();
        }

        /// <summary>
        /// Creating from the root opens the setup popup. A successful save closes it, resets the
        /// root node and stores the record.
        /// </summary>
        [Fact]
        public void Creating_a_setup_saves_it_and_the_refreshed_tree_shows_it()
        {
            Assert.True(m_Session.Menu(Session.Root, "Create Delinquency Setup").IsSuccess);
            Assert.Equal("ManageDelinquencySetup.aspx", Host.Top.Name);
            Assert.Equal("Delinquency Setup", Host.Top.Title);

            Assert.True(m_Session.Save(Save, "ebSetupName", "North").IsSuccess);

            Assert.False(Host.Top.IsPopup);
            // The reset command on the root is what lets the next expansion list the new setup.
            Assert.Contains(Host.Commands.OfType<CmdResetNode>(), c => c.NodeId == Session.Root);
            Assert.NotNull(Setup("North"));
            Assert.Contains("North", m_Session.Expand(Session.Root).Select(n => n.Text));
        }

        /// <summary>
        /// Renaming through Open keeps the record's key, so the record is updated in place, not
        /// replaced.
        /// </summary>
        [Fact]
        public void Opening_a_setup_shows_its_values_and_saves_the_changes()
        {
            string l_North = m_Session.CreateSetup("North");
            int l_Key = Setup("North").Key;

            Assert.True(m_Session.Menu(l_North, "Open Delinquency Setup").IsSuccess);
            Assert.Equal("ManageDelinquencySetup.aspx", Host.Top.Name);
            Assert.Equal("North", Host.Value("ebSetupName"));
            Assert.True(m_Session.Save(Save, "ebSetupName", "South").IsSuccess);

            Assert.False(Host.Top.IsPopup);
            Assert.Contains(Host.Commands.OfType<CmdResetNode>(), c => c.NodeId == Session.Root);
            Assert.Equal(l_Key, Setup("South").Key);
            Assert.Null(Setup("North"));
            // The root lists the setups first, with an Other node after them.
            Assert.Equal(new[] { "South", "Other" }, m_Session.Expand(Session.Root).Select(n => n.Text));
        }

        /// <summary>
        /// The name check runs both when opening an existing setup and when creating a new one. A
        /// refusal keeps the popup open and attaches the message to the name box.
        /// </summary>
        [Fact]
        public void A_setup_name_already_used_by_another_setup_is_refused()
        {
            string l_North = m_Session.CreateSetup("North");
            m_Session.CreateSetup("South");
            string l_Message = "A delinquency setup with this name already exists.";

            m_Session.Menu(l_North, "Open Delinquency Setup");
            m_Session.Save(Save, "ebSetupName", "South");
            Assert.True(Host.Top.IsPopup);
            Assert.Contains(l_Message, Host.Messages);
            Assert.Contains(Host.Commands.OfType<CmdSetValidationMsg>(), c => c.ControlId == "ebSetupName" && c.Message == l_Message);
            Assert.NotNull(Setup("North"));

            // Saving under the setup's own name is allowed, so the check skips the record being
            // edited.
            Assert.True(m_Session.Save(Save, "ebSetupName", "North").IsSuccess);
            Assert.False(Host.Top.IsPopup);

            m_Session.Menu(Session.Root, "Create Delinquency Setup");
            m_Session.Save(Save, "ebSetupName", "South");
            Assert.True(Host.Top.IsPopup);
            Assert.Contains(Host.Commands.OfType<CmdSetValidationMsg>(), c => c.ControlId == "ebSetupName" && c.Message == l_Message);
            Assert.Equal(3, Database.Current.Table("DelinquencySetup").Records.Count());
        }

        /// <summary>
        /// Picks and removals stay in the grid until Save; only then are they written to the table.
        /// </summary>
        [Fact]
        public void Bill_types_picked_and_removed_in_the_tab_are_saved_with_the_setup()
        {
            int l_Res = BillType("RES"), l_Com = BillType("COM"), l_Ind = BillType("IND");
            m_Session.Menu(Session.Root, "Create Delinquency Setup");

            Assert.True(PickBillType(l_Res, "RES").IsSuccess);
            Assert.True(PickBillType(l_Com, "COM").IsSuccess);
            Assert.Equal(new[] { "RES:ADD", "COM:ADD" }, ShownBillTypes());
            // Removing a row added in this session drops it from the grid at once.
            Assert.True(RemoveBillType("COM").IsSuccess);
            Assert.Equal(new[] { "RES:ADD" }, ShownBillTypes());
            Assert.True(m_Session.Save(Save, "ebSetupName", "North").IsSuccess);
            Assert.Equal(new[] { "RES" }, HeldBillTypes("North"));

            m_Session.Menu(m_Session.Child(Session.Root, "North"), "Open Delinquency Setup");
            Assert.Equal(new[] { "RES:NONE" }, ShownBillTypes());
            Assert.True(Host.Fire("gdBillType", "OnAdd").IsSuccess);
            // The lookup receives the keys of the bill types already held, here just RES.
            Assert.Equal(new ArrayList { l_Res }, (ArrayList)Host.Lookups.Last().Arguments[1]);
            Host.Pick(AppletHost.Row("BillType", "IND", "Description", "", "BillTypeKey", l_Ind, "EffectiveDate", null, "ExpireDate", null, "BillingFamily", "Utility"));
            // A saved row that is removed disappears from the grid, and Save deletes its link.
            Assert.True(RemoveBillType("RES").IsSuccess);
            Assert.Equal(new[] { "IND:ADD" }, ShownBillTypes());
            // With no id/value pairs, Session.Save only presses the button and leaves the name as
            // it is.
            Assert.True(m_Session.Save(Save).IsSuccess);

            Assert.Equal(new[] { "IND" }, HeldBillTypes("North"));
        }

        /// <summary>
        /// A bill type with rows in AccountDelinquency can be neither removed from nor added to a
        /// setup. A bill type without such rows, like IND, is still accepted.
        /// </summary>
        [Fact]
        public void A_bill_type_with_accounts_in_delinquency_can_be_neither_added_nor_removed()
        {
            int l_Res = BillType("RES"), l_Com = BillType("COM"), l_Ind = BillType("IND");
            m_Session.Menu(Session.Root, "Create Delinquency Setup");
            PickBillType(l_Res, "RES");
            m_Session.Save(Save, "ebSetupName", "North");
            // Seeds delinquency for RES, which is held, and COM, which is not. IND gets none.
            foreach (int l_BillType in new[] { l_Res, l_Com })
            {
                Record l_Delinquency = new Record("AccountDelinquency");
                l_Delinquency["BillType"] = new RecordRef("BillType", l_BillType);
                Database.Current.Table("AccountDelinquency").Insert(l_Delinquency);
            }

            m_Session.Menu(m_Session.Child(Session.Root, "North"), "Open Delinquency Setup");
            RemoveBillType("RES");
            Assert.Contains("The bill type has accounts in delinquency and cannot be removed.", Host.Messages);
            PickBillType(l_Com, "COM");
            Assert.Contains("The bill type has accounts in delinquency and cannot be added.", Host.Messages);
            Assert.True(PickBillType(l_Ind, "IND").IsSuccess);
            // Empty after the successful pick, so the earlier refusals' messages do not carry over
            // to later actions.
            Assert.Empty(Host.Messages);
            // RES stays as loaded and COM was never added.
            Assert.Equal(new[] { "RES:NONE", "IND:ADD" }, ShownBillTypes());
            Assert.True(m_Session.Save(Save).IsSuccess);

            Assert.Equal(new[] { "IND", "RES" }, HeldBillTypes("North"));
        }

        /// <summary>
        /// Picking an exempt bill type succeeds, but the save is refused and nothing is written,
        /// neither the setup nor its link rows.
        /// </summary>
        [Fact]
        public void A_setup_holding_a_bill_type_exempt_from_delinquency_is_not_saved()
        {
            int l_Exempt = BillType("EXM", "Y");
            m_Session.Menu(Session.Root, "Create Delinquency Setup");
            Assert.True(PickBillType(l_Exempt, "EXM").IsSuccess);

            m_Session.Save(Save, "ebSetupName", "North");

            Assert.True(Host.Top.IsPopup);
            WebControlBase l_Box = Host.Top.Controls.Single(c => c.ID == "ebBillType");
            // The message targets the control's Key, not its ID "ebBillType".
            Assert.Contains(Host.Commands.OfType<CmdSetValidationMsg>(), c => c.ControlId == l_Box.Key && c.Message == "The bill type is exempt from delinquency.");
            Assert.Null(Setup("North"));
            Assert.Empty(Database.Current.Table("DelinquencySetupBillType").Records);
        }

        /// <summary>
        /// RES is held by North, OLD has expired, NEW is not yet in effect and EXM is exempt. That
        /// leaves COM, and IND, which expires in 30 days.
        /// </summary>
        [Fact]
        public void The_Other_setup_lists_the_bill_types_no_setup_holds_that_are_in_effect_and_cannot_change_them()
        {
            int l_Res = BillType("RES");
            BillType("COM");
            BillType("IND", p_Expire: DateTime.Today.AddDays(30));
            BillType("OLD", p_Expire: DateTime.Today.AddDays(-1));
            BillType("NEW", p_Effective: DateTime.Today.AddDays(1));
            BillType("EXM", "Y");
            m_Session.Menu(Session.Root, "Create Delinquency Setup");
            PickBillType(l_Res, "RES");
            m_Session.Save(Save, "ebSetupName", "North");

            Assert.True(m_Session.Menu(m_Session.Child(Session.Root, "Other"), "Open Delinquency Setup").IsSuccess);

            Assert.False(Host.Find("ebSetupName").Enabled);
            // Sorted because the grid's row order is not part of what is checked.
            Assert.Equal(new[] { "COM:NONE", "IND:NONE" }, ShownBillTypes().OrderBy(b => b));
            Grid l_Grid = (Grid)Host.Find("gdBillType");
            Assert.False(l_Grid.CanAdd);
            Assert.False(l_Grid.CanDelete);
            Assert.True(m_Session.Save(Save).IsSuccess);
            // Saving the Other setup links none of the bill types it lists.
            Assert.Empty(HeldBillTypes("Other"));
        }

        /// <summary>
        /// The comments box is typed in on the popup's tab, stored in the Comments column, and
        /// shown disabled on the view a plain click on the node opens.
        /// </summary>
        [Fact]
        public void The_comments_typed_in_the_comments_tab_are_saved_and_shown_read_only_on_the_setup_view()
        {
            m_Session.Menu(Session.Root, "Create Delinquency Setup");
            // The tab is opened before HTMLComments is posted in the save.
            Assert.True(Host.Fire("tpComments", "OnClick").IsSuccess);
            Assert.True(m_Session.Save(Save, "ebSetupName", "North", "HTMLComments", "Pays late").IsSuccess);
            Assert.Equal("Pays late", Setup("North")["Comments"]);

            // Click, not the context menu, so this opens the setup's view instead of the popup.
            Assert.True(m_Session.Click(m_Session.Child(Session.Root, "North")).IsSuccess);
            Assert.True(Host.Fire("tpCommentsSwap", "OnClick").IsSuccess);

            WebControlBase l_Comments = Host.Find("HTMLComments");
            Assert.Equal("Pays late", l_Comments.Value);
            Assert.False(l_Comments.Enabled);
        }
    }
}
