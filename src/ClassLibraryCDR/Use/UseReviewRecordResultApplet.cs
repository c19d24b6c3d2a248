using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>Records the result of a review (see UseRecordResultApplet).</summary>
    public class UseReviewRecordResultApplet : UseRecordResultApplet<Review>
    {
        protected override string Kind
        {
            get { return "Review"; }
        }

        protected override string DescriptionOf(Review review)
        {
            return review.Description;
        }
    }

    /// <summary>Records one result for several reviews at once.</summary>
    public class UseReviewRecordResultGroupApplet : UseReviewRecordResultApplet
    {
        public override Result InitView(object keys)
        {
            return Open((int[])keys);
        }
    }
}
