// Stand-in for the platform's Property product: an address (a site an application can be for).
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
    /// <summary>
    /// A street address: house number, street, city, state and zip code, and the parcels it lies on.
    /// </summary>
    public interface IAddress : IComponent
    {
        int AddressKey { get; set; }
        string HouseNumber { get; set; }
        string StreetName { get; set; }
        string City { get; set; }
        string State { get; set; }
        string ZipCode { get; set; }
        IEnumerable<IAddressParcelLink> AddressParcelLinks { get; }
        Result LoadByKey();
        Result Clear();
    }

    public class Address : Component, IAddress
    {
        public int AddressKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string HouseNumber
        {
            get { return GetValue<string>("HouseNumber"); }
            set { SetValue("HouseNumber", value); }
        }

        public string StreetName
        {
            get { return GetValue<string>("StreetName"); }
            set { SetValue("StreetName", value); }
        }

        public string City
        {
            get { return GetValue<string>("City"); }
            set { SetValue("City", value); }
        }

        public string State
        {
            get { return GetValue<string>("State"); }
            set { SetValue("State", value); }
        }

        public string ZipCode
        {
            get { return GetValue<string>("ZipCode"); }
            set { SetValue("ZipCode", value); }
        }

        public IEnumerable<IAddressParcelLink> AddressParcelLinks
        {
            get { return Related<ComponentCollection<AddressParcelLink>>("Address"); }
        }

        Result IAddress.Clear()
        {
            Clear();
            return Result.Success;
        }
    }
}
