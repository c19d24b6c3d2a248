using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A named job estimation: the valuations (setup and area) a kind of job usually comes to,
    /// to copy into an application.
    /// </summary>
    public interface IEstimatedValuation
    {
        int EstimatedValuationKey { get; set; }
        string Name { get; }
        Result LoadByKey();
        Result Clear();
        /// <summary>Gives the application a valuation of each of the estimation's, and adds them to its totals.</summary>
        Result CopyEstimatedValuationDetails(IUseApplication application);
    }

    /// <summary>
    /// Job estimations that meet conditions.
    /// </summary>
    public interface IEstimatedValuationCollection : IEnumerable<IEstimatedValuation>
    {
        Result Load(DBOperativeCollection where);
    }

    public class EstimatedValuation : CDRComponent, IEstimatedValuation
    {
        public int EstimatedValuationKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string Name
        {
            get { return GetValue<string>("Name"); }
        }

        public Result CopyEstimatedValuationDetails(IUseApplication application)
        {
            Result result = Result.Success;
            foreach (EstimatedValuationDetail detail in Related<ComponentCollection<EstimatedValuationDetail>>("EstimatedValuation"))
            {
                Valuation valuation = new Valuation();
                valuation.ValuationSetup = detail.ValuationSetup;
                valuation.UseArea = detail.UseArea;
                if (detail.ValuationSetup.UseSquareFootage)
                {
                    valuation.CalculatedValuation = (decimal)detail.UseArea * (decimal)detail.ValuationSetup.Multiplier
                        * (decimal)detail.ValuationSetup.ValuationModifier.ValuationModifier;
                    application.UseArea += detail.UseArea;
                }
                application.CalculatedValuation += valuation.CalculatedValuation;
                result += application.Valuations.Add(valuation);
            }
            return result;
        }
    }

    /// <summary>A valuation of a job estimation: the setup it is figured by and the area.</summary>
    public class EstimatedValuationDetail : CDRComponent
    {
        public ValuationSetup ValuationSetup
        {
            get { return Ref<ValuationSetup>("ValuationSetup"); }
        }

        public double UseArea
        {
            get { return GetValue<double>("UseArea"); }
        }
    }

    public class EstimatedValuationCollection : ComponentCollection<EstimatedValuation>, IEstimatedValuationCollection
    {
        IEnumerator<IEstimatedValuation> IEnumerable<IEstimatedValuation>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
