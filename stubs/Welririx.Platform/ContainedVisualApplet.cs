// Stand-in for the platform's ContainedVisualApplet: an applet whose view is shown inside a
// UserControlContainer of another applet's view (its default values are set when it is created).
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    public class ContainedVisualApplet : VisualApplet
    {
        /// <summary>Opens the applet in the container (which shows its view at once): InitialLoad when it is first shown.</summary>
        public virtual Result InitViewEx(object key, UserControlContainer ucc)
        {
            VisualApplet owner = ucc == null ? null : ucc.Owner;
            if (owner != null && !owner.Children.Contains(this))
                owner.AddChild(this);
            if (ucc != null)
                ContainerId = ucc.ID;
            NeedsInitialLoad = true;
            if (ucc != null)
                ucc.Fill();
            return LoadPrimaryComponent();
        }

        /// <summary>Opens the applet in the container of that id in the view of the applet that shows the page.</summary>
        public virtual Result InitViewEx(object key, string id)
        {
            UserControlContainer ucc = AppletHost.Current == null ? null : AppletHost.Current.FindContainer(id);
            if (ucc != null)
                return InitViewEx(key, ucc);
            ContainerId = VisualApplet.PlainId(id);
            NeedsInitialLoad = true;
            return LoadPrimaryComponent();
        }

        public virtual Result InitView(object key)
        {
            return InitViewEx(key, (UserControlContainer)null);
        }

        /// <summary>Opened by a container (AddChildAppletEx, or its AppletMoniker): the value it is bound to is its key.</summary>
        internal override Result OpenInContainer(object component, object[] args)
        {
            return InitViewEx(BoundValue, ContainerId);
        }

        protected virtual Result LoadPrimaryComponent()
        {
            return Result.Success;
        }

        /// <summary>Checks the values of the view before its owner saves them.</summary>
        public virtual Result OnValidate()
        {
            return Result.Success;
        }
    }
}
