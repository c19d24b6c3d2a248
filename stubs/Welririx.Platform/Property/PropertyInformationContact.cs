// Stand-in for the platform's Property product: the contacts linked to a property (owners among them).
using System.Collections;
using Welririx.Core;

namespace Welririx.Property
{
    /// <summary>A contact's link to a property (the site's key in the field PropertyInformation).</summary>
    public class PropertyInformationContact : SiteContactLink
    {
    }

    /// <summary>
    /// The contacts linked to a property.
    /// </summary>
    public interface IPropertyInformationContactCollection
    {
        Result GetCurrentOwners(ArrayList contacts, int propertyKey, ref int primaryOwner);
    }

    public class PropertyInformationContactCollection : SiteContactLinkCollection<PropertyInformationContact>, IPropertyInformationContactCollection
    {
        /// <summary>Adds the keys of the property's current owners to contacts; primaryOwner gets the primary one's.</summary>
        public Result GetCurrentOwners(ArrayList contacts, int propertyKey, ref int primaryOwner)
        {
            return AddCurrentOwners("PropertyInformation", propertyKey, contacts, ref primaryOwner);
        }
    }
}
