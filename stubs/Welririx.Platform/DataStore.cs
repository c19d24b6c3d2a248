// Stand-in for the platform's database: one in-memory table per component class, seeded at
// start from the XML files of web/App_Data (each element is a row of the table its name gives, each
// attribute a field). A row refers to a row of another table by that table's key. Keys that the
// store gives start at 2 (the module reads a key of 1 or less as "none"). A transaction keeps a
// copy of the tables and puts it back on roll-back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace Welririx.Core
{
    public static class DataStore
    {
        private static readonly object Sync = new object();
        private static Dictionary<string, List<Dictionary<string, object>>> tables;
        private static Dictionary<string, List<Dictionary<string, object>>> saved;
        private static int transactions;

        /// <summary>The rows of a table that match a condition (a copy: the store keeps its own).</summary>
        public static List<Dictionary<string, object>> Select(string table, Func<Dictionary<string, object>, bool> match)
        {
            lock (Sync)
            {
                List<Dictionary<string, object>> rows;
                if (!Tables.TryGetValue(table, out rows))
                    return new List<Dictionary<string, object>>();
                return rows.Where(match).Select(Copy).ToList();
            }
        }

        /// <summary>Adds a row with a new key in the field keyField; returns the key.</summary>
        public static int Insert(string table, string keyField, Dictionary<string, object> values)
        {
            lock (Sync)
            {
                List<Dictionary<string, object>> rows = Rows(table);
                int key = Math.Max(1, rows.Select(r => Key(r, keyField)).DefaultIfEmpty(1).Max()) + 1;
                Dictionary<string, object> row = Copy(values);
                row[keyField] = key;
                rows.Add(row);
                return key;
            }
        }

        /// <summary>Replaces the row of the key; false when there is none.</summary>
        public static bool Update(string table, string keyField, Dictionary<string, object> values)
        {
            lock (Sync)
            {
                List<Dictionary<string, object>> rows = Rows(table);
                int index = rows.FindIndex(r => Key(r, keyField) == Key(values, keyField));
                if (index < 0)
                    return false;
                rows[index] = Copy(values);
                return true;
            }
        }

        /// <summary>Removes the row of the key; false when there is none.</summary>
        public static bool Delete(string table, string keyField, int key)
        {
            lock (Sync)
                return Rows(table).RemoveAll(r => Key(r, keyField) == key) > 0;
        }

        public static void BeginTransaction()
        {
            lock (Sync)
                if (transactions++ == 0)
                    saved = Tables.ToDictionary(t => t.Key, t => t.Value.Select(Copy).ToList(), StringComparer.OrdinalIgnoreCase);
        }

        public static void CommitTransaction()
        {
            lock (Sync)
                if (transactions > 0 && --transactions == 0)
                    saved = null;
        }

        public static void RollBackTransaction()
        {
            lock (Sync)
                if (transactions > 0)
                {
                    transactions = 0;
                    tables = saved;
                    saved = null;
                }
        }

        /// <summary>Whether a field of a row holds the value (compared as text, ignoring case; an enum's
        /// value by its number, as its names may be aliases of one another).</summary>
        public static bool Same(Dictionary<string, object> row, string field, object value)
        {
            object own;
            if (!row.TryGetValue(field, out own))
                return false;
            if (value is Enum && own != null && Enum.GetNames(value.GetType()).Contains(Text(own), StringComparer.OrdinalIgnoreCase))
                return Convert.ToInt64(Enum.Parse(value.GetType(), Text(own), true)) == Convert.ToInt64(value);
            return string.Equals(Text(own), Text(value), StringComparison.OrdinalIgnoreCase);
        }

        public static string Text(object value)
        {
            if (value is DateTime)
                return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        private static int Key(Dictionary<string, object> row, string keyField)
        {
            object value;
            int key;
            return row.TryGetValue(keyField, out value) && int.TryParse(Text(value), out key) ? key : 0;
        }

        private static Dictionary<string, object> Copy(Dictionary<string, object> row)
        {
            return new Dictionary<string, object>(row, StringComparer.OrdinalIgnoreCase);
        }

        private static List<Dictionary<string, object>> Rows(string table)
        {
            List<Dictionary<string, object>> rows;
            if (!Tables.TryGetValue(table, out rows))
                Tables[table] = rows = new List<Dictionary<string, object>>();
            return rows;
        }

        private static Dictionary<string, List<Dictionary<string, object>>> Tables
        {
            get
            {
                if (tables == null)
                {
                    tables = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
                    foreach (string file in Directory.GetFiles(HttpRuntime.AppDomainAppPath + "App_Data", "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                        foreach (XElement row in XDocument.Load(file).Root.Elements())
                            Rows(row.Name.LocalName).Add(row.Attributes().ToDictionary(a => a.Name.LocalName, a => (object)a.Value, StringComparer.OrdinalIgnoreCase));
                }
                return tables;
            }
        }
    }
}
