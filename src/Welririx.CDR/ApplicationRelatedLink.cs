using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.CDR
{
    /// <summary>
    /// A link between two applications (of any product families).
    /// </summary>
    public interface IApplicationRelatedLink
    {
        IApplication Application1 { get; }
        IApplication Application2 { get; }
        /// <summary>Stores the link, unless the two applications are linked already.</summary>
        Result AddLink();
    }

    /// <summary>
    /// Links between applications: the ones a query finds, or the ones added to link a new application.
    /// </summary>
    public interface IApplicationRelatedLinkCollection : System.Collections.IEnumerable
    {
        /// <summary>Adds a link to the application of the key and family.</summary>
        Result Add(int applicationKey, CDRProductFamily family);
        Result Load(DBOperativeCollection where);
    }

    public class ApplicationRelatedLink : CDRComponent, IApplicationRelatedLink
    {
        /// <summary>The first application (loaded when read after its key was set).</summary>
        public IApplication Application1
        {
            get { return Linked("Application1"); }
        }

        /// <summary>The second application (loaded when read after its key was set).</summary>
        public IApplication Application2
        {
            get { return Linked("Application2"); }
        }

        public Result AddLink()
        {
            int first = Linked("Application1").ApplicationKey, second = Linked("Application2").ApplicationKey;
            foreach (ApplicationRelatedLink link in Component.Select<ApplicationRelatedLink>(null))
                if (Same(link, first, second) || Same(link, second, first))
                    return Result.Success;
            return Add();
        }

        private static bool Same(ApplicationRelatedLink link, int first, int second)
        {
            return link.GetValue<int>("Application1") == first && link.GetValue<int>("Application2") == second;
        }

        private Application Linked(string field)
        {
            Application application = Ref<Application>(field);
            if (application.PrimaryKey > 1 && !application.IsLoaded)
                application.LoadByKey();
            return application;
        }
    }

    public class ApplicationRelatedLinkCollection : ComponentCollection<ApplicationRelatedLink>, IApplicationRelatedLinkCollection
    {
        public Result Add(int applicationKey, CDRProductFamily family)
        {
            ApplicationRelatedLink link = new ApplicationRelatedLink();
            link.Application2.ApplicationKey = applicationKey;
            link.Application2.CDRProductFamily = family;
            return Add(link);
        }
    }
}
