using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// The priority of a Use application (e.g. "HIGH"), identified by its code.
    /// </summary>
    public interface IPriority
    {
        string Code { get; set; }
        Result Load();
    }

    /// <summary>
    /// The code and Load all come from CodeLookup.
    /// </summary>
    public class Priority : CodeLookup, IPriority
    {
    }
}
