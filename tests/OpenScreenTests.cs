/*
 * Opens the Delinquency applet in an AppletHost against the static Database.Current and checks the
 * first screen: its tab title, page name, setup tree, and the Other setup row that opening
 * inserts. Tests run one at a time because of the assembly attribute below, since they all share
 * and reset that one database.
 */
using System.Linq;
using Welririx.Billing;
using Welririx.Core.Data;
using Record = Welririx.Core.Data.Record;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DelinquencySetup.Tests
{
    /// <summary>Open the Delinquency screen.</summary>
    public class OpenScreenTests
    {
        public OpenScreenTests()
        {
            // xUnit builds a new instance for each test, so each test starts from a reset
            // database. The single-row asserts below rely on this.
            Database.Reset();
        }

        private static Record[] Setups()
        {
            return Database.Current.Table("DelinquencySetup").Records.ToArray();
        }

        [Fact]
        public void Opening_the_screen_shows_the_tree_and_adds_the_Other_setup()
        {
            AppletHost l_Host = new AppletHost();

            Assert.True(l_Host.Open("Welririx.Billing.SetupDelinquencyApplet").IsSuccess);

            Assert.Equal("Delinquency", l_Host.TabTitle);
            Assert.EndsWith("SetupDelinquency.aspx", l_Host.Top.Name);
            Tree l_Tree = (Tree)l_Host.Find("trDelinquencySetupTree");
            Assert.Equal("Setup_0_0_0", ((TreeNodeWeb)l_Tree.RootNode.Children[0]).ID);
            Assert.NotNull(l_Host.Find("uccTypes"));
            Record l_Other = Assert.Single(Setups());
            Assert.Equal("Other", l_Other["DelinquencySetupName"]);
            Assert.Equal(999, Welririx.Core.Converter.CastToInt(l_Other["DisplayOrder"]));
        }

        [Fact]
        public void The_Other_setup_is_added_once_and_the_root_gets_its_plus_sign_when_setups_exist()
        {
            AppletHost l_First = new AppletHost();
            l_First.Open("Welririx.Billing.SetupDelinquencyApplet");
            Tree l_FirstTree = (Tree)l_First.Find("trDelinquencySetupTree");
            // On an empty table, the first open shows no plus sign on the root even though it
            // inserts Other. The second open finds that row and shows the sign, and Other is not
            // inserted a second time.
            Assert.False(((TreeNodeWeb)l_FirstTree.RootNode.Children[0]).MightHaveChildren);

            AppletHost l_Second = new AppletHost();
            l_Second.Open("Welririx.Billing.SetupDelinquencyApplet");
            Tree l_SecondTree = (Tree)l_Second.Find("trDelinquencySetupTree");

            Assert.True(((TreeNodeWeb)l_SecondTree.RootNode.Children[0]).MightHaveChildren);
            Assert.Single(Setups());
        }
    }
}
