/*
 * Exposes the properties an application concerns through interfaces: each ApplicationProperty
 * reads its property information from its "Property" reference, and ApplicationPropertyCollection,
 * an owned collection built with "Application", enumerates them as IApplicationProperty.
 */
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A property (by its property information) that an application concerns.
    /// </summary>
    public interface IApplicationProperty
    {
        Welririx.Property.IPropertyInformation Property { get; }
    }

    /// <summary>
    /// The properties an application concerns.
    /// </summary>
    public interface IApplicationPropertyCollection : IEnumerable<IApplicationProperty>
    {
        Result Add(object applicationProperty);
        Result Remove(object applicationProperty);
    }

    public class ApplicationProperty : CDRComponent, IApplicationProperty
    {
        public Welririx.Property.IPropertyInformation Property
        {
            get { return Ref<Welririx.Property.PropertyInformation>("Property"); }
        }
    }

    public class ApplicationPropertyCollection : OwnedCollection<ApplicationProperty>, IApplicationPropertyCollection
    {
        public ApplicationPropertyCollection() : base("Application")
        {
        }

        /// <summary>
        /// The explicit interface enumeration returns the collection's own enumerator, so callers
        /// holding IApplicationPropertyCollection iterate the same ApplicationProperty items.
        /// </summary>
        IEnumerator<IApplicationProperty> IEnumerable<IApplicationProperty>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
