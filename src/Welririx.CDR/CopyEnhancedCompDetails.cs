using Welririx.Core;
using Welririx.CDR.Use;

namespace Welririx.CDR
{
    /// <summary>
    /// Copies the details of an application into the details of a new one: each detail of the
    /// source becomes a detail of the target, with its value when the values are copied.
    /// </summary>
    public class CopyEnhancedCompDetails
    {
        public CopyEnhancedCompDetails(object applet)
        {
        }

        public Result CopyStartDetails<T>(IApplicationDetailCollection target, IApplicationDetailCollection source, bool copyValues)
        {
            Result result = Result.Success;
            foreach (IApplicationDetail detail in source)
            {
                if (!copyValues && !detail.ApplicationDetailType.IsShownInStartApplication)
                    continue;
                IApplicationDetail copy = (IApplicationDetail)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationDetail", null, null);
                result += copy.CopyFrom(detail);
                if (!copyValues)
                    copy.Value = "";
                result += target.Add(copy);
            }
            return result;
        }
    }
}
