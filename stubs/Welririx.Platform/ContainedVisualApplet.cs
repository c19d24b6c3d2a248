// Stand-in for the platform's ContainedVisualApplet: an applet whose view is shown inside a
// UserControlContainer of another applet's view.
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    public class ContainedVisualApplet : VisualApplet
    {
        /// <summary>Opens the applet in the container: default values now, InitialLoad when it is first shown.</summary>
        public virtual Result InitViewEx(object key, UserControlContainer ucc)
        {
            AppletHost.OwnerOf(ucc).AddChild(this);
            ContainerId = ucc.ID;
            Result result = SetDefaultValues();
            NeedsInitialLoad = true;
            ucc.Show(this);
            return result;
        }

        /// <summary>Opens the applet in the container of that id in the view of the applet that shows the page.</summary>
        public virtual Result InitViewEx(object key, string id)
        {
            UserControlContainer ucc = AppletHost.Current.FindContainer(id);
            return ucc == null ? new Result(1, ResultSeverity.Error, "No container " + id + ".") : InitViewEx(key, ucc);
        }

        /// <summary>Checks the values of the view before its owner saves them.</summary>
        public virtual Result OnValidate()
        {
            return Result.Success;
        }
    }
}
