// Stand-in for the platform's grid state: the rows a grid shows (cells by column) and which of
// them the user selected.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welririx.UI.Web.Controls
{
    [Serializable]
    public class GridState
    {
        public GridState()
        {
            Rows = new GridRowCollection();
        }

        public GridRowCollection Rows { get; private set; }

        public GridRowCollection SelectedRows
        {
            get
            {
                GridRowCollection selected = new GridRowCollection();
                selected.AddRange(Rows.Where(r => r.Selected));
                return selected;
            }
        }

        [Serializable]
        public class GridRowCollection : List<GridRow>
        {
        }

        [Serializable]
        public class GridRow
        {
            public GridRow()
            {
                Cells = new List<GridCell>();
            }

            public List<GridCell> Cells { get; private set; }
            public bool Selected { get; set; }
        }

        [Serializable]
        public class GridCell
        {
            public GridColumn Column { get; set; }
            public object Value { get; set; }
        }
    }
}
