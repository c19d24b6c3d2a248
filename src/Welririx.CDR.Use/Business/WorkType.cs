using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// The kind of work of a Use application (e.g. "NEW"), identified by its code.
    /// </summary>
    public interface IWorkType
    {
        string Code { get; set; }
        Result Load();
    }

    public class WorkType : CodeLookup, IWorkType
    {
    }
}
