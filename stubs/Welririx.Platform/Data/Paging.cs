// Stand-in for the platform's pagers of query results: a table of result rows (its columns named
// as the grid's columns), and a set of such tables.
using System.Collections.Generic;
using System.Data;

namespace Welririx.Core.Data.Paging
{
    public class DataTablePager
    {
        public DataTablePager(DataTable table)
        {
            Table = table;
        }

        public DataTable Table { get; private set; }

        public DataRowCollection Rows { get { return Table.Rows; } }
    }

    public class DataSetPager
    {
        public DataSetPager()
        {
            Tables = new List<DataTablePager>();
        }

        public List<DataTablePager> Tables { get; private set; }
    }
}
