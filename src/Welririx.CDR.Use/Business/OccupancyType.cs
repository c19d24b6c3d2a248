using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// The occupancy of the building a Use application is for (e.g. "R3"), identified by its code.
    /// </summary>
    public interface IOccupancyType
    {
        string Code { get; set; }
        Result Load();
    }

    public class OccupancyType : CodeLookup, IOccupancyType
    {
    }
}
