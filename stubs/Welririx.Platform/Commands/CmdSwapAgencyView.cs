// Stand-in for the platform's command that shows an agency's page extensions (none in the stand-in).
namespace Welririx.Core
{
    public class CmdSwapAgencyView
    {
    }
}
