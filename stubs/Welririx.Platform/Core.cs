// Stand-in for small types of the platform's Welririx.Core: the concatenators and union kinds of
// queries, form actions, column data types, the validation mode of a page, "no value" defaults,
// value conversions, and the agency page extensions (none in the stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core
{
    /// <summary>How a query condition joins the ones before it (Default: And).</summary>
    public enum Concatinator { And, Or, OR = Or, Default = And }

    public enum UnionType { Union, Intersect }

    /// <summary>How the balance of a billing account moves when the account changes hands.</summary>
    public enum BillingAccountChangeTransferType { undefined, None, noTransfer = None, transfer, MoveBills = transfer, partialPaidTransfer, MoveUnpaidBalances = partialPaidTransfer }

    public enum FormAction { Add, Update }

    public enum DataType { String, Integer, Decimal, DateTime, Boolean }

    public enum PageValidationMode { None, Web, WebAndLogic }

    /// <summary>The values that stand for "no value".</summary>
    public static class NullDefault
    {
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
        public const int IntDefault = 0;
        public const string StringDefault = "";
    }

    public static class DataSpecs
    {
        /// <summary>The key of a component not yet stored: real keys are greater.</summary>
        public const int DEF_PK_VALUE = 1;
        public const int DEF_FAILURE = 1;
    }

    public static class Converter
    {
        public static int CastToInt(object value)
        {
            int number;
            if (value is int)
                return (int)value;
            return int.TryParse(DataStore.Text(value).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        public static string CastToString(object value)
        {
            return value == null ? "" : DataStore.Text(value);
        }
    }

    /// <summary>What a query sorts by and which tables it joins (the store needs no joins).</summary>
    public class SqlBuilder
    {
        private readonly List<IDOperative> m_orderBy = new List<IDOperative>();

        public SqlBuilder(object provider)
        {
        }

        public IEnumerable<IDOperative> OrderBy { get { return m_orderBy; } }

        public void AddOrderBy(IDOperative column)
        {
            m_orderBy.Add(column);
        }

        public void AddTableToQuery(string product, string path)
        {
        }
    }

    public static class ControlUtils
    {
        /// <summary>A script line that finds a control of the page by its client id.</summary>
        public static string GetFindControlScript(string variable, string clientId)
        {
            return "var " + variable + " = document.getElementById('" + clientId + "');";
        }
    }

    /// <summary>A tab page an information viewer filled: the page's id and the applet method that fills it.</summary>
    [Serializable]
    public class TabStruct
    {
        public string ClientId { get; set; }
        public string Rule { get; set; }
    }

    /// <summary>An agency's extension of a page (the stand-in has none).</summary>
    public class AgencyPageExtension
    {
        public IComponent ParentComponent { get; set; }
        public IComponent ChildComponent { get; set; }
    }

    public class AgencyPageExtensionColl : List<AgencyPageExtension>
    {
    }

    public static class ServerControlUtils
    {
        public static Result AddPageExtensionCollection(AgencyPageExtensionColl extensions, string page, System.Web.UI.Control container)
        {
            return Result.Success;
        }

        public static Result SwapPageExtension(AgencyPageExtensionColl extensions, VisualContext context, string containerId, out CmdSwapAgencyView command)
        {
            command = new CmdSwapAgencyView();
            return Result.Success;
        }
    }
}

namespace Welririx.Core
{
    /// <summary>Marks an applet method that the platform's client (the map drawer) may call.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class ServerMethodAttribute : System.Attribute
    {
    }

    /// <summary>The kinds of the platform's address control.</summary>
    public static class AddressControlBase
    {
        public enum ControlType { edit, view }
    }
}

namespace Welririx.Core.Config
{
    /// <summary>The key of a record not yet stored: stored keys are greater.</summary>
    public static class Common
    {
        public const int NewKey = 1;
    }

    public static class Parameter
    {
        public const int NewKey = 1;
    }
}
