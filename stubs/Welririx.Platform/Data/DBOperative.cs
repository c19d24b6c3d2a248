// Stand-in for the platform's query conditions: a condition compares the value at a property
// path ("Table.Field" or "Table.Reference.Field") of a store row with a value.
using System;
using System.Collections.Generic;

namespace Welririx.Core.Data
{
    public enum ComparisonOperator { EqualTo }

    public abstract class DBOperative
    {
        public object Value { get; set; }

        internal abstract bool Matches(Dictionary<string, object> row);
    }

    public class IDOperativeByCommonID : DBOperative
    {
        public IDOperativeByCommonID(string product, string qualifiedCommonID, ComparisonOperator comparison, object value)
        {
            QualifiedCommonID = qualifiedCommonID;
            Value = value;
        }

        public string QualifiedCommonID { get; set; }

        internal override bool Matches(Dictionary<string, object> row)
        {
            object own = DataStore.Eval(row, QualifiedCommonID.Substring(QualifiedCommonID.IndexOf('.') + 1));
            return string.Equals(DataStore.Text(own), DataStore.Text(Value), StringComparison.OrdinalIgnoreCase);
        }
    }

    public class DBOperativeCollection : List<DBOperative>
    {
    }
}
