// Stand-in for the platform's Property product: the contacts linked to a parcel (owners among them).
using System.Collections;
using Welririx.Core;

namespace Welririx.Property
{
    /// <summary>A contact's link to a parcel (the site's key in the field Parcel).</summary>
    public class ParcelContactLink : SiteContactLink
    {
    }

    /// <summary>
    /// The contacts linked to a parcel.
    /// </summary>
    public interface IParcelContactLinkCollection
    {
        Result GetCurrentOwners(ArrayList contacts, int parcelKey, ref int primaryOwner);
    }

    public class ParcelContactLinkCollection : SiteContactLinkCollection<ParcelContactLink>, IParcelContactLinkCollection
    {
        /// <summary>Adds the keys of the parcel's current owners to contacts; primaryOwner gets the primary one's.</summary>
        public Result GetCurrentOwners(ArrayList contacts, int parcelKey, ref int primaryOwner)
        {
            return AddCurrentOwners("Parcel", parcelKey, contacts, ref primaryOwner);
        }
    }
}
