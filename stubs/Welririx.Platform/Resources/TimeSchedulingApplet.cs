// Stand-in for the platform's time scheduling applet: a form (web/Platform/TimeScheduling.ascx) in a
// container of another applet's view, bound to a time schedule of that applet's component; the
// user enters how many days apart the schedule recurs, and OnValidate stores the time schedule
// (its starting date as the other view set it). PrimaryKey is the time schedule's key.
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Resources
{
    public class TimeSchedulingApplet : ContainedVisualApplet
    {
        protected override string PageUrl
        {
            get { return "~/Platform/TimeScheduling.ascx"; }
        }

        public int PrimaryKey
        {
            get { return Schedule == null ? 0 : Schedule.TimeScheduleKey; }
        }

        private TimeSchedule Schedule
        {
            get { return CompList.GetByID("TimeSchedule") as TimeSchedule; }
        }

        /// <summary>The time schedule the container binds is the one the view shows.</summary>
        protected override Result LoadPrimaryComponent()
        {
            CompList.Add(BoundValue, "TimeSchedule");
            return Result.Success;
        }

        public override Result OnValidate()
        {
            return Schedule == null ? Result.Success : Schedule.Update();
        }
    }
}
