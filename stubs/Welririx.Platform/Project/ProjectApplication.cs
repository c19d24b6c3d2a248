// Stand-in for the platform's CDR Project module: a project application (known by its number, with
// its site and expiry), which Use applications can be associated with.
using System;
using Welririx.Core;
using Welririx.Property;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// A project application: its number, its site (address, parcel, property) and when it expires.
    /// </summary>
    public interface IProjectApplication
    {
        int ProjectApplicationKey { get; set; }
        string ApplicationNumber { get; set; }
        DateTime ExpireDateTime { get; set; }
        IAddress Address { get; }
        IParcel Parcel { get; }
        IPropertyInformation Property { get; }
        Result LoadByKey();
        Result LoadByID();
        Result CheckInDatabase();
    }

    public class ProjectApplication : Component, IProjectApplication
    {
        public int ProjectApplicationKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string ApplicationNumber
        {
            get { return GetValue<string>("ApplicationNumber"); }
            set { SetValue("ApplicationNumber", value); }
        }

        public DateTime ExpireDateTime
        {
            get { return GetValue<DateTime>("ExpireDateTime"); }
            set { SetValue("ExpireDateTime", value); }
        }

        public IAddress Address
        {
            get { return Ref<Welririx.Property.Address>("Address"); }
            set { SetRef("Address", value); }
        }

        public IParcel Parcel
        {
            get { return Ref<Welririx.Property.Parcel>("Parcel"); }
            set { SetRef("Parcel", value); }
        }

        public IPropertyInformation Property
        {
            get { return Ref<Welririx.Property.PropertyInformation>("Property"); }
            set { SetRef("Property", value); }
        }

        /// <summary>Loads the project application of the number set in ApplicationNumber.</summary>
        public Result LoadByID()
        {
            return LoadBy("ApplicationNumber");
        }

        /// <summary>Whether a project application of the number set in ApplicationNumber is stored
        /// (NoDataFound when not).</summary>
        public Result CheckInDatabase()
        {
            return DataStore.Select(TableName, r => DataStore.Same(r, "ApplicationNumber", ApplicationNumber)).Count > 0
                ? Result.Success : Result.NoDataFound;
        }
    }
}
