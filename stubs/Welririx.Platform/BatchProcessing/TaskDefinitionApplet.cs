// Stand-in for the platform's batch job-definition screen (web/Platform/TaskDefinition.aspx):
// shows one batch task's settings applet in its container, has the task check them on Save and
// then stores and shows the task's settings XML; Reopen opens the task again with that XML.
using Welririx.UI.Web;

namespace Welririx.Core.BatchProcessing
{
    public class TaskDefinitionApplet : VisualApplet
    {
        public Result InitView(string taskApplet)
        {
            SaveStateValue("TaskApplet", taskApplet);
            return SetViewPage("~/Platform/TaskDefinition.aspx");
        }

        protected override Result InitialLoad()
        {
            return OpenTask("");
        }

        public Result OnSave()
        {
            ContainedVisualApplet task = (ContainedVisualApplet)Children[0];
            Result result = task.OnValidate();
            if (result.IsSuccess && task.ControlsValid)
            {
                SaveStateValue("TaskConfig", ((ITaskApplet)task).TaskConfig);
                SetControlValue("ebTaskConfig", GetStateValue("TaskConfig"));
                OpenMessageBox("The task settings are saved.");
            }
            return result;
        }

        public Result OnReopen()
        {
            return OpenTask((string)GetControlValue("ebTaskConfig"));
        }

        private Result OpenTask(string config)
        {
            string name = (string)GetStateValue("TaskApplet");
            foreach (VisualApplet old in Children.ToArray())
                old.Remove();
            ContainedVisualApplet task = AppletHost.Create(name) as ContainedVisualApplet;
            if (!(task is ITaskApplet))
                return new Result(1, ResultSeverity.Error, name + " is no batch task applet.");
            return task.InitViewEx(config, FindContainer("uccTask"));
        }
    }
}
