// Stand-in for the platform's Welririx.Core.Result: the outcome of an operation (success or
// failure, its severity, a code and a description), combined with `+`.
namespace Welririx.Core
{
    public enum ResultSeverity { Success, Info, Warning, Error, Fail }

    public class Result
    {
        public Result(int code, ResultSeverity severity, string description)
        {
            Code = code;
            Severity = severity;
            Description = description ?? "";
        }

        public static Result Success { get { return new Result(0, ResultSeverity.Success, ""); } }

        /// <summary>A success that found nothing (a load or search without a matching row).</summary>
        public static Result NoDataFound { get { return new Result(0, ResultSeverity.Success, "") { IsNoDataFound = true }; } }

        public int Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }
        public bool IsNoDataFound { get; private set; }
        public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }

        /// <summary>A failure wins over a success; the descriptions of two failures add up.</summary>
        public static Result operator +(Result a, Result b)
        {
            if (a == null || (a.IsSuccess && !b.IsSuccess)) return b;
            if (b == null || (!a.IsSuccess && b.IsSuccess)) return a;
            if (!a.IsSuccess)
                return new Result(a.Code, a.Severity > b.Severity ? a.Severity : b.Severity, a.Description + "\n" + b.Description);
            return a.IsNoDataFound ? a : b;
        }
    }
}
