// Stand-in for the platform's query conditions: a condition compares the values at a property
// path ("UseApplication.ApplicationType.ApplicationType") of a component with a value; the first
// part of the path names the component class. A path through a collection holds when any of its
// components meet the condition; a blank text to look for is no condition. Conditions are joined
// by And unless they say Or; a nest joins its own conditions by its inner concatenator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Welririx.Core.Data
{
    public enum ComparisonOperator
    {
        EqualTo, Equal = EqualTo, EQ = EqualTo, Equals = EqualTo,
        Like, StartsWith, Contains,
        GreaterThan, GreaterThanOrEqualTo, GreaterThanOrEqual = GreaterThanOrEqualTo,
        LessThanOrEqualTo, LessThanOrEqual = LessThanOrEqualTo, LessThanEqualTo = LessThanOrEqualTo,
        IsNull, NotNull, NotIn, IsNotIn = NotIn, Any
    }

    public abstract class DBOperative
    {
        public Concatinator Concatinator { get; set; }

        /// <summary>The value compared with (none for a nest of conditions).</summary>
        public object Value { get; set; }

        public abstract bool Matches(object component);
    }

    public class IDOperativeByCommonID : IDOperative
    {
        public IDOperativeByCommonID(string product, string qualifiedCommonID, ComparisonOperator comparison, object value)
            : this(product, qualifiedCommonID, comparison, value, Concatinator.And)
        {
        }

        /// <summary>Names the component a query is over, with no condition on it.</summary>
        public IDOperativeByCommonID(string product, string qualifiedCommonID)
            : this(product, qualifiedCommonID, ComparisonOperator.Any, null)
        {
        }

        public IDOperativeByCommonID(string product, string qualifiedCommonID, ComparisonOperator comparison, object value, Concatinator concatinator)
            : base(product, qualifiedCommonID)
        {
            QualifiedCommonID = qualifiedCommonID;
            Comparison = comparison;
            Value = value;
            Concatinator = concatinator;
        }

        public string QualifiedCommonID { get; set; }
        public ComparisonOperator Comparison { get; set; }

        public override bool Matches(object component)
        {
            List<object> values = PropertyPath.EvalAll(component, QualifiedCommonID.Substring(QualifiedCommonID.IndexOf('.') + 1)).Select(Comparable).ToList();
            if (Comparison == ComparisonOperator.Any)
                return true;
            if (Comparison == ComparisonOperator.IsNull)
                return values.All(Component.IsEmptyValue);
            if (Comparison == ComparisonOperator.NotNull)
                return values.Any(v => !Component.IsEmptyValue(v));
            if (Comparison == ComparisonOperator.NotIn)
                return !values.Any(v => Items(Value).Any(i => Compare(v, i) == 0));
            return values.Any(Holds);
        }

        /// <summary>A component compares as its key with a number or a component, else as its code.</summary>
        private object Comparable(object own)
        {
            Component component = own as Component;
            if (component == null)
                return own;
            int number;
            if (Value is Component || Value is int || Value is long || int.TryParse(DataStore.Text(Value), out number))
                return component.PrimaryKey;
            return PropertyPath.Eval(component, "Code") ?? component.PrimaryKey;
        }

        private bool Holds(object own)
        {
            string text = DataStore.Text(own), wanted = DataStore.Text(Value);
            if (wanted.Trim().Length == 0 && (Comparison == ComparisonOperator.Like || Comparison == ComparisonOperator.StartsWith || Comparison == ComparisonOperator.Contains))
                return true;
            switch (Comparison)
            {
                case ComparisonOperator.Like:
                    if (wanted.IndexOfAny(new[] { '%', '_', '*' }) < 0)
                        return text.StartsWith(wanted, StringComparison.OrdinalIgnoreCase);
                    return Regex.IsMatch(text, "^" + Regex.Escape(wanted).Replace("%", ".*").Replace("\\*", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase);
                case ComparisonOperator.StartsWith:
                    return text.StartsWith(wanted, StringComparison.OrdinalIgnoreCase);
                case ComparisonOperator.Contains:
                    return text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0;
                case ComparisonOperator.GreaterThan:
                    return Compare(own, Value) > 0;
                case ComparisonOperator.GreaterThanOrEqualTo:
                    return Compare(own, Value) >= 0;
                case ComparisonOperator.LessThanOrEqualTo:
                    return Compare(own, Value) <= 0;
                default:
                    return Compare(own, Value) == 0;
            }
        }

        private static IEnumerable<object> Items(object value)
        {
            IEnumerable items = value as IEnumerable;
            return items == null || value is string ? new[] { value } : items.Cast<object>();
        }

        /// <summary>Compares as numbers, as dates or else as text (ignoring case); a yes/no value
        /// compared with "Y" or "N" as that letter, as the platform's columns hold it.</summary>
        internal static int Compare(object a, object b)
        {
            if (b is Component)
                b = ((Component)b).PrimaryKey;
            decimal x, y;
            DateTime d, e;
            string s = DataStore.Text(a), t = DataStore.Text(b);
            if (a is bool && (t == "Y" || t == "N"))
                s = (bool)a ? "Y" : "N";
            if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out x) && decimal.TryParse(t, NumberStyles.Any, CultureInfo.InvariantCulture, out y))
                return x.CompareTo(y);
            if ((a is DateTime || b is DateTime) && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) && DateTime.TryParse(t, CultureInfo.InvariantCulture, DateTimeStyles.None, out e))
                return d.CompareTo(e);
            return string.Compare(s, t, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A column of a query: a sort column (the store keeps its order), or the base of a condition on it.</summary>
    public class IDOperative : DBOperative
    {
        public IDOperative(string product, string column)
        {
            Column = column;
        }

        public string Column { get; private set; }

        public override bool Matches(object component)
        {
            return true;
        }
    }

    /// <summary>Conditions in brackets: joined among themselves by the inner concatenator.</summary>
    public class IDOpNestCollection : DBOperative
    {
        private readonly DBOperativeCollection m_operatives;
        private readonly Concatinator m_inner;

        public IDOpNestCollection(DBOperativeCollection operatives, Concatinator inner, Concatinator outer)
        {
            m_operatives = operatives;
            m_inner = inner;
            Concatinator = outer;
        }

        public override bool Matches(object component)
        {
            if (m_operatives.Count == 0)
                return true;
            return m_inner == Concatinator.Or ? m_operatives.Any(o => o.Matches(component)) : m_operatives.All(o => o.Matches(component));
        }
    }

    public class DBOperativeCollection : List<DBOperative>
    {
        /// <summary>Adds conditions that must all hold.</summary>
        public void Add(DBOperativeCollection conditions)
        {
            Add(new IDOpNestCollection(conditions, Concatinator.And, Concatinator.And));
        }

        /// <summary>Whether the component meets the conditions, joined in order by their concatenators.</summary>
        public bool Matches(object component)
        {
            bool result = true;
            for (int i = 0; i < Count; i++)
            {
                bool holds = this[i].Matches(component);
                result = i == 0 ? holds : this[i].Concatinator == Concatinator.Or ? result || holds : result && holds;
            }
            return result;
        }
    }
}
