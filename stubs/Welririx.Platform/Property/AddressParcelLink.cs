// Stand-in for the platform's Property product: the link between an address and a parcel it lies on.
using Welririx.Core;

namespace Welririx.Property
{
    /// <summary>
    /// An address that lies on a parcel.
    /// </summary>
    public interface IAddressParcelLink
    {
        IAddress Address { get; }
        IParcel Parcel { get; }
    }

    public class AddressParcelLink : Component, IAddressParcelLink
    {
        public IAddress Address
        {
            get { return Ref<Address>("Address"); }
            set { SetRef("Address", value); }
        }

        public IParcel Parcel
        {
            get { return Ref<Parcel>("Parcel"); }
            set { SetRef("Parcel", value); }
        }
    }
}
