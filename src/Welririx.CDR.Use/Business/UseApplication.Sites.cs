/*
 * Links a Use application to its sites and fills its applicants from the current owners of its
 * primary site. The primary site is whichever of the Address, Parcel, Property and Asset keys is
 * above 1; keys of 0 or 1 count as not set. Associated sites live in one related collection keyed
 * by "UseApplication", and each carries an isLinkedLocation flag: true for rows that
 * FillLinkedProperties rebuilds, false for rows that FillAssociatedProperties adds.
 * AddLinkedLocations does the loading for both and relies on isAssocPropADuplicate to skip sites
 * that are already there. Owner filling first drops the applicants it added before, then adds each
 * current owner that is not an applicant yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Property;

namespace Welririx.CDR.Use
{
    /// <summary>The sites of a Use application and the owners of its primary site.</summary>
    public partial class UseApplication
    {
        #region Sites
        public Result CopySites(IUseApplication target, bool copySites)
        {
            // Passes associatedOnly as false, so the primary site is handed over as well.
            return CopySites(target, copySites, false);
        }

        /// <summary>
        /// Gives the target this application's primary site, where it has one (unless associatedOnly),
        /// and, when copySites, copies of its associated sites.
        /// </summary>
        public Result CopySites(IUseApplication target, bool copySites, bool associatedOnly)
        {
            Result result = Result.Success;
            // The primary site goes over only when at least one of the four keys is above 1. For
            // example, Address 0, Parcel 57, Property 1 and Asset 0 copies all twelve values,
            // while keys of 0 or 1 everywhere leave the target's own values untouched.
            if (!associatedOnly && (Address.AddressKey > 1 || Parcel.ParcelKey > 1 || Property.PropertyKey > 1 || Asset.AssetKey > 1))
            {
                target.Address.AddressKey = Address.AddressKey;
                target.Parcel.ParcelKey = Parcel.ParcelKey;
                target.Property.PropertyKey = Property.PropertyKey;
                target.Asset.AssetKey = Asset.AssetKey;
                // The floor, room, linear range and coordinates are copied only together with the
                // keys, never on their own.
                target.BuildingFloor.FloorDetailKey = BuildingFloor.FloorDetailKey;
                target.BuildingRoom.RoomDetailKey = BuildingRoom.RoomDetailKey;
                target.LinearFromFeet = LinearFromFeet;
                target.LinearToFeet = LinearToFeet;
                target.LinearFromMeters = LinearFromMeters;
                target.LinearToMeters = LinearToMeters;
                target.XCoordinate = XCoordinate;
                target.YCoordinate = YCoordinate;
            }
            // When copySites is false the result of the primary-site step is returned and the
            // associated sites stay as they are.
            if (!copySites)
                return result;
            foreach (AssociatedProperty site in Related<AssociatedPropertyCollection>("UseApplication"))
            {
                // Each associated site becomes a new row that takes the source's values and then
                // points at the target. Failures add into the combined result, and the remaining
                // sites are still copied.
                AssociatedProperty copy = new AssociatedProperty();
                result += copy.CopyFrom(site);
                copy.UseApplication = target;
                result += target.AssociatedProperties.Add(copy);
            }
            return result;
        }

        /// <summary>
        /// Success means a duplicate was found, and NoDataFound means none was. An entry whose key
        /// equals the site's own key is skipped, so a site is never counted as a duplicate of
        /// itself.
        /// </summary>
        public Result isAssocPropADuplicate(IAssociatedProperty site)
        {
            foreach (AssociatedProperty other in Related<AssociatedPropertyCollection>("UseApplication"))
                if (other.PrimaryKey != site.AssociatedPropertyKey && other.IsSameSite(site))
                    return Result.Success;
            return Result.NoDataFound;
        }

        /// <summary>Adds the locations linked to the primary site as associated sites (those not there yet).</summary>
        public Result FillAssociatedProperties()
        {
            // Only keys above 1 count. Address 0 with Parcel 57 gives 1 and goes on to load;
            // Address 12 with Parcel 57 gives 2 and is refused.
            int primarySites = 0;
            foreach (int key in new[] { Address.AddressKey, Parcel.ParcelKey, Property.PropertyKey, Asset.AssetKey })
                if (key > 1)
                    primarySites++;
            if (primarySites == 0)
                return new Result(1, ResultSeverity.Error, "No primary sites found. Unable to load associated properties.");
            if (primarySites > 1)
                return new Result(1, ResultSeverity.Error, "More than one primary site found. Unable to load associated properties.");
            // The new rows are added with isLinkedLocation false, so AssociatedSites lists them
            // rather than LinkedSites.
            return AddLinkedLocations(false);
        }

        /// <summary>Replaces the linked locations by the locations linked to the primary site now.</summary>
        public Result FillLinkedProperties()
        {
            AssociatedPropertyCollection sites = Related<AssociatedPropertyCollection>("UseApplication");
            // The rows are copied into a List first, so removing them does not change the
            // collection while it is being enumerated. Rows with isLinkedLocation false are kept.
            foreach (AssociatedProperty linked in new List<AssociatedProperty>(sites))
                if (linked.isLinkedLocation)
                    sites.Remove(linked);
            return AddLinkedLocations(true);
        }

        /// <summary>The addresses of a primary parcel and the parcels of a primary address.</summary>
        private Result AddLinkedLocations(bool asLinked)
        {
            AssociatedPropertyCollection sites = Related<AssociatedPropertyCollection>("UseApplication");
            List<AssociatedProperty> found = new List<AssociatedProperty>();
            // The address is checked before the parcel. When only a Property or Asset key is set,
            // nothing is found and the result is Success with nothing added.
            if (Address.AddressKey > 1)
                foreach (IAddressParcelLink link in Address.AddressParcelLinks)
                    found.Add(new AssociatedProperty { Type = ApplicationSiteOption.Parcel, Parcel = link.Parcel });
            else if (Parcel.ParcelKey > 1)
                foreach (IAddressParcelLink link in Parcel.AddressParcelLinks)
                    found.Add(new AssociatedProperty { Type = ApplicationSiteOption.Address, Address = link.Address });
            Result result = Result.Success;
            foreach (AssociatedProperty site in found)
            {
                site.isLinkedLocation = asLinked;
                site.UseApplication = this;
                // The key is assigned before the duplicate check, so that check skips any existing
                // row with this same key and compares the new site only against the others.
                site.AssociatedPropertyKey = sites.NextAvailableKey;
                if (isAssocPropADuplicate(site).IsNoDataFound)
                    result += sites.Add(site);
            }
            return result;
        }
        #endregion

        #region Owners
        public Result FillPrimarySiteCurrentOwners()
        {
            return FillPrimarySiteCurrentOwners(ApplicationSiteOption.Unknown, 0);
        }

        /// <summary>
        /// Replaces the applicants filled in from the site entered before (siteOption, siteKey) by the
        /// current owners of the application's primary site now (as owners; the site's primary owner
        /// becomes the primary applicant when there is none).
        /// </summary>
        public Result FillPrimarySiteCurrentOwners(ApplicationSiteOption siteOption, int siteKey)
        {
            // Applicants entered by hand are kept. A primary applicant among them stops any owner
            // from becoming primary.
            ApplicantCollection applicants = Related<ApplicantCollection>("UseApplication");
            bool hasPrimary = false;
            foreach (Applicant applicant in applicants)
            {
                if (applicant.IsAutoPopulated)
                    applicants.Remove(applicant);
                else if (applicant.IsPrimaryApplicant)
                    hasPrimary = true;
            }

            ArrayList owners = new ArrayList();
            int primaryOwner = 0;
            // Only one source is read, chosen in the order address, parcel, property. The address
            // lookup returns no primary owner, so primaryOwner stays 0 and the owners it finds are
            // added as plain owners.
            if (Address.AddressKey > 1)
                new AddressContactLinkCollection().GetCurrentOwners(owners, Address.AddressKey);
            else if (Parcel.ParcelKey > 1)
                new ParcelContactLinkCollection().GetCurrentOwners(owners, Parcel.ParcelKey, ref primaryOwner);
            else if (Property.PropertyKey > 1)
                new PropertyInformationContactCollection().GetCurrentOwners(owners, Property.PropertyKey, ref primaryOwner);

            Result oResult = Result.Success;
            foreach (object owner in owners)
            {
                // Each entry of the owner list is a contact key, converted here to an int.
                int contactKey = Convert.ToInt32(owner);
                if (IsApplicant(contactKey))
                    continue;
                Applicant oOwner = new Applicant { ApplicantType = UseApplicantType.Owner, IsAutoPopulated = true };
                oOwner.Contact.ContactKey = contactKey;
                oOwner.Contact.LoadByKey();
                oOwner.UseApplication = this;
                // Setting hasPrimary here means that only the first owner matching the primary
                // owner's key becomes the primary applicant.
                if (!hasPrimary && contactKey == primaryOwner)
                    oOwner.IsPrimaryApplicant = hasPrimary = true;
                oResult += applicants.Add(oOwner);
            }
            return oResult;
        }

        /// <summary>Whether the contact is an applicant of this application already.</summary>
        private bool IsApplicant(int contactKey)
        {
            foreach (Applicant applicant in Related<ApplicantCollection>("UseApplication"))
                if (applicant.Contact.ContactKey == contactKey)
                    return true;
            return false;
        }
        #endregion
    }
}
