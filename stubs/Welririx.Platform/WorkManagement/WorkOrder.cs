// Stand-in for the platform's Work Management product: a work order, known by its number.
using Welririx.Core;

namespace Welririx.WorkManagement
{
    /// <summary>
    /// A work order; its number is its key.
    /// </summary>
    public interface IWorkOrder
    {
        int WorkOrderNumber { get; set; }
    }

    public class WorkOrder : Component, IWorkOrder
    {
        public int WorkOrderNumber
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }
    }
}
