// Stand-in for the platform's CDR Project module: the association of a project application with a
// Use application. The platform cannot name the module's types: it creates the Use application by
// its class name and keeps its key in the field UseApplication.
using Welririx.Core;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// A Use application associated with a project application.
    /// </summary>
    public interface IProjectUseApplication
    {
        int ProjectUseApplicationKey { get; set; }
        IProjectApplication ProjectApplication { get; }
        dynamic UseApplication { get; }
        Result Load();
        Result LoadByID();
        Result AddProjectUse();
        Result UpdateProjectUse();
        Result CopyFrom(object other);
        Result Clear();
    }

    public class ProjectUseApplication : Component, IProjectUseApplication
    {
        private Component m_useApplication;

        public int ProjectUseApplicationKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IProjectApplication ProjectApplication
        {
            get { return Ref<ProjectApplication>("ProjectApplication"); }
            set { SetRef("ProjectApplication", value); }
        }

        /// <summary>The Use application (Welririx.CDR.Use.UseApplication), loaded when first read.</summary>
        public dynamic UseApplication
        {
            get
            {
                if (m_useApplication == null)
                {
                    m_useApplication = (Component)ServerApplication.NewComponent("Welririx.CDR.Use.UseApplication", null, null);
                    m_useApplication.PrimaryKey = GetValue<int>("UseApplication");
                    if (m_useApplication.PrimaryKey > 1)
                        m_useApplication.LoadByKey();
                    SetRef("UseApplication", m_useApplication);
                }
                return m_useApplication;
            }
        }

        /// <summary>Loads the association of the key set in ProjectUseApplicationKey.</summary>
        public Result Load()
        {
            return LoadByKey();
        }

        public override Result LoadByKey()
        {
            m_useApplication = null;
            return base.LoadByKey();
        }

        /// <summary>Loads the association of the project application and the Use application set.</summary>
        public Result LoadByID()
        {
            SetRef("ProjectApplication", ProjectApplication);
            if (m_useApplication != null && m_useApplication.PrimaryKey > 1)
                SetValue("UseApplication", m_useApplication.PrimaryKey);
            m_useApplication = null;
            return LoadBy("ProjectApplication", "UseApplication");
        }

        public Result AddProjectUse()
        {
            return Add();
        }

        public Result UpdateProjectUse()
        {
            return Update();
        }

        public override Result CopyFrom(object other)
        {
            m_useApplication = null;
            return base.CopyFrom(other);
        }

        public override Result Clear()
        {
            m_useApplication = null;
            return base.Clear();
        }
    }
}
