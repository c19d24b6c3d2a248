// Stand-in for the platform's Work Management product: the link of a work order with a Use
// application. The platform cannot name the module's types: it creates the Use application by its
// class name and keeps its key in the field UseApplication.
using Welririx.Core;

namespace Welririx.WorkManagement
{
    /// <summary>
    /// A Use application linked with a work order.
    /// </summary>
    public interface IWorkApplication
    {
        IWorkOrder WorkOrder { get; }
        dynamic UseApplication { get; }
        Result Load();
        Result Add();
        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
    }

    public class WorkApplication : Component, IWorkApplication
    {
        private Component m_useApplication;

        public IWorkOrder WorkOrder
        {
            get { return Ref<WorkOrder>("WorkOrder"); }
            set { SetRef("WorkOrder", value); }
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

        /// <summary>Loads the link of the work order and the Use application set (NoDataFound when none).</summary>
        public Result Load()
        {
            SetRef("WorkOrder", WorkOrder);
            if (m_useApplication != null && m_useApplication.PrimaryKey > 1)
                SetValue("UseApplication", m_useApplication.PrimaryKey);
            m_useApplication = null;
            return LoadBy("WorkOrder", "UseApplication");
        }
    }
}
