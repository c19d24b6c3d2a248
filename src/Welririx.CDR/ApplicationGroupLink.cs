using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// The membership of an application in an application group.
    /// </summary>
    public interface IApplicationGroupLink
    {
        IApplication Application { get; }
        IApplicationGroup ApplicationGroup { get; }
        /// <summary>Whether the application is in the group already.</summary>
        bool CheckForDuplicate();
        /// <summary>Puts the application in the group, unless it is there already.</summary>
        Result AddApplicationGroupLink();
        Result Add();
        /// <summary>Loads the link of the application and group set.</summary>
        Result LoadByKey();
        Result Delete();
    }

    public class ApplicationGroupLink : CDRComponent, IApplicationGroupLink
    {
        public IApplication Application
        {
            get { return Ref<Application>("Application"); }
        }

        public IApplicationGroup ApplicationGroup
        {
            get { return Ref<ApplicationGroup>("ApplicationGroup"); }
        }

        public bool CheckForDuplicate()
        {
            int application = Application.ApplicationKey, group = ApplicationGroup.ApplicationGroupKey;
            foreach (ApplicationGroupLink link in Component.Select<ApplicationGroupLink>(null))
                if (link.PrimaryKey != PrimaryKey && link.GetValue<int>("Application") == application && link.GetValue<int>("ApplicationGroup") == group)
                    return true;
            return false;
        }

        public Result AddApplicationGroupLink()
        {
            return CheckForDuplicate() ? Result.Success : Add();
        }

        /// <summary>Loads the link by its key, or else the link of the application and group set.</summary>
        public override Result LoadByKey()
        {
            if (PrimaryKey > 1)
                return base.LoadByKey();
            SetValue("Application", Application.ApplicationKey);
            SetValue("ApplicationGroup", ApplicationGroup.ApplicationGroupKey);
            return LoadBy("Application", "ApplicationGroup");
        }
    }
}
