/*
 * A search popup for delinquency schemes that fills three search boxes with values passed in
 * before the view loads. InitView initializes the base search view and stores the setup, group and
 * scheme names as one state value. InitialLoad later reads that value back through
 * SetInitialValues and writes it into the edit boxes before running the base load. PerformSearch
 * adds two fixed filters to every search, and CleanUpStateSettings removes the stored value along
 * with the base state. InitView must run before InitialLoad, otherwise SetInitialValues finds no
 * state and returns an error.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.Billing
{
    public class SetupDelinquencySchemesPopupApplet : SearchApplet
    {
        /// <summary>
        /// Result codes used by SetInitialValues: zero when any of the three edit boxes is missing,
        /// one when no initial values were saved.
        /// </summary>
        public struct ResultCodesApplet
        {
            public const long NOTFOUNDControl = 0;
            public const long FAILEDOperation = 1;
        }

        /// <summary>
        /// State key under which InitView stores the SearchCriteria and SetInitialValues reads it
        /// back.
        /// </summary>
        private const string m_SVInitialValues = "IntialValues";

        private const string m_BILLINGProductFamily = "Billing";

        public struct SearchCriteria
        {
            public string SetupName;
            public string GroupName;
            public string SchemeName;
        }

        private const string m_PAGE = "SetupDelinquencySchemesPopup.ascx";

        protected override string PageUrl
        {
            get { return (base.PagePath + "/" + m_PAGE); }
        }

        public Result InitView(string p_sDelinquencySetup,
          string p_sDelinquencyGroup,
          string p_sDelinquencyScheme)
        {
            Result result = Result.Success;

            result += base.InitView(true, true, this.PageUrl);

            // The values are saved only if the base initialization succeeded; on failure no state
            // is stored, and a later InitialLoad reports a null state value.
            if (result.IsSuccess)
            {
                SetupDelinquencySchemesPopupApplet.SearchCriteria sc;

                sc.SetupName = p_sDelinquencySetup;
                sc.GroupName = p_sDelinquencyGroup;
                sc.SchemeName = p_sDelinquencyScheme;

                // save initial values as state
                this.SaveStateValue(m_SVInitialValues, sc);
            }

            return result;
        }

        /// <summary>
        /// Resets all state created by this applet
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            this.ClearStateValue(m_SVInitialValues);
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Sets the initial search values, then performs the base load.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // Filling the boxes first means they already hold the passed-in text when the base
            // load runs; the base load is skipped if this step fails.
            result += SetInitialValues();

            if (result.IsSuccess)
            {
                result += base.InitialLoad();
            }

            return result;
        }

        protected override Result PerformSearch(DBOperativeCollection p_dbWhere, 
          bool p_bSubstitute)
        {
            Result result = Result.Success;

            // A null collection is replaced so that the two fixed filters can always be added.
            if (p_dbWhere == null)
            {
                p_dbWhere = new DBOperativeCollection();
            }

            // Keeps only milestones whose setup's collections flag is not "N" and whose scheme key
            // is not 1; the base search is then called with substitution off, whatever
            // p_bSubstitute holds.
            p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily,
              "DelinquencyMilestone.Scheme.Group.DelinquencySetup.IsCollectionsRecord",
              ComparisonOperator.NotEq, "N"));

            p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily,
              "DelinquencyMilestone.Scheme.SchemeKey",
              ComparisonOperator.NotEq, 1));

            result += base.PerformSearch(p_dbWhere, false);

            return result;
        }

        private Result SetInitialValues()
        {
            Result result = Result.Success;

            Object value = this.GetStateValue(m_SVInitialValues);
            if (value != null)
            {
                // SearchCriteria is a struct not a class; don't check for null
                SetupDelinquencySchemesPopupApplet.SearchCriteria sc =
                    (SetupDelinquencySchemesPopupApplet.SearchCriteria)value;

                EditBox searchSetup = (EditBox)this.FindControl("SearchEdit_ebDelinquencySetup");
                EditBox searchGroup = (EditBox)this.FindControl("SearchEdit_ebDelinquencyGroup");
                EditBox searchScheme = (EditBox)this.FindControl("SearchEdit_ebDelinquencyScheme");

                // All three boxes must exist; if any one is missing, none of them is filled.
                if (searchSetup != null && searchGroup != null && searchScheme != null)
                {
                    searchSetup.Text = sc.SetupName;
                    searchGroup.Text = sc.GroupName;
                    searchScheme.Text = sc.SchemeName;
                }
                else
                {
                    result += new Result(this,
                      ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                      "Search control not found in SetInitialValues().");
                }
            }
            else
            {
                result += new Result(this,
                  ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                  "NULL state value in SetInitialValues().");
            }

            return result;
        }
    }
}
