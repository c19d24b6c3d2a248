// Stand-in for the platform's pagers of query results: a table of result rows (its columns named
// as the grid's columns), and a set of such tables.
using System.Collections.Generic;
using System.Data;

namespace Welririx.Core.Data.Paging
{
    public class DataTablePager : DataTable
    {
        public DataTablePager()
        {
        }

        /// <summary>A pager of the table's columns and rows.</summary>
        public DataTablePager(DataTable table)
        {
            Merge(table);
        }

        public DataTable Table { get { return this; } }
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
