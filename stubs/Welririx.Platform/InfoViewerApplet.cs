// Stand-in for the platform's InfoViewerApplet: a viewer of one component out of a list of keys
// (the ones a search found); Next and Previous move through the list and load the component of
// that key into the CompList id the viewer named (past either end they say so).
using System.Collections;
using System.Linq;
using Welririx.Core;

namespace Welririx.UI.Web
{
    public class InfoViewerApplet : VisualApplet
    {
        public PageValidationMode PageValidationMode { get; set; }

        public virtual Result InitView(object keys)
        {
            return InitInfoViewer(keys, null);
        }

        /// <summary>Keeps the keys to view (one, or a list) and loads the first into the component of that id.</summary>
        protected Result InitInfoViewer(object keys, string componentId)
        {
            IEnumerable list = keys as IEnumerable;
            ArrayList all = list == null || keys is string ? new ArrayList { keys } : new ArrayList(list.Cast<object>().ToList());
            SaveStateValue("InfoViewer.Keys", all);
            SaveStateValue("InfoViewer.Index", 0);
            SaveStateValue("InfoViewer.Component", componentId);
            return LoadCurrent();
        }

        protected ArrayList InfoKeys { get { return (ArrayList)GetStateValue("InfoViewer.Keys") ?? new ArrayList(); } }

        protected int InfoIndex { get { return GetStateValue<int>("InfoViewer.Index"); } }

        public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            return Move(1);
        }

        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            return Move(-1);
        }

        private Result Move(int step)
        {
            int index = InfoIndex + step;
            if (index < 0 || index >= InfoKeys.Count)
                return OpenMessageBox(LoadLocalString(step > 0 ? "LastRecord" : "FirstRecord"));
            SaveStateValue("InfoViewer.Index", index);
            return LoadCurrent();
        }

        private Result LoadCurrent()
        {
            string id = (string)GetStateValue("InfoViewer.Component");
            Component component = id == null ? null : CompList.GetByID(id) as Component;
            if (component == null || InfoKeys.Count == 0)
                return Result.Success;
            component.PrimaryKey = Converter.CastToInt(InfoKeys[InfoIndex]);
            return component.LoadByKey();
        }

        /// <summary>Stores the viewed component.</summary>
        protected Result DefaultSaveRule()
        {
            string id = (string)GetStateValue("InfoViewer.Component");
            Component component = id == null ? null : CompList.GetByID(id) as Component;
            return component == null ? Result.Success : component.Update();
        }

        /// <summary>Shows the viewer's page again (after a move).</summary>
        protected Result ToWindow(object data)
        {
            return CurrentPage == null ? Result.Success : SetViewPage(CurrentPage, true);
        }
    }
}
