// Stand-in for the platform's Property product: the contacts linked to an address (owners among them).
using System.Collections;
using Welririx.Core;

namespace Welririx.Property
{
    /// <summary>A contact's link to an address (the site's key in the field Address).</summary>
    public class AddressContactLink : SiteContactLink
    {
    }

    /// <summary>
    /// The contacts linked to an address.
    /// </summary>
    public interface IAddressContactLinkCollection
    {
        Result GetCurrentOwners(ArrayList contacts, int addressKey);
    }

    public class AddressContactLinkCollection : SiteContactLinkCollection<AddressContactLink>, IAddressContactLinkCollection
    {
        /// <summary>Adds the keys of the address's current owners to contacts.</summary>
        public Result GetCurrentOwners(ArrayList contacts, int addressKey)
        {
            int primaryOwner = 0;
            return AddCurrentOwners("Address", addressKey, contacts, ref primaryOwner);
        }
    }
}
