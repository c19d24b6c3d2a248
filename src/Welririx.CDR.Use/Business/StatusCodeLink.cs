using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// That applications of an application type may have a status.
    /// </summary>
    public interface IStatusCodeLink
    {
        IStatusCode StatusCode { get; }
        IApplicationType UseTypeKey { get; }
        Result Clear();
    }

    /// <summary>
    /// The status codes of an application type (set its key in UseTypeKey, then Load; without a
    /// type Load loads the links of every type).
    /// </summary>
    public interface IStatusCodeLinkCollection : IEnumerable<IStatusCodeLink>
    {
        int UseTypeKey { get; set; }
        Result Load();
        Result Load(DBOperativeCollection where);
    }

    public class StatusCodeLink : CDRComponent, IStatusCodeLink
    {
        public IStatusCode StatusCode
        {
            get { return Ref<StatusCode>("StatusCode"); }
        }

        public IApplicationType UseTypeKey
        {
            get { return Ref<ApplicationType>("UseTypeKey"); }
        }
    }

    public class StatusCodeLinkCollection : OwnedCollection<StatusCodeLink>, IStatusCodeLinkCollection
    {
        public StatusCodeLinkCollection() : base("UseTypeKey")
        {
        }

        public int UseTypeKey
        {
            get { return OwnerKey; }
            set { OwnerKey = value; }
        }

        public new Result Load()
        {
            return UseTypeKey > 1 ? base.Load() : Load(null);
        }

        IEnumerator<IStatusCodeLink> IEnumerable<IStatusCodeLink>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
