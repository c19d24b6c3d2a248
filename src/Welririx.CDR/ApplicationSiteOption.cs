namespace Welririx.CDR
{
    /// <summary>
    /// The kind of site an application is for. The code names some kinds in two casings; the
    /// second stands for the first.
    /// </summary>
    public enum ApplicationSiteOption
    {
        Unknown,
        Address,
        Parcel,
        Property,
        Base_Property,
        Asset,
        Physical_Asset,
        PhysicalLocation,
        address = Address,
        parcel = Parcel,
        property = Property,
        asset = Asset
    }
}
