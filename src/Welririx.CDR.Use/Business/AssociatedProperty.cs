/*
 * Models the extra sites of a Use application and the collection that holds them for one
 * application. Each AssociatedProperty keeps its values as named fields through GetValue/SetValue
 * and Ref/SetRef, so every property's string must match the stored field name. Add and Update
 * first pass the site relationship and site status references through ResolveCode, then defer to
 * the base component. The collection is keyed by its owning application's key, hands out negative
 * keys for sites not yet stored, and looks sites up by scanning what it has loaded.
 */
using System;
using System.Collections.Generic;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Property;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A site of a Use application besides its primary one: an address, parcel, property or
    /// asset (a stretch of it, a floor or a room), how it relates to the application, and
    /// whether it is a location linked to the primary site.
    /// </summary>
    public interface IAssociatedProperty
    {
        int AssociatedPropertyKey { get; set; }
        IUseApplication UseApplication { get; set; }
        ApplicationSiteOption Type { get; set; }
        IAddress Address { get; set; }
        IParcel Parcel { get; set; }
        IPropertyInformation Property { get; set; }
        IAsset Asset { get; set; }
        FloorDetail BuildingFloor { get; set; }
        RoomDetail BuildingRoom { get; set; }
        /// <summary>
        /// The feet and meter values are separate stored fields; nothing here converts one into the
        /// other, and IsSameSite compares only the feet values.
        /// </summary>
        double LinearFromFeet { get; set; }
        double LinearToFeet { get; set; }
        double LinearFromMeters { get; set; }
        double LinearToMeters { get; set; }
        SiteRelationship SiteRelationship { get; set; }
        SiteStatus SiteStatus { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime EndDateTime { get; set; }
        string Comments { get; set; }
        int PropertyGroup { get; set; }
        int PropertyOccupancy { get; set; }
        /// <summary>
        /// The lower-case name is kept because the getter and setter pass this exact string as the
        /// stored field name.
        /// </summary>
        bool isLinkedLocation { get; set; }
        bool AutoLoad { get; set; }
        Result LoadByKey();
        Result CopyFrom(object other);
        Result Add();
        Result Update();
        /// <summary>
        /// Implemented as a plain call to the component's Delete, with nothing done beforehand.
        /// </summary>
        Result DeleteAssociatedProperty();
    }

    /// <summary>
    /// The associated sites of a Use application (set its key in UseApplication, then Load).
    /// </summary>
    public interface IAssociatedPropertyCollection : IEnumerable<IAssociatedProperty>
    {
        /// <summary>
        /// Reads and writes the collection's OwnerKey, whose owner field is "UseApplication" as
        /// given in the constructor; set it before Load.
        /// </summary>
        int UseApplication { get; set; }
        int Count { get; }
        IAssociatedProperty this[int index] { get; }
        bool AutoPage { get; set; }
        bool AutoLoad { get; set; }
        /// <summary>A key for a site added but not stored yet (below the stored ones' keys).</summary>
        int NextAvailableKey { get; }
        Result Load();
        Result Add(object site);
        Result Remove(object site);
        Result RemoveByKey(int key);
        Result Clear();
        /// <summary>The site of the key (NoDataFound when there is none).</summary>
        Result FindByKey<T>(object key, ref T site) where T : class;
        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
    }

    /// <summary>
    /// Every property below reads or writes a named field on the underlying component rather than a
    /// backing field of its own.
    /// </summary>
    public class AssociatedProperty : CDRComponent, IAssociatedProperty
    {
        #region Properties
        public int AssociatedPropertyKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IUseApplication UseApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
            set { SetRef("UseApplication", value); }
        }

        public ApplicationSiteOption Type
        {
            get { return GetValue<ApplicationSiteOption>("Type"); }
            set { SetValue("Type", value); }
        }

        public IAddress Address
        {
            get { return Ref<Welririx.Property.Address>("Address"); }
            set { SetRef("Address", value); }
        }

        public IParcel Parcel
        {
            get { return Ref<Parcel>("Parcel"); }
            set { SetRef("Parcel", value); }
        }

        public IPropertyInformation Property
        {
            get { return Ref<PropertyInformation>("Property"); }
            set { SetRef("Property", value); }
        }

        public IAsset Asset
        {
            get { return Ref<Asset>("Asset"); }
            set { SetRef("Asset", value); }
        }

        public FloorDetail BuildingFloor
        {
            get { return Ref<FloorDetail>("BuildingFloor"); }
            set { SetRef("BuildingFloor", value); }
        }

        public RoomDetail BuildingRoom
        {
            get { return Ref<RoomDetail>("BuildingRoom"); }
            set { SetRef("BuildingRoom", value); }
        }

        public double LinearFromFeet
        {
            get { return GetValue<double>("LinearFromFeet"); }
            set { SetValue("LinearFromFeet", value); }
        }

        public double LinearToFeet
        {
            get { return GetValue<double>("LinearToFeet"); }
            set { SetValue("LinearToFeet", value); }
        }

        public double LinearFromMeters
        {
            get { return GetValue<double>("LinearFromMeters"); }
            set { SetValue("LinearFromMeters", value); }
        }

        public double LinearToMeters
        {
            get { return GetValue<double>("LinearToMeters"); }
            set { SetValue("LinearToMeters", value); }
        }

        public SiteRelationship SiteRelationship
        {
            get { return Ref<SiteRelationship>("SiteRelationship"); }
            set { SetRef("SiteRelationship", value); }
        }

        public SiteStatus SiteStatus
        {
            get { return Ref<SiteStatus>("SiteStatus"); }
            set { SetRef("SiteStatus", value); }
        }

        public DateTime StartDateTime
        {
            get { return GetValue<DateTime>("StartDateTime"); }
            set { SetValue("StartDateTime", value); }
        }

        public DateTime EndDateTime
        {
            get { return GetValue<DateTime>("EndDateTime"); }
            set { SetValue("EndDateTime", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        public int PropertyGroup
        {
            get { return GetValue<int>("PropertyGroup"); }
            set { SetValue("PropertyGroup", value); }
        }

        public int PropertyOccupancy
        {
            get { return GetValue<int>("PropertyOccupancy"); }
            set { SetValue("PropertyOccupancy", value); }
        }

        public bool isLinkedLocation
        {
            get { return GetValue<bool>("isLinkedLocation"); }
            set { SetValue("isLinkedLocation", value); }
        }

        /// <summary>
        /// A plain auto-property, so unlike the other members it is not stored as a component field
        /// and is not read back by a load.
        /// </summary>
        public bool AutoLoad { get; set; }
        #endregion

        /// <summary>Whether the other site is the same place (same kind, location, stretch, floor and room).</summary>
        public bool IsSameSite(IAssociatedProperty other)
        {
            // Compares the kind and then the key of each referenced location, so it reads every
            // reference on both sites. The linear values are rounded to 4 decimals first, so
            // 10.00001 and 10.00004 both become 10.0000 and match, while 10.0001 and 10.0002 do
            // not. Meters, dates, comments, relationship and status are not part of the
            // comparison.
            return other.Type == Type && other.Address.AddressKey == Address.AddressKey && other.Parcel.ParcelKey == Parcel.ParcelKey
                && other.Property.PropertyKey == Property.PropertyKey && other.Asset.AssetKey == Asset.AssetKey
                && other.BuildingFloor.FloorDetailKey == BuildingFloor.FloorDetailKey && other.BuildingRoom.RoomDetailKey == BuildingRoom.RoomDetailKey
                && Math.Round(other.LinearFromFeet, 4) == Math.Round(LinearFromFeet, 4) && Math.Round(other.LinearToFeet, 4) == Math.Round(LinearToFeet, 4);
        }

        public override Result Add()
        {
            // ResolveCodes runs before base Add so that the relationship and status references are
            // written only after ResolveCode has handled them.
            ResolveCodes();
            return base.Add();
        }

        public override Result Update()
        {
            // Same order as Add, so a site that is updated goes through the same code handling as
            // one that is added.
            ResolveCodes();
            return base.Update();
        }

        public Result DeleteAssociatedProperty()
        {
            return Delete();
        }

        /// <summary>
        /// Shared by Add and Update so both write paths handle the two code-lookup references the
        /// same way.
        /// </summary>
        private void ResolveCodes()
        {
            ResolveCode<SiteRelationship>("SiteRelationship");
            ResolveCode<SiteStatus>("SiteStatus");
        }
    }

    public class AssociatedPropertyCollection : OwnedCollection<AssociatedProperty>, IAssociatedPropertyCollection
    {
        /// <summary>
        /// Passes "UseApplication" to the base as the owner field, which is the field that OwnerKey
        /// filters on.
        /// </summary>
        public AssociatedPropertyCollection() : base("UseApplication")
        {
        }

        public int UseApplication
        {
            get { return OwnerKey; }
            set { OwnerKey = value; }
        }

        public bool AutoPage { get; set; }

        public bool AutoLoad { get; set; }

        public int NextAvailableKey
        {
            get
            {
                // Starts at 0, so the result is never above -1. With stored keys 5, 12 and -1 the
                // minimum is -1 and the method returns -2; an empty collection returns -1. Each
                // unsaved site gets a fresh negative key only if it is added before the next call.
                int key = 0;
                foreach (AssociatedProperty site in this)
                    key = Math.Min(key, site.PrimaryKey);
                return key - 1;
            }
        }

        /// <summary>
        /// An explicit interface indexer that returns the base indexer's item typed as
        /// IAssociatedProperty.
        /// </summary>
        IAssociatedProperty IAssociatedPropertyCollection.this[int index]
        {
            get { return this[index]; }
        }

        public Result FindByKey<T>(object key, ref T site) where T : class
        {
            // Convert.ToInt32 throws on a string that is not numeric and turns a null key into 0,
            // which then matches a site whose key is 0.
            int wanted = Convert.ToInt32(key);
            foreach (AssociatedProperty found in this)
                if (found.PrimaryKey == wanted)
                {
                    // If the matching site is not a T, the as cast leaves site null, yet the
                    // method still returns Success.
                    site = found as T;
                    return Result.Success;
                }
            // On NoDataFound the caller's site reference is left as it was passed in.
            return Result.NoDataFound;
        }

        /// <summary>
        /// Bridges the base class's enumerator so the collection can be enumerated as
        /// IEnumerable&lt;IAssociatedProperty&gt;.
        /// </summary>
        IEnumerator<IAssociatedProperty> IEnumerable<IAssociatedProperty>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
