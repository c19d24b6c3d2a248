// Stand-in for the platform's database: one in-memory table per component class, seeded at
// start from web/App_Data/Data.xml (each element is a row of the table its name gives, each
// attribute a field). A row refers to a row of another table by that table's name and key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace Welririx.Core
{
    public static class DataStore
    {
        private static readonly object Sync = new object();
        private static Dictionary<string, List<Dictionary<string, object>>> tables;

        /// <summary>The rows of a table that match a condition (a copy: the store keeps its own).</summary>
        public static List<Dictionary<string, object>> Select(string table, Func<Dictionary<string, object>, bool> match)
        {
            lock (Sync)
            {
                List<Dictionary<string, object>> rows;
                if (!Tables.TryGetValue(table, out rows))
                    return new List<Dictionary<string, object>>();
                return rows.Where(match).Select(r => new Dictionary<string, object>(r, StringComparer.OrdinalIgnoreCase)).ToList();
            }
        }

        /// <summary>Follows a property path ("ApplicationType.ApplicationTypeKey") from a row: each
        /// segment but the last names a referred row by its table.</summary>
        public static object Eval(Dictionary<string, object> row, string path)
        {
            string[] segments = path.Split('.');
            object value = null;
            for (int i = 0; i < segments.Length && row != null; i++)
            {
                row.TryGetValue(segments[i], out value);
                if (i < segments.Length - 1)
                {
                    string table = segments[i], key = Text(value);
                    row = Select(table, r => Same(r, table + "Key", key)).FirstOrDefault();
                    value = null;
                }
            }
            return value;
        }

        /// <summary>Whether a field of a row holds the value (compared as text, ignoring case).</summary>
        public static bool Same(Dictionary<string, object> row, string field, object value)
        {
            object own;
            return row.TryGetValue(field, out own) && string.Equals(Text(own), Text(value), StringComparison.OrdinalIgnoreCase);
        }

        public static string Text(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        private static Dictionary<string, List<Dictionary<string, object>>> Tables
        {
            get
            {
                if (tables == null)
                {
                    tables = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
                    foreach (XElement row in XDocument.Load(HttpRuntime.AppDomainAppPath + "App_Data/Data.xml").Root.Elements())
                    {
                        List<Dictionary<string, object>> rows;
                        if (!tables.TryGetValue(row.Name.LocalName, out rows))
                            tables[row.Name.LocalName] = rows = new List<Dictionary<string, object>>();
                        rows.Add(row.Attributes().ToDictionary(a => a.Name.LocalName, a => (object)a.Value, StringComparer.OrdinalIgnoreCase));
                    }
                }
                return tables;
            }
        }
    }
}
