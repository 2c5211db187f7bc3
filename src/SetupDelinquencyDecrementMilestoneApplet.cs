/*
 * Lists the decrement milestones of one delinquency scheme in a search grid. InitView stores the
 * scheme key in the session and loads the SetupDelinquencyDecrementMilestone control.
 * PerformSearch later reads that key back and adds an equality filter on
 * DelinquencyMilestone.Scheme before running the base search. CleanUpStateSettings removes the
 * key, so InitView must run before a search if the filter is to match the chosen scheme.
 */
using System;
using System.Web;
using Welririx.Core;
using Welririx.Search;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing{
    public class SetupDelinquencyDecrementMilestoneApplet : SearchApplet {
        const string m_GRIDNAME = "grdDecrementMilestone";

        public SetupDelinquencyDecrementMilestoneApplet() {
        }

        protected override void CleanUpStateSettings() {
			// The key is removed before the base cleanup runs, so a later InitView starts from a
			// fresh scheme key.
			VContext.Session.Remove("Schemekey");
			
            base.CleanUpStateSettings();
        }

		public Result InitView(string strSchemekey) {
			Result r = Result.Success;
			
			//-- Add a session to the Page, with Scheme Key
			VContext.Session["Schemekey"] = strSchemekey;

			r += InitView(true, true, PagePath + "/SetupDelinquencyDecrementMilestone.ascx");
			return r;
		}
		
	    public override Result ClearForm() {
	        Result r = Result.Success;
	        r += base.ClearForm();
	        return r;
	    }

		protected override Result InitialLoad() {
			Result r = Result.Success;
			r = base.InitialLoad();
			return r;
		}

		protected override Result PerformSearch(DBOperativeCollection objwheres, bool substitute) {
			Result r = Result.Success;
			// When the session holds no key, strSchemeKey stays at NullDefault.StringDefault and
			// the filter is built with that value.
			string strSchemeKey= NullDefault.StringDefault;

			//-- Retrive the Scheme Key from session which we have set the popup
			if (VContext.Session["Schemekey"] != null){
				strSchemeKey = Converter.CastToString(VContext.Session["Schemekey"]);
			}
			
			if (objwheres == null){
				// A null collection is replaced so that the scheme filter can be added in every
				// case.
				objwheres = new DBOperativeCollection();	
	        }
	        objwheres.Add(new IDOperativeByCommonID("Billing", "DelinquencyMilestone.Scheme", ComparisonOperator.Equal, strSchemeKey));
            
			if (objwheres != null){
				r = base.PerformSearch(objwheres, substitute);
			}

			return r;
	    }
	}
}
