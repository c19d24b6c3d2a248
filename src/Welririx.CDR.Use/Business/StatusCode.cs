using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A status a Use application can have (e.g. "OPEN"), identified by its code.
    /// </summary>
    public interface IStatusCode
    {
        string Code { get; set; }
    }

    /// <summary>
    /// Status codes: all of them (Load), or the ones added.
    /// </summary>
    public interface IStatusCodeCollection : IEnumerable<IStatusCode>
    {
        Result Add(object statusCode);
        Result Load();
    }

    public class StatusCode : CodeLookup, IStatusCode
    {
    }

    public class StatusCodeCollection : ComponentCollection<StatusCode>, IStatusCodeCollection
    {
        public Result Load()
        {
            return Load(null);
        }

        IEnumerator<IStatusCode> IEnumerable<IStatusCode>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
