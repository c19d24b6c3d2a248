using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// What a square foot of a use group built in a construction type is worth (the
    /// multiplier), with the modifier that weighs it.
    /// </summary>
    public interface IValuationSetup
    {
        int ValuationSetupKey { get; set; }
        UseGroup UseGroup { get; }
        ConstructionType ConstructionType { get; }
        ValuationModifierCode ValuationModifier { get; }
        double Multiplier { get; set; }
        bool UseSquareFootage { get; }
        Result LoadByKey();
        /// <summary>Loads the setup of the use group, construction type and modifier codes set.</summary>
        Result LoadByID();
    }

    public class ValuationSetup : CDRComponent, IValuationSetup
    {
        public int ValuationSetupKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public UseGroup UseGroup
        {
            get { return Ref<UseGroup>("UseGroup"); }
        }

        public ConstructionType ConstructionType
        {
            get { return Ref<ConstructionType>("ConstructionType"); }
        }

        public ValuationModifierCode ValuationModifier
        {
            get { return Ref<ValuationModifierCode>("ValuationModifier"); }
        }

        public double Multiplier
        {
            get { return GetValue<double>("Multiplier"); }
            set { SetValue("Multiplier", value); }
        }

        public bool UseSquareFootage
        {
            get { return GetValue<bool>("UseSquareFootage"); }
        }

        public Result LoadByID()
        {
            ResolveCode<UseGroup>("UseGroup");
            ResolveCode<ConstructionType>("ConstructionType");
            ResolveCode<ValuationModifierCode>("ValuationModifier");
            return LoadBy("UseGroup", "ConstructionType", "ValuationModifier");
        }
    }

    /// <summary>A use group of buildings (e.g. "R-3").</summary>
    public class UseGroup : CodeLookup
    {
    }

    /// <summary>A construction type of buildings (e.g. "V-B").</summary>
    public class ConstructionType : CodeLookup
    {
    }

    /// <summary>A modifier of valuations: the factor it weighs a valuation with.</summary>
    public class ValuationModifierCode : CodeLookup
    {
        public double ValuationModifier
        {
            get { return GetValue<double>("ValuationModifier"); }
        }
    }
}
