// Stand-in for the Welririx search applet base (Welririx.Search): a popup whose grid lists the database rows matching the criteria.
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
    /// <summary>
    /// A search popup: its view's first grid has columns whose DataField (or id) is a CommonID ("DelinquencyMilestone.Code");
    /// the rows are the records of the first column's table that match the criteria. Selecting a row (the grid's OnSelect)
    /// closes the popup and hands the grid's GridState to the caller. A search asks for the text of each filled search field
    /// (an EditBox with a DataField) in the column that field names.
    /// </summary>
    public abstract class SearchApplet : VisualApplet
    {
        private bool m_SearchOnOpen;

        private Grid SearchGrid
        {
            get { return Host.TopViewOf(this).Controls.OfType<Grid>().FirstOrDefault(); }
        }

        /// <summary>Opens the search view (as a popup or as the applet's page); the first search runs on open when asked.</summary>
        public Result InitView(bool p_Popup, bool p_SearchOnOpen, string p_ViewPath)
        {
            m_SearchOnOpen = p_SearchOnOpen;
            Result l_Res = p_Popup ? OpenModalWindow(p_ViewPath, 0, 0, "") : SetViewPage(p_ViewPath);
            if (l_Res.IsSuccess && !SearchGrid.ClientEvents.ContainsKey("OnSelect")) SearchGrid.ClientEvents["OnSelect"] = "OnSearchSelect";
            return l_Res;
        }

        /// <summary>The first search: the search fields as they were filled.</summary>
        protected internal override Result InitialLoad()
        {
            return m_SearchOnOpen ? PerformSearch(Criteria(), false) : Result.Success;
        }

        /// <summary>The search button.</summary>
        public Result OnSearch()
        {
            return PerformSearch(Criteria(), false);
        }

        /// <summary>A condition for each filled search field; null when none is filled.</summary>
        private DBOperativeCollection Criteria()
        {
            DBOperativeCollection l_Where = null;
            foreach (EditBox l_Box in Host.TopViewOf(this).Controls.OfType<EditBox>().Where(b => b.DataField != null && !string.IsNullOrEmpty(b.Text)))
            {
                l_Where = l_Where ?? new DBOperativeCollection();
                l_Where.Add(new IDOperativeByCommonID("", l_Box.DataField, ComparisonOperator.Equal, l_Box.Text));
            }
            return l_Where;
        }

        /// <summary>Empties the search fields and the result grid.</summary>
        public virtual Result ClearForm()
        {
            foreach (EditBox l_Box in Host.TopViewOf(this).Controls.OfType<EditBox>()) l_Box.Text = "";
            return SearchGrid.State.ClearData();
        }

        /// <summary>Fills the grid with the records matching the criteria (all when null); NoDataFound when none.</summary>
        protected virtual Result PerformSearch(DBOperativeCollection p_Where, bool p_Substitute)
        {
            GridState l_State = SearchGrid.State;
            l_State.ClearData();
            string[] l_CommonIds = SearchGrid.Columns.Select(c => c.DataField ?? c.ID).ToArray();
            string l_Table = l_CommonIds[0].Split('.')[0];
            foreach (Record l_Record in Welririx.Core.Data.Database.Current.Table(l_Table).Records.Where(r => p_Where == null || p_Where.Matches(r)))
            {
                GridState.GridRow l_Row = new GridState.GridRow();
                for (int i = 0; i < l_CommonIds.Length; i++)
                {
                    l_Row.Cells[SearchGrid.Columns[i].ID].Value = Converter.CastToString(Welririx.Core.Data.Database.Current.Resolve(l_Record, l_CommonIds[i]));
                }
                l_State.Rows.Add(l_Row);
            }
            return l_State.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        /// <summary>The picked row goes back to the caller.</summary>
        public Result OnSearchSelect()
        {
            GridState l_State = SearchGrid.State;
            if (l_State.SelectedRows.Count == 0) return new Result(this, 1, ResultSeverity.Warning, "No row selected");
            return CloseModalView(l_State);
        }
    }
}
