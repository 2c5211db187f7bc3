using System.Linq;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.Data;
using Record = Welririx.Core.Data.Record;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Hosting;
using Xunit;

namespace DelinquencySetup.Tests
{
    /// <summary>The action grids of a milestone (create, edit, delete, refusals, lookups of other modules).</summary>
    public class ActionGridTests
    {
        /// <summary>One kind of milestone action: its node, grid, table and the columns the applet reads.</summary>
        private sealed class Kind
        {
            /// <summary>
            /// CodeColumn is the cell posted, ShownColumn the cell the grid shows back, and
            /// CodePath the path followed from the saved record to compare with it. For notices the
            /// posted cell takes a key while the shown one holds the name.
            /// </summary>
            public string Node, Grid, Table, KeyColumn, CodeColumn, ShownColumn, CodePath, OrderColumn;
        }

        private static readonly Kind Logs = new Kind { Node = "Logs", Grid = "grdMSLogs", Table = "DelinquencyMSLog", KeyColumn = "gdkey",
            CodeColumn = "dgLog", ShownColumn = "dgLog", CodePath = "LogType.Code", OrderColumn = "gdDisplayOrder" };
        private static readonly Kind Notices = new Kind { Node = "Notices", Grid = "grdMSNotice", Table = "DelinquencyMSNotice",
            KeyColumn = "gcMilestoneNoticeKey", CodeColumn = "gcCorrespondenceProcessSetupKey", ShownColumn = "gcCorrespondenceProcessSetup",
            CodePath = "CorrespondenceProcessSetup.Name", OrderColumn = "gcDisplayOrder" };
        private static readonly Kind OneoffCharges = new Kind { Node = "One-Off Charges", Grid = "grdOneoffCharge", Table = "DelinquencyMSOneoffCharge",
            KeyColumn = "gcOneoffChargeKey", CodeColumn = "gcOneoffCharge", ShownColumn = "gcOneoffCharge", CodePath = "OneoffCharge.Code",
            OrderColumn = "gdDisplayOrder" };
        private static readonly Kind ServiceRequests = new Kind { Node = "Service Requests", Grid = "grdServiceRequest",
            Table = "DelinquencyMSServiceRequest", KeyColumn = "gcMilestoneServiceRequestKey", CodeColumn = "gcServiceRequestCode",
            ShownColumn = "gcServiceRequestCode", CodePath = "ServiceRequest.RequestType", OrderColumn = "gdDisplayOrder" };
        private static readonly Kind Alerts = new Kind { Node = "Alerts", Grid = "gridMSAlert", Table = "DelinquencyMSAlert",
            KeyColumn = "gcMilestoneAlertKey", CodeColumn = "gcAlertDefineKey", ShownColumn = "gcAlertDefineKey", CodePath = "Alert.Code",
            OrderColumn = "gcDisplayorder" };
        /// <summary>
        /// A null Node makes Open click the deposit demand node by its built id.
        /// </summary>
        private static readonly Kind Deposits = new Kind { Node = null, Grid = "grdDepositCharge", Table = "DelinquencyMSDeposit",
            KeyColumn = "gcDepositKey", CodeColumn = "gcDepositCharge", ShownColumn = "gcDepositCharge", CodePath = "DepositCharge.Code",
            OrderColumn = "gdDisplayOrder" };
        private static readonly Kind Penalties = new Kind { Node = "One-Off Penalty", Grid = "grdOneoffPenalty", Table = "DelinquencyMSOneoffPenalty",
            KeyColumn = "gcOneoffPenaltyKey", CodeColumn = "gcOneoffCharge", ShownColumn = "gcOneoffCharge", CodePath = "OneOffCharge.Code",
            OrderColumn = "gdDisplayOrder" };
        private static readonly Kind CreditRatings = new Kind { Node = "Credit Rating", Grid = "grdCreditRate", Table = "DelinquencyMSCreditRate",
            KeyColumn = "gcMilestoneCreditRateKey", CodeColumn = "gcCreditRatingPointCode", ShownColumn = "gcCreditRatingPointCode",
            CodePath = "CreditRatingPointsCode.Code", OrderColumn = "gcDisplayOrder" };

        private readonly Session m_Session;
        private readonly string m_Scheme;
        private string m_Milestone;

        public ActionGridTests()
        {
            m_Session = new Session();
            // Builds setup, group and scheme; each test then works on milestone M1 with order 1.
            m_Scheme = m_Session.CreateScheme(m_Session.CreateGroup(m_Session.CreateSetup("North"), "G1"), "S1");
            m_Milestone = m_Session.CreateMilestone(m_Scheme, "M1", 1);
        }

        private AppletHost Host
        {
            get { return m_Session.Host; }
        }

        /// <summary>Data another module owns: a row of its table.</summary>
        private static int Insert(string p_Table, params object[] p_ColumnsAndValues)
        {
            Record l_Record = new Record(p_Table);
            // Arguments are read in column, value pairs; an odd trailing argument is dropped.
            for (int l_Index = 0; l_Index + 1 < p_ColumnsAndValues.Length; l_Index += 2)
            {
                l_Record[(string)p_ColumnsAndValues[l_Index]] = p_ColumnsAndValues[l_Index + 1];
            }
            return Database.Current.Table(p_Table).Insert(l_Record);
        }

        private static Record[] Saved(Kind p_Kind)
        {
            // Every row of the table, across all milestones.
            return Database.Current.Table(p_Kind.Table).Records.ToArray();
        }

        private static int KeyOf(object p_Reference)
        {
            // An unset reference counts as key 0.
            return p_Reference == null ? 0 : ((RecordRef)p_Reference).Key;
        }

        private static string Text(string p_Id)
        {
            return ServerApplication.Strings.LoadLocalString(p_Id);
        }

        private int MilestoneKey
        {
            // The milestone id carries its key as the third '_' part: "x_y_7" gives 7. An id with
            // fewer parts throws.
            get { return int.Parse(m_Milestone.Split('_')[2]); }
        }

        /// <summary>Clicks the kind's node under the milestone; the deposit demand node, behind the licence check, is clicked by its id.</summary>
        private void Open(Kind p_Kind)
        {
            string l_Node;
            if (p_Kind.Node == null)
            {
                // The deposit demand node stays hidden behind the licence check, so its id is
                // built from the Logs sibling's id instead. From a Logs id "a_b_c_d" this gives
                // "MLDepositDemand_b_5_d"; the sibling id needs at least four '_' parts.
                Assert.DoesNotContain(m_Session.Expand(m_Milestone), n => n.Text == "Deposit Demand");
                string[] l_Log = m_Session.Child(m_Milestone, "Logs").Split('_');
                l_Node = "MLDepositDemand_" + l_Log[1] + "_5_" + l_Log[3];
            }
            else
            {
                l_Node = m_Session.Child(m_Milestone, p_Kind.Node);
            }
            Assert.True(m_Session.Click(l_Node).IsSuccess);
            Grid l_Grid = (Grid)Host.Find(p_Kind.Grid);
            // Every action grid must allow add, edit and delete.
            Assert.True(l_Grid.CanAdd && l_Grid.CanEdit && l_Grid.CanDelete);
            Assert.True(l_Grid.Columns[1].HideAlways);
        }

        /// <summary>Selects a row (-1: a new one), types the cells and raises the grid event.</summary>
        private Result Fire(Kind p_Kind, string p_Event, int p_Row, params object[] p_Cells)
        {
            // Row -1 selects a new row; the cells posted after it fill that row.
            Host.Post(p_Kind.Grid, p_Row);
            return Raise(p_Kind, p_Event, p_Cells);
        }

        /// <summary>Types the cells (id, value pairs) into the row being edited and raises the grid event.</summary>
        private Result Raise(Kind p_Kind, string p_Event, params object[] p_Cells)
        {
            for (int l_Index = 0; l_Index + 1 < p_Cells.Length; l_Index += 2)
            {
                Host.Post((string)p_Cells[l_Index], p_Cells[l_Index + 1]);
            }
            return Host.Fire(p_Kind.Grid, p_Event);
        }

        private GridState State(Kind p_Kind)
        {
            return (GridState)Host.Value(p_Kind.Grid);
        }

        private string Cell(Kind p_Kind, int p_Row, string p_Column)
        {
            return Converter.CastToString(State(p_Kind).Rows[p_Row].Cells[p_Column].Value);
        }

        /// <summary>The row is saved for the milestone with the code, perform on and order, and the grid shows it again.</summary>
        private Record AssertShown(Kind p_Kind, string p_Code, PerformDMSActionType p_PerformOn, int p_Order)
        {
            Assert.Empty(Host.Messages);
            // Assert.Single makes this usable only while the table holds exactly one row.
            Record l_Row = Assert.Single(Saved(p_Kind));
            Assert.Equal(MilestoneKey, KeyOf(l_Row["Milestone"]));
            Assert.Equal(p_Code, l_Row.Follow(p_Kind.CodePath));
            Assert.Equal(p_PerformOn, l_Row["PerformOn"]);
            // DisplayOrder is compared as an int; it is shown back as text in the order column.
            Assert.Equal(p_Order, Converter.CastToInt(l_Row["DisplayOrder"]));
            GridState.GridRow l_Shown = Assert.Single(State(p_Kind).Rows);
            Assert.Equal(l_Row.Key.ToString(), Converter.CastToString(l_Shown.Cells[p_Kind.KeyColumn].Value));
            Assert.Equal(p_Code, Converter.CastToString(l_Shown.Cells[p_Kind.ShownColumn].Value));
            Assert.Equal(p_Order.ToString(), Converter.CastToString(l_Shown.Cells[p_Kind.OrderColumn].Value));
            return l_Row;
        }

        /// <summary>The common path: open the grid, create a row (Entry, order 1), edit it (Exit, order 2), delete it.
        /// p_Cells are posted with both the create and the edit.</summary>
        private Record CreateEditDelete(Kind p_Kind, object p_Code1, string p_Shown1, object p_Code2, string p_Shown2, params object[] p_Cells)
        {
            Open(p_Kind);

            // p_Cells come first, followed by code, Entry and order 1; the edit posts Exit and
            // order 2 so that every field changes.
            Assert.True(Fire(p_Kind, "OnCreate", -1, p_Cells.Concat(new[] { p_Kind.CodeColumn, p_Code1, "gdPerformOn", "Entry", p_Kind.OrderColumn, 1 }).ToArray()).IsSuccess);
            Record l_Created = AssertShown(p_Kind, p_Shown1, PerformDMSActionType.Entry, 1);

            Assert.True(Fire(p_Kind, "OnEdit", 0, p_Cells.Concat(new[] { p_Kind.CodeColumn, p_Code2, "gdPerformOn", "Exit", p_Kind.OrderColumn, 2 }).ToArray()).IsSuccess);
            Record l_Edited = AssertShown(p_Kind, p_Shown2, PerformDMSActionType.Exit, 2);
            // The edit updates the created record rather than adding one.
            Assert.Equal(l_Created.Key, l_Edited.Key);

            // Delete posts no cells; it acts on the selected row 0.
            Assert.True(Fire(p_Kind, "OnDelete", 0).IsSuccess);
            Assert.Empty(Saved(p_Kind));
            Assert.Empty(State(p_Kind).Rows);
            return l_Edited;
        }

        /// <summary>A refused create or edit: the message, the saved rows unchanged, the grid showing only them.</summary>
        private void AssertRefused(Kind p_Kind, Result p_Result, string p_Message, int p_SavedRows)
        {
            // A refused create or edit still returns success; the refusal shows only as a message.
            Assert.True(p_Result.IsSuccess);
            // Exactly one message, the localized text of the id. The chained refusals below expect
            // Messages to hold only the last event's messages.
            Assert.Equal(new[] { Text(p_Message) }, Host.Messages);
            Assert.Equal(p_SavedRows, Saved(p_Kind).Length);
            Assert.Equal(p_SavedRows, State(p_Kind).Rows.Count);
        }

        #region Create, edit and delete a row of each grid

        [Fact]
        public void A_log_is_created_edited_and_deleted_on_the_milestone()
        {
            Insert("LogType", "Code", "LATE");
            Insert("LogType", "Code", "FINAL");

            CreateEditDelete(Logs, "LATE", "LATE", "FINAL", "FINAL");
        }

        [Fact]
        public void A_notice_is_created_edited_and_deleted_on_the_milestone()
        {
            int l_First = Insert("CorrespondenceProcessSetup", "Name", "First Reminder");
            int l_Second = Insert("CorrespondenceProcessSetup", "Name", "Final Notice");

            CreateEditDelete(Notices, l_First, "First Reminder", l_Second, "Final Notice");
        }

        [Fact]
        public void A_oneoff_charge_is_created_edited_and_deleted_on_the_milestone()
        {
            Insert("LineItemSetup", "Code", "LATEFEE", "TypeIndicator", LineItemSetupTypeIndicator.OneOff);
            Insert("LineItemSetup", "Code", "RECON", "TypeIndicator", LineItemSetupTypeIndicator.OneOff);

            CreateEditDelete(OneoffCharges, "LATEFEE", "LATEFEE", "RECON", "RECON");
        }

        [Fact]
        public void A_service_request_is_created_edited_and_deleted_on_the_milestone()
        {
            Insert("ServiceRequestType", "RequestType", "DISCONNECT");
            Insert("ServiceRequestType", "RequestType", "VISIT");
            int l_Formula = Insert("EventHandler", "HandlerDisplayName", "Large balance");

            // The auto generate flag and the formula cells are posted with both the create and the
            // edit.
            Record l_Row = CreateEditDelete(ServiceRequests, "DISCONNECT", "DISCONNECT", "VISIT", "VISIT",
                "gcAutoGenerate", "Y", "gcRequestConditionalFormula", "Large balance", "gcHandlerKey", l_Formula);

            Assert.True(Converter.CastToBool(l_Row["AutoGenerate"]));
            Assert.Equal(l_Formula, KeyOf(l_Row["ConditionFormula"]));
        }

        [Fact]
        public void An_alert_is_created_edited_and_deleted_on_the_milestone_with_its_four_resolutions()
        {
            Insert("AlertDefinition", "Code", "COLL");
            Insert("AlertDefinition", "Code", "SHUTOFF");
            string[] l_Codes = { "UP", "DOWN", "LOW", "PAID" };
            int[] l_Resolutions = l_Codes.Select(c => Insert("DelinquencyResolution", "Code", c)).ToArray();
            int l_Reason = Insert("AlertReason", "Code", "ARREARS");

            Record l_Row = CreateEditDelete(Alerts, "COLL", "COLL", "SHUTOFF", "SHUTOFF", "gcIncrement", "UP", "gcDecrement", "DOWN",
                "gcBelow", "LOW", "gcFullPayment", "PAID", "gcAlertReason", "ARREARS", "gcApplyToAccount", "Y");

            // The four resolution columns hold, in order, the keys of UP, DOWN, LOW and PAID.
            Assert.Equal(l_Resolutions, new[] { "IncrementResolution", "DecrementResolution", "BelowResolution", "PaidOffResolution" }.Select(c => KeyOf(l_Row[c])));
            Assert.Equal(l_Reason, KeyOf(l_Row["Reason"]));
            Assert.True(Converter.CastToBool(l_Row["ApplyToAccount"]));
            // ApplyToContact was never posted, so it stays false.
            Assert.False(Converter.CastToBool(l_Row["ApplyToContact"]));
        }

        [Fact]
        public void A_deposit_demand_is_created_edited_and_deleted_from_its_node_behind_the_licence_check()
        {
            Insert("LineItemSetup", "Code", "DEP100", "TypeIndicator", LineItemSetupTypeIndicator.Deposit);
            Insert("LineItemSetup", "Code", "DEP200", "TypeIndicator", LineItemSetupTypeIndicator.Deposit);

            CreateEditDelete(Deposits, "DEP100", "DEP100", "DEP200", "DEP200");
        }

        [Fact]
        public void A_oneoff_penalty_is_created_edited_and_deleted_on_the_milestone()
        {
            Insert("LineItemSetup", "Code", "PENALTY", "TypeIndicator", LineItemSetupTypeIndicator.OneOff);
            Insert("LineItemSetup", "Code", "LATEFEE", "TypeIndicator", LineItemSetupTypeIndicator.OneOff);

            CreateEditDelete(Penalties, "PENALTY", "PENALTY", "LATEFEE", "LATEFEE");
        }

        [Fact]
        public void A_credit_rating_is_created_edited_and_deleted_on_the_milestone()
        {
            Insert("CreditRatingPointsCode", "Code", "MINOR");
            Insert("CreditRatingPointsCode", "Code", "MAJOR");
            int l_Formula = Insert("EventHandler", "HandlerDisplayName", "Second offence");

            Record l_Row = CreateEditDelete(CreditRatings, "MINOR", "MINOR", "MAJOR", "MAJOR",
                "gcCreditRatingConditionalFormula", "Second offence", "gcHandlerKey", l_Formula);

            Assert.Equal(l_Formula, KeyOf(l_Row["ConditionFormula"]));
        }

        #endregion

        #region The refusals the grids' code checks

        [Fact]
        public void The_log_grid_refuses_an_unknown_log_type_a_second_row_of_a_log_type_and_an_unset_perform_on()
        {
            Insert("LogType", "Code", "LATE");
            Insert("LogType", "Code", "FINAL");
            Open(Logs);
            // This first row is the one the duplicate below clashes with.
            Assert.True(Fire(Logs, "OnCreate", -1, "dgLog", "LATE", "gdPerformOn", "Entry").IsSuccess);

            AssertRefused(Logs, Fire(Logs, "OnCreate", -1, "dgLog", "NOSUCH", "gdPerformOn", "Entry"), "InvalidLogCode", 1);
            // A second row of a log type is refused even with another perform on, so uniqueness
            // ignores PerformOn.
            AssertRefused(Logs, Fire(Logs, "OnCreate", -1, "dgLog", "LATE", "gdPerformOn", "Exit"), "PRIMARYKeyViolation", 1);
            // A new log type with an unset perform on is refused with its own message.
            AssertRefused(Logs, Fire(Logs, "OnCreate", -1, "dgLog", "FINAL", "gdPerformOn", "Undefined"), "INVALIDPerformOn", 1);
        }

        /// <remarks>The notice component is not cleared (decision 18): right after a create it still holds that row's key, which
        /// the count leaves out, so the duplicate is tried against an earlier row.</remarks>
        [Fact]
        public void The_notice_grid_refuses_a_second_notice_of_a_correspondence_setup()
        {
            int l_First = Insert("CorrespondenceProcessSetup", "Name", "First Reminder");
            int l_Final = Insert("CorrespondenceProcessSetup", "Name", "Final Notice");
            Open(Notices);
            Assert.True(Fire(Notices, "OnCreate", -1, "gcCorrespondenceProcessSetupKey", l_First, "gdPerformOn", "Entry").IsSuccess);
            Assert.True(Fire(Notices, "OnCreate", -1, "gcCorrespondenceProcessSetupKey", l_Final, "gdPerformOn", "Exit").IsSuccess);

            AssertRefused(Notices, Fire(Notices, "OnCreate", -1, "gcCorrespondenceProcessSetupKey", l_First, "gdPerformOn", "Exit"), "PRIMARYKeyViolation", 2);
        }

        [Fact]
        public void The_oneoff_charge_grid_refuses_an_unknown_code_and_a_deposit_line_item()
        {
            Insert("LineItemSetup", "Code", "DEP100", "TypeIndicator", LineItemSetupTypeIndicator.Deposit);
            Open(OneoffCharges);

            AssertRefused(OneoffCharges, Fire(OneoffCharges, "OnCreate", -1, "gcOneoffCharge", "NOSUCH", "gdPerformOn", "Entry"), "InvalidOneoffCharge", 0);
            // A deposit line item gets the same refusal as an unknown code.
            AssertRefused(OneoffCharges, Fire(OneoffCharges, "OnCreate", -1, "gcOneoffCharge", "DEP100", "gdPerformOn", "Entry"), "InvalidOneoffCharge", 0);
        }

        [Fact]
        public void The_service_request_grid_refuses_an_unknown_request_type_and_an_edit_unsetting_perform_on()
        {
            Insert("ServiceRequestType", "RequestType", "DISCONNECT");
            Open(ServiceRequests);
            Assert.True(Fire(ServiceRequests, "OnCreate", -1, "gcServiceRequestCode", "DISCONNECT", "gdPerformOn", "Entry").IsSuccess);

            AssertRefused(ServiceRequests, Fire(ServiceRequests, "OnCreate", -1, "gcServiceRequestCode", "NOSUCH", "gdPerformOn", "Entry"), "InvalidServiceRequest", 1);
            // An edit to "NullDef" is refused. The checks below prove the saved row and the shown
            // cell keep Entry.
            AssertRefused(ServiceRequests, Fire(ServiceRequests, "OnEdit", 0, "gdPerformOn", "NullDef"), "INVALIDPerformOn", 1);
            Assert.Equal(PerformDMSActionType.Entry, Saved(ServiceRequests)[0]["PerformOn"]);
            Assert.Equal("Entry", Cell(ServiceRequests, 0, "gdPerformOn"));
        }

        [Fact]
        public void A_service_request_or_credit_rating_edit_of_a_row_deleted_meanwhile_reports_the_failed_save()
        {
            Insert("ServiceRequestType", "RequestType", "DISCONNECT");
            Insert("CreditRatingPointsCode", "Code", "MINOR");
            // Both kinds run in one session on the same milestone; each is opened before its
            // create.
            foreach (object[] l_Case in new[] { new object[] { ServiceRequests, "DISCONNECT" }, new object[] { CreditRatings, "MINOR" } })
            {
                Kind l_Kind = (Kind)l_Case[0];
                Open(l_Kind);
                Assert.True(Fire(l_Kind, "OnCreate", -1, l_Kind.CodeColumn, l_Case[1], "gdPerformOn", "Entry").IsSuccess);
                // The saved row is removed under the open grid, so the edit below targets a record
                // that is gone.
                Database.Current.Table(l_Kind.Table).Delete(Saved(l_Kind)[0].Key);

                Result l_Result = Fire(l_Kind, "OnEdit", 0, "gdPerformOn", "Exit");

                // The failed save comes back as the result's description, not as a message box.
                Assert.StartsWith("Cannot update", l_Result.Description);
                // The failed edit does not insert the row again.
                Assert.Empty(Saved(l_Kind));
            }
        }

        [Fact]
        public void The_alert_grid_refuses_an_unknown_alert_and_a_second_row_of_an_alert_for_the_milestone_only()
        {
            Insert("AlertDefinition", "Code", "COLL");
            Open(Alerts);
            Assert.True(Fire(Alerts, "OnCreate", -1, "gcAlertDefineKey", "COLL", "gdPerformOn", "Entry").IsSuccess);

            AssertRefused(Alerts, Fire(Alerts, "OnCreate", -1, "gcAlertDefineKey", "NOSUCH", "gdPerformOn", "Entry"), "InvalidAlertCode", 1);
            AssertRefused(Alerts, Fire(Alerts, "OnCreate", -1, "gcAlertDefineKey", "COLL", "gdPerformOn", "Exit"), "PRIMARYKeyViolation", 1);

            // Reassigning m_Milestone points Open and MilestoneKey at M2. The same alert is
            // accepted there because the duplicate check is per milestone.
            m_Milestone = m_Session.CreateMilestone(m_Scheme, "M2", 2);
            Open(Alerts);
            Assert.True(Fire(Alerts, "OnCreate", -1, "gcAlertDefineKey", "COLL", "gdPerformOn", "Entry").IsSuccess);
            Assert.Empty(Host.Messages);
            // Both milestones' rows are saved, but the grid shows only M2's row.
            Assert.Equal(2, Saved(Alerts).Length);
            Assert.Single(State(Alerts).Rows);
        }

        [Fact]
        public void The_deposit_demand_grid_refuses_a_oneoff_line_item()
        {
            Insert("LineItemSetup", "Code", "LATEFEE", "TypeIndicator", LineItemSetupTypeIndicator.OneOff);
            Open(Deposits);

            AssertRefused(Deposits, Fire(Deposits, "OnCreate", -1, "gcDepositCharge", "LATEFEE", "gdPerformOn", "Entry"), "InvalidDepositCharge", 0);
        }

        [Fact]
        public void The_oneoff_penalty_grid_refuses_an_unknown_charge_a_second_row_of_a_charge_and_an_unset_perform_on()
        {
            Insert("LineItemSetup", "Code", "PENALTY", "TypeIndicator", LineItemSetupTypeIndicator.OneOff);
            Insert("LineItemSetup", "Code", "LATEFEE", "TypeIndicator", LineItemSetupTypeIndicator.OneOff);
            Open(Penalties);
            Assert.True(Fire(Penalties, "OnCreate", -1, "gcOneoffCharge", "PENALTY", "gdPerformOn", "Entry").IsSuccess);

            AssertRefused(Penalties, Fire(Penalties, "OnCreate", -1, "gcOneoffCharge", "NOSUCH", "gdPerformOn", "Entry"), "InvalidOneoffPenalty", 1);
            AssertRefused(Penalties, Fire(Penalties, "OnCreate", -1, "gcOneoffCharge", "PENALTY", "gdPerformOn", "Exit"), "PRIMARYKeyViolation", 1);
            AssertRefused(Penalties, Fire(Penalties, "OnCreate", -1, "gcOneoffCharge", "LATEFEE", "gdPerformOn", "INVALID"), "INVALIDPerformOn", 1);
        }

        [Fact]
        public void The_credit_rating_grid_refuses_an_unknown_code_and_a_second_row_of_a_code()
        {
            Insert("CreditRatingPointsCode", "Code", "MINOR");
            Open(CreditRatings);
            Assert.True(Fire(CreditRatings, "OnCreate", -1, "gcCreditRatingPointCode", "MINOR", "gdPerformOn", "Entry").IsSuccess);

            AssertRefused(CreditRatings, Fire(CreditRatings, "OnCreate", -1, "gcCreditRatingPointCode", "NOSUCH", "gdPerformOn", "Entry"), "INVALIDCreditRateCode", 1);
            AssertRefused(CreditRatings, Fire(CreditRatings, "OnCreate", -1, "gcCreditRatingPointCode", "MINOR", "gdPerformOn", "Exit"), "PRIMARYKeyViolation", 1);
        }

        #endregion

        #region Lookups of other modules

        [Fact]
        public void A_notice_takes_the_picked_correspondence_setup_and_one_without_a_setup_shows_Not_Defined()
        {
            int l_Setup = Insert("CorrespondenceProcessSetup", "Name", "First Reminder");
            Open(Notices);
            // The lookup is raised on a new row, before any create.
            Host.Post(Notices.Grid, -1);

            Assert.True(Host.Fire("gcCorrespondenceProcessSetup", "OnLookup").IsSuccess);
            PendingLookup l_Lookup = Host.Lookups.Last();
            Assert.Equal("Welririx.Core.Correspondence.CorrespondenceSetupLookupApplet", l_Lookup.Moniker);
            // A new row passes these lookup arguments. A saved row passes its setup key in second
            // place instead (see the second lookup).
            Assert.Equal(new object[] { true, 1, 1 }, l_Lookup.Arguments);
            Assert.True(Host.Pick(l_Setup).IsSuccess);
            Assert.Equal(l_Setup, Converter.CastToInt(Host.Value("gcCorrespondenceProcessSetupKey")));
            Assert.True(Raise(Notices, "OnCreate", "gdPerformOn", "Entry").IsSuccess);
            // Order 0 because no order cell was posted before the create.
            AssertShown(Notices, "First Reminder", PerformDMSActionType.Entry, 0);

            Host.Post(Notices.Grid, 0);
            Assert.True(Host.Fire("gcCorrespondenceProcessSetup", "OnLookup").IsSuccess);
            Assert.Equal(new object[] { true, l_Setup, 0 }, Host.Lookups.Last().Arguments);

            // A notice saved without a setup. Reopening the grid reloads from the saved rows,
            // where it shows as "Not Defined".
            Assert.True(Fire(Notices, "OnCreate", -1, "gdPerformOn", "Exit").IsSuccess);
            Open(Notices);
            Assert.Equal(new[] { "First Reminder", "Not Defined" }, State(Notices).Rows.Select(r => Converter.CastToString(r.Cells["gcCorrespondenceProcessSetup"].Value)));
        }

        [Fact]
        public void A_oneoff_charge_takes_the_picked_line_item()
        {
            int l_Charge = Insert("LineItemSetup", "Code", "LATEFEE", "TypeIndicator", LineItemSetupTypeIndicator.OneOff);
            Open(OneoffCharges);
            Host.Post(OneoffCharges.Grid, -1);
            // The partly typed text is handed to the lookup as its search text.
            Host.Post("gcOneoffCharge", "LATE");

            Assert.True(Host.Fire("gcOneoffCharge", "OnLookup").IsSuccess);
            PendingLookup l_Lookup = Host.Lookups.Last();
            Assert.Equal("Welririx.Billing.LineItemSearchApplet", l_Lookup.Moniker);
            Assert.Equal(new object[] { LineItemSetupTypeIndicator.OneOff, "LATE", true, BillingFamily.Null, LineItemSetupOneOffOption.Null }, l_Lookup.Arguments);
            // The picked row is given as column, value pairs. It fills both the code cell and the
            // hidden key cell.
            Assert.True(Host.Pick(AppletHost.Row("LineItemSetup.LineItemSetupKey", l_Charge, "LineItemSetup.Code", "LATEFEE")).IsSuccess);
            Assert.Equal("LATEFEE", Host.Value("gcOneoffCharge"));
            Assert.Equal(l_Charge, Converter.CastToInt(Host.Value("gcLineItemSetupKey")));

            Assert.True(Raise(OneoffCharges, "OnCreate", "gdPerformOn", "Entry").IsSuccess);
            // The saved reference points at the picked line item's key, not only at its code.
            Assert.Equal(l_Charge, KeyOf(AssertShown(OneoffCharges, "LATEFEE", PerformDMSActionType.Entry, 0)["OneoffCharge"]));
        }

        [Fact]
        public void A_service_request_takes_the_picked_request_type()
        {
            int l_Type = Insert("ServiceRequestType", "RequestType", "DISCONNECT");
            Open(ServiceRequests);
            Host.Post(ServiceRequests.Grid, -1);
            Host.Post("gcServiceRequestCode", "DIS");

            Assert.True(Host.Fire("gcServiceRequestCode", "OnLookup").IsSuccess);
            PendingLookup l_Lookup = Host.Lookups.Last();
            Assert.Equal("Welririx.CRM.RequestTypeLookupApplet", l_Lookup.Moniker);
            Assert.Equal(new object[] { "DIS" }, l_Lookup.Arguments);
            // This lookup hands back a bare code string, and the key cell is filled from the
            // matching request type.
            Assert.True(Host.Pick("DISCONNECT").IsSuccess);
            Assert.Equal("DISCONNECT", Host.Value("gcServiceRequestCode"));
            Assert.Equal(l_Type, Converter.CastToInt(Host.Value("gcServiceRequestKey")));

            Assert.True(Raise(ServiceRequests, "OnCreate", "gdPerformOn", "Entry").IsSuccess);
            Assert.Equal(l_Type, KeyOf(AssertShown(ServiceRequests, "DISCONNECT", PerformDMSActionType.Entry, 0)["ServiceRequest"]));
        }

        [Fact]
        public void A_deposit_demand_takes_the_picked_deposit_charge()
        {
            int l_Charge = Insert("LineItemSetup", "Code", "DEP100", "TypeIndicator", LineItemSetupTypeIndicator.Deposit);
            Open(Deposits);
            Host.Post(Deposits.Grid, -1);
            Host.Post("gcDepositCharge", "DEP");

            Assert.True(Host.Fire("gcDepositCharge", "OnLookup").IsSuccess);
            PendingLookup l_Lookup = Host.Lookups.Last();
            Assert.Equal("Welririx.Billing.LineItemSearchApplet", l_Lookup.Moniker);
            // The deposit lookup takes four arguments, one fewer than the one-off charge lookup.
            Assert.Equal(new object[] { LineItemSetupTypeIndicator.Deposit, "DEP", true, BillingFamily.Null }, l_Lookup.Arguments);
            Assert.True(Host.Pick(AppletHost.Row("LineItemSetup.LineItemSetupKey", l_Charge, "LineItemSetup.Code", "DEP100")).IsSuccess);
            Assert.Equal("DEP100", Host.Value("gcDepositCharge"));
            Assert.Equal(l_Charge, Converter.CastToInt(Host.Value("gcLineItemSetupKey")));

            Assert.True(Raise(Deposits, "OnCreate", "gdPerformOn", "Entry").IsSuccess);
            Assert.Equal(l_Charge, KeyOf(AssertShown(Deposits, "DEP100", PerformDMSActionType.Entry, 0)["DepositCharge"]));
        }

        [Fact]
        public void The_credit_rating_code_lookup_sets_the_milestones_resolution_code_as_written()
        {
            Open(CreditRatings);
            Host.Post(CreditRatings.Grid, -1);
            Host.Post("gcCreditRatingPointCode", "MIN");

            Assert.True(Host.Fire("gcCreditRatingPointCode", "OnLookup").IsSuccess);
            Assert.Equal("GenericSearch", Host.Lookups.Last().Moniker);
            // The picked code has no inserted DelinquencyResolution row, yet it is still set on
            // the milestone.
            Assert.True(Host.Pick(AppletHost.Row("DelinquencyResolution.Code", "PAID")).IsSuccess);

            // The milestone component is read from the top applet under its alias.
            IDelinquencyMilestone l_Milestone = (IDelinquencyMilestone)Host.Top.Applet.CompList.GetByID("DelinquencyMilestone");
            Assert.Equal("PAID", l_Milestone.ResolutionCode.Code);
            // The grid cell keeps the text typed before the lookup.
            Assert.Equal("MIN", Host.Value("gcCreditRatingPointCode"));
        }

        #endregion
    }
}
