// Stand-in for the platform's CDR Code Enforcement module: the status codes of code-enforcement
// cases (rows CaseStatusCode).
using Welririx.Core;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>A status a code-enforcement case can be in.</summary>
    public class CaseStatusCode : Component
    {
        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
            set { SetValue("Description", value); }
        }
    }

    public class StatusCodeCollection : ComponentCollection<CaseStatusCode>
    {
    }
}
