using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>The capacity in which a contact takes part (e.g. "OWNER").</summary>
    public class Capacity : CodeLookup
    {
    }

    /// <summary>How a site relates to an application (e.g. "ADJACENT").</summary>
    public class SiteRelationship : CodeLookup
    {
    }

    /// <summary>The status of an application's site (e.g. "ACTIVE").</summary>
    public class SiteStatus : CodeLookup
    {
    }

    /// <summary>How a condition was approved (e.g. "MET").</summary>
    public class ApprovalCode : CodeLookup
    {
    }

    /// <summary>A floor of a building (a site can be one floor).</summary>
    public class FloorDetail : CDRComponent
    {
        public int FloorDetailKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }
    }

    /// <summary>A room of a building (a site can be one room).</summary>
    public class RoomDetail : CDRComponent
    {
        public int RoomDetailKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }
    }
}
