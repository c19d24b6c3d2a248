using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A type of inspection (e.g. "FIRE") of one application type.
    /// </summary>
    public interface IInspectionType
    {
        string Code { get; }
    }

    public class InspectionType : Component, IInspectionType
    {
        public string Code
        {
            get { return GetValue<string>("Code"); }
        }
    }
}
