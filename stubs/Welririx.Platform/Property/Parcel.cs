// Stand-in for the platform's Property product: a parcel of land, known by its parcel ID.
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
    /// <summary>
    /// A parcel of land, identified by its parcel ID, and the addresses that lie on it.
    /// </summary>
    public interface IParcel : IComponent
    {
        int ParcelKey { get; set; }
        string ParcelID { get; set; }
        IEnumerable<IAddressParcelLink> AddressParcelLinks { get; }
        Result LoadByKey();
        Result LoadByID();
        Result Clear();
    }

    public class Parcel : Component, IParcel
    {
        public int ParcelKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string ParcelID
        {
            get { return GetValue<string>("ParcelID"); }
            set { SetValue("ParcelID", value); }
        }

        public IEnumerable<IAddressParcelLink> AddressParcelLinks
        {
            get { return Related<ComponentCollection<AddressParcelLink>>("Parcel"); }
        }

        /// <summary>Loads the parcel of the ID set in ParcelID.</summary>
        public Result LoadByID()
        {
            return LoadBy("ParcelID");
        }

        Result IParcel.Clear()
        {
            Clear();
            return Result.Success;
        }
    }
}
