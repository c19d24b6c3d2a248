using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>Records the result of an inspection (see UseRecordResultApplet).</summary>
    public class UseInspectionRecordResultApplet : UseRecordResultApplet<Inspection>
    {
        protected override string Kind
        {
            get { return "Inspection"; }
        }

        protected override string DescriptionOf(Inspection inspection)
        {
            return inspection.InspectionType.Code;
        }
    }

    /// <summary>Records one result for several inspections at once.</summary>
    public class UseInspectionRecordResultGroupApplet : UseInspectionRecordResultApplet
    {
        public override Result InitView(object keys)
        {
            return Open((int[])keys);
        }
    }
}
