// Stand-in for the platform's batch processing: the applet of a batch task's settings, which the
// job-definition screen shows and whose settings it stores as XML.
namespace Welririx.Core.BatchProcessing
{
    public interface ITaskApplet
    {
        string TaskConfig { get; set; }
        string TaskConfigPageName { get; }
    }
}
