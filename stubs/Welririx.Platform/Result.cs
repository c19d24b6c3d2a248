// Stand-in for the platform's Welririx.Core.Result: the outcome of an operation (success or
// failure, its severity, a code and a description), combined with `+`.
using System;

namespace Welririx.Core
{
    /// <summary>How grave an outcome is: from Error on it is a failure. Two names stand for one
    /// grade where the code uses both.</summary>
    public enum ResultSeverity
    {
        Success, Verbose, Info, Information = Info, Warning, Retry,
        Error, ErrorRecoverable, BusinessError, Fail, FAIL = Fail, Severe, Critical, Fatal
    }

    public enum ResultCode { Success, HandledException = 9001 }

    public class Result
    {
        public Result(long code, ResultSeverity severity, string description)
        {
            Code = code;
            Severity = severity;
            Description = description ?? "";
        }

        public Result(long code, ResultSeverity severity, Exception exception)
            : this(code, severity, exception == null ? "" : exception.Message)
        {
            Exception = exception;
        }

        public Result(long code, ResultSeverity severity, string description, Exception exception)
            : this(code, severity, description)
        {
            Exception = exception;
        }

        /// <summary>An outcome reported by a source (the applet or component that reports it).</summary>
        public Result(object source, long code, ResultSeverity severity, string description)
            : this(code, severity, description)
        {
        }


        public static Result Success { get { return new Result(0, ResultSeverity.Success, ""); } }

        /// <summary>A success that found nothing (a load or search without a matching row); its code is 100,
        /// which callers compare (Code != Result.NoDataFound.Code, Code != 100).</summary>
        public static Result NoDataFound { get { return new Result(100, ResultSeverity.Success, "") { IsNoDataFound = true }; } }

        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }
        public Exception Exception { get; private set; }
        public bool IsNoDataFound { get; private set; }
        public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
        public bool HasFailed { get { return !IsSuccess; } }

        /// <summary>Throws when the outcome is a failure.</summary>
        public void Assert()
        {
            if (HasFailed)
                throw Exception ?? new InvalidOperationException(Description);
        }

        /// <summary>A failure wins over a success; the descriptions of two failures add up.</summary>
        public static Result operator +(Result a, Result b)
        {
            if (a == null || (a.IsSuccess && b != null && !b.IsSuccess)) return b;
            if (b == null || (!a.IsSuccess && b.IsSuccess)) return a;
            if (!a.IsSuccess)
                return new Result(a.Code, a.Severity > b.Severity ? a.Severity : b.Severity, a.Description + "\n" + b.Description) { Exception = a.Exception ?? b.Exception };
            return a.IsNoDataFound ? a : b;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
