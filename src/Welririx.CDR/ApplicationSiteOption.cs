namespace Welririx.CDR
{
    /// <summary>
    /// The kind of site an application is for. The code names some kinds twice (in two casings,
    /// or as Base_Property and Physical_Asset); the second name stands for the first.
    /// </summary>
    public enum ApplicationSiteOption
    {
        Unknown,
        Address,
        Parcel,
        Property,
        Asset,
        PhysicalLocation,
        Base_Property = Property,
        Physical_Asset = Asset,
        address = Address,
        parcel = Parcel,
        property = Property,
        asset = Asset
    }
}
