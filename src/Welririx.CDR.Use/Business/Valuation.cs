/*
 * Holds a valuation as named fields kept by its CDRComponent base. The key is the base PrimaryKey,
 * the application and setup are references looked up by name, and the area, valuation and text
 * fields are typed values. The add, update and delete methods hand off to the base calls.
 */
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A valuation of (part of) the work of a Use application: the valuation setup it is
    /// figured by, the area, and the valuation it comes to.
    /// </summary>
    public interface IValuation
    {
        int ValuationKey { get; set; }
        IUseApplication UseApplication { get; }
        IValuationSetup ValuationSetup { get; set; }
        double UseArea { get; set; }
        decimal CalculatedValuation { get; set; }
        Result LoadByKey();
        Result CopyFrom(object other, bool withKey);
        Result AddValuation();
        Result UpdateValuation();
        Result DeleteValuation();
    }

    public class Valuation : CDRComponent, IValuation
    {
        /// <summary>
        /// ValuationKey is PrimaryKey under another name, so setting one sets the other.
        /// </summary>
        public int ValuationKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        /// <summary>
        /// This has no setter, so the application link can't be changed through this class.
        /// </summary>
        public IUseApplication UseApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
        }

        public IValuationSetup ValuationSetup
        {
            get { return Ref<ValuationSetup>("ValuationSetup"); }
            set { SetRef("ValuationSetup", value); }
        }

        public double UseArea
        {
            get { return GetValue<double>("UseArea"); }
            set { SetValue("UseArea", value); }
        }

        /// <summary>
        /// This is kept as given; nothing here works it out from UseArea or the setup.
        /// </summary>
        public decimal CalculatedValuation
        {
            get { return GetValue<decimal>("CalculatedValuation"); }
            set { SetValue("CalculatedValuation", value); }
        }

        /// <summary>
        /// Description and Comments aren't on IValuation, so callers need the class type to reach
        /// them.
        /// </summary>
        public string Description
        {
            get { return GetValue<string>("Description"); }
            set { SetValue("Description", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        public Result AddValuation()
        {
            return Add();
        }

        public Result UpdateValuation()
        {
            return Update();
        }

        public Result DeleteValuation()
        {
            return Delete();
        }
    }
}
