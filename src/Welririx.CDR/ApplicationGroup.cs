/*
 * Keeps a named group of applications of one product family, whose key is the component's primary
 * key and which can be loaded by its name and family instead of by key.
 */
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A named group of applications of one product family.
    /// </summary>
    public interface IApplicationGroup
    {
        int ApplicationGroupKey { get; set; }
        string ApplicationGroupName { get; set; }
        CDRProductFamily CDRProductFamily { get; set; }
        /// <summary>Loads the group of the name and family set.</summary>
        Result Load();
    }

    public class ApplicationGroup : CDRComponent, IApplicationGroup
    {
        public int ApplicationGroupKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string ApplicationGroupName
        {
            get { return GetValue<string>("ApplicationGroupName"); }
            set { SetValue("ApplicationGroupName", value); }
        }

        public CDRProductFamily CDRProductFamily
        {
            get { return GetValue<CDRProductFamily>("CDRProductFamily"); }
            set { SetValue("CDRProductFamily", value); }
        }

        public Result Load()
        {
            // Name and family must both be set first; the key is not used, so a group is found by
            // its name within its family.
            return LoadBy("ApplicationGroupName", "CDRProductFamily");
        }
    }
}
