namespace Welririx.CDR
{
    /// <summary>
    /// A start of an application that can begin from a location picked on the map.
    /// </summary>
    public interface ILocationBasedStartProcess
    {
    }
}
