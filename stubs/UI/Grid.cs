// Stand-in for the Welririx grid control and its posted state (Welririx.UI.Web.Controls.Grid, GridState).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data.Paging;

namespace Welririx.UI.Web.Controls
{
    /// <summary>Column of a grid; its value is the cell of the row being edited.</summary>
    public class GridColumn : WebControlBase
    {
        /// <summary>Property path of a DataSource item shown in the column.</summary>
        public string DataField { get; set; }
        public bool HideAlways { get; set; }
        internal Grid Grid { get; set; }

        public override object Value
        {
            get { return Grid.State.EditorRecord.Cells[ID].Value; }
            set { Grid.State.EditorRecord.Cells[ID].Value = value; }
        }
    }

    /// <summary>The columns of a grid, by position or id.</summary>
    public class GridColumnCollection : List<GridColumn>
    {
        public GridColumn this[string p_Id]
        {
            get { return this.FirstOrDefault(c => c.ID == p_Id); }
        }
    }

    /// <summary>Grid: rows from a DataTable (AddData) or from a CompList collection (DataSource); its value is its GridState.</summary>
    public class Grid : WebControlBase, IPager
    {
        public Grid()
        {
            Columns = new GridColumnCollection();
            State = new GridState(this);
            CanAdd = CanEdit = CanDelete = true;
        }

        public GridColumnCollection Columns { get; private set; }
        public GridState State { get; private set; }
        public string KeyColumn { get; set; }

        /// <summary>CompList alias of the collection whose items are the rows.</summary>
        public string DataSource { get; set; }

        public int AddAccessID { get; set; }
        public int EditAccessID { get; set; }
        public int DeleteAccessID { get; set; }
        public bool CanAdd { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }

        public override object Value
        {
            get { return State; }
            set { }
        }

        public Result AddData(DataTable p_Table)
        {
            return State.AddData(p_Table);
        }

        /// <summary>Reloads the DataSource collection and shows it.</summary>
        public void RefreshPage()
        {
            Render(true);
        }

        /// <summary>Shows the DataSource collection's items as rows (reloading it first when asked).</summary>
        internal void Render(bool p_Reload)
        {
            IComponentCollection l_Items = DataSource == null ? null : Applet.CompList.GetByID(DataSource) as IComponentCollection;
            if (l_Items == null) return;
            if (p_Reload) l_Items.Load();
            State.Rows.Clear();
            foreach (object l_Item in l_Items)
            {
                GridState.GridRow l_Row = new GridState.GridRow();
                foreach (GridColumn l_Column in Columns)
                {
                    l_Row.Cells[l_Column.ID].Value = Converter.CastToString(Hosting.Binder.Read(l_Item, l_Column.DataField ?? l_Column.ID));
                }
                State.Rows.Add(l_Row);
            }
        }
    }

    /// <summary>What a grid posts: its rows, the rows added, updated, deleted and selected, and the row being edited.</summary>
    public class GridState
    {
        /// <summary>Row id of the row being edited.</summary>
        public const string EditorRecordId = "_EDITOR_RECORD_";

        private readonly Grid m_Grid;

        public GridState() : this(null)
        {
        }

        internal GridState(Grid p_Grid)
        {
            m_Grid = p_Grid;
            Rows = new GridRowCollection();
            AddedRows = new GridRowCollection();
            UpdatedRows = new GridRowCollection();
            SelectedRows = new GridRowCollection();
            DeletedKeys = new ArrayList();
            Columns = new GridStateColumnCollection();
            EditorRecord = new GridRow();
        }

        public GridRowCollection Rows { get; private set; }
        public GridRowCollection AddedRows { get; private set; }
        public GridRowCollection UpdatedRows { get; private set; }
        public GridRowCollection SelectedRows { get; private set; }
        public ArrayList DeletedKeys { get; private set; }
        public object SelectedKey { get; set; }
        public GridStateColumnCollection Columns { get; private set; }
        public GridRow EditorRecord { get; private set; }

        /// <summary>The pager of the grid (reloads its DataSource).</summary>
        public object DataSource
        {
            get { return m_Grid; }
        }

        private string KeyColumn
        {
            get { return m_Grid == null ? null : m_Grid.KeyColumn; }
        }

        /// <summary>Sets a cell of the row with that key, or of the row being edited ("_EDITOR_RECORD_").</summary>
        public Result SetCellValue(string p_RowId, GridStateColumn p_Column, object p_Value)
        {
            GridRow l_Row = p_RowId == EditorRecordId ? EditorRecord : Find(p_RowId);
            if (l_Row == null) return new Result(this, 1, ResultSeverity.Error, "No grid row " + p_RowId);
            l_Row.Cells[p_Column.ID].Value = p_Value;
            return Result.Success;
        }

        /// <summary>Drops the pending edits and shows the DataSource again (reloaded when asked).</summary>
        public Result Refresh(bool p_Reload)
        {
            AcceptEdits();
            if (m_Grid != null) m_Grid.Render(p_Reload);
            return Result.Success;
        }

        /// <summary>Removes the rows and the pending edits.</summary>
        public Result ClearData()
        {
            Rows.Clear();
            return AcceptEdits();
        }

        /// <summary>The pending edits are done: they are cleared.</summary>
        public Result AcceptEdits()
        {
            ClearPending();
            EditorRecord = new GridRow();
            return Result.Success;
        }

        public Result AddData(DataTable p_Table)
        {
            return AddData(p_Table, false);
        }

        /// <summary>Shows the table's rows (cells named after its columns), replacing the rows unless appending.</summary>
        public Result AddData(DataTable p_Table, bool p_Append)
        {
            if (!p_Append) Rows.Clear();
            foreach (DataRow l_DataRow in p_Table.Rows)
            {
                GridRow l_Row = new GridRow();
                foreach (DataColumn l_Column in p_Table.Columns)
                {
                    l_Row.Cells[l_Column.ColumnName].Value = l_DataRow.IsNull(l_Column) ? null : l_DataRow[l_Column];
                }
                Rows.Add(l_Row);
            }
            return Result.Success;
        }

        internal void ClearPending()
        {
            AddedRows.Clear();
            UpdatedRows.Clear();
            DeletedKeys.Clear();
        }

        /// <summary>The client selects a row: it becomes the selected row and the row being edited (-1: a new empty row).</summary>
        internal void Select(int p_Index)
        {
            SelectedRows.Clear();
            SelectedKey = null;
            EditorRecord = new GridRow();
            if (p_Index < 0) return;
            SelectedRows.Add(Rows[p_Index]);
            SelectedKey = KeyOf(Rows[p_Index]);
            EditorRecord = Rows[p_Index].Copy();
        }

        /// <summary>What the client does before posting a create, edit or delete of the row being edited.</summary>
        internal void Post(string p_ClientEvent)
        {
            GridRow l_Row = EditorRecord.Copy();
            GridRow l_Old = Find(Converter.CastToString(KeyOf(l_Row) ?? SelectedKey));
            if (p_ClientEvent == "OnCreate")
            {
                AddedRows.Add(l_Row);
                Rows.Add(l_Row);
            }
            else if (p_ClientEvent == "OnEdit")
            {
                UpdatedRows.Add(l_Row);
                if (l_Old != null) Rows[Rows.IndexOf(l_Old)] = l_Row;
            }
            else if (p_ClientEvent == "OnDelete")
            {
                DeletedKeys.Add(KeyOf(l_Row) ?? SelectedKey);
                Rows.Remove(l_Old);
                Select(-1);
            }
        }

        private object KeyOf(GridRow p_Row)
        {
            return KeyColumn == null ? null : p_Row.Cells[KeyColumn].Value;
        }

        private GridRow Find(string p_Key)
        {
            return Rows.FirstOrDefault(r => Converter.CastToString(KeyOf(r)) == p_Key);
        }

        /// <summary>Rows of a grid.</summary>
        public class GridRowCollection : Collection<GridRow>
        {
        }

        /// <summary>A row: its cells by column id or position.</summary>
        public class GridRow
        {
            public GridRow()
            {
                Cells = new GridCellCollection();
            }

            public GridCellCollection Cells { get; private set; }

            public GridRow Copy()
            {
                GridRow l_Copy = new GridRow();
                foreach (GridCell l_Cell in Cells) l_Copy.Cells[l_Cell.Name].Value = l_Cell.Value;
                return l_Copy;
            }
        }

        /// <summary>Cells of a row; a name not yet present gives a new empty cell.</summary>
        public class GridCellCollection : IEnumerable
        {
            private readonly List<GridCell> m_Cells = new List<GridCell>();

            public int Count
            {
                get { return m_Cells.Count; }
            }

            public GridCell this[int p_Index]
            {
                get { return m_Cells[p_Index]; }
            }

            public GridCell this[string p_Name]
            {
                get
                {
                    GridCell l_Cell = m_Cells.FirstOrDefault(c => c.Name == p_Name);
                    if (l_Cell == null)
                    {
                        l_Cell = new GridCell(p_Name);
                        m_Cells.Add(l_Cell);
                    }
                    return l_Cell;
                }
            }

            public IEnumerator GetEnumerator()
            {
                return m_Cells.GetEnumerator();
            }
        }

        /// <summary>A cell.</summary>
        public class GridCell
        {
            public GridCell(string p_Name)
            {
                Name = p_Name;
            }

            public string Name { get; private set; }
            public object Value { get; set; }
        }

        /// <summary>Columns of the state, by id.</summary>
        public class GridStateColumnCollection
        {
            public GridStateColumn this[string p_Id]
            {
                get { return new GridStateColumn(p_Id); }
            }
        }

        /// <summary>A column of the state.</summary>
        public class GridStateColumn
        {
            public GridStateColumn(string p_Id)
            {
                ID = p_Id;
            }

            public string ID { get; private set; }
        }
    }
}
