using Welririx.Core;
using Welririx.Property;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Picks a site (an address, a parcel or a property) for an application's sites, or changes one:
    /// the page UseAssociatedPropertySelect.aspx; Select returns the site to the caller, Cancel nothing.
    /// </summary>
    public class UseAssociatedPropertySelectApplet : ChildVisualApplet
    {
        private const string m_SITE = "AssociatedProperty";

        /// <summary>Opens the page for a new site (the argument is null or a flag) or for a copy of the site given (with its key).</summary>
        public override Result InitView(object site)
        {
            // The page edits a new component, never the site passed in, so the caller's site stays
            // as it was on Cancel.
            IAssociatedProperty edited = NewComponent<IAssociatedProperty>();
            IAssociatedProperty given = site as IAssociatedProperty;
            // Address is the default kind; CopyFrom may replace it with the given site's kind.
            edited.Type = ApplicationSiteOption.Address;
            if (given != null)
            {
                edited.CopyFrom(given);
                // The key is set explicitly, so a changed site comes back with the key of the site
                // given.
                edited.AssociatedPropertyKey = given.AssociatedPropertyKey;
            }
            // The site is stored under m_SITE because OnSelect runs on a later request and fetches
            // it from there.
            CompList.Add(m_SITE, edited);
            // Any kind other than Parcel or Property is shown as "Address".
            SetControlValue("ddbSiteType", edited.Type == ApplicationSiteOption.Parcel ? "Parcel" : edited.Type == ApplicationSiteOption.Property ? "Property" : "Address");
            SetControlValue("ebParcelID", edited.Parcel.ParcelID);
            SetControlValue("ebPropertyID", edited.Property.PropertyID);
            return OpenModalWindow(PagePath + "/UseAssociatedPropertySelect.aspx", 600, 400, "Site");
        }

        /// <summary>The site of the kind chosen: the address entered, or the parcel or property of the ID entered.</summary>
        public Result OnSelect()
        {
            IAssociatedProperty site = CompList.GetById<IAssociatedProperty>(m_SITE);
            site.Type = GetControlValue<ApplicationSiteOption>("ddbSiteType");
            // The site's kind follows the dropdown. Only the kind chosen is checked; the other
            // fields are left as they are.
            switch (site.Type)
            {
                case ApplicationSiteOption.Parcel:
                    // The ID is trimmed, so "P100 " is looked up as "P100". An unknown ID puts a
                    // message on the field and keeps the window open.
                    site.Parcel.ParcelID = Converter.CastToString(GetControlValue("ebParcelID")).Trim();
                    if (site.Parcel.LoadByID().IsNoDataFound)
                        return SetValidationMessage("ebParcelID", site.Parcel.ParcelID + " is an invalid value for Parcel");
                    break;
                case ApplicationSiteOption.Property:
                    site.Property.PropertyID = Converter.CastToString(GetControlValue("ebPropertyID")).Trim();
                    if (site.Property.LoadByID().IsNoDataFound)
                        return SetValidationMessage("ebPropertyID", site.Property.PropertyID + " is an invalid value for Property");
                    break;
                default:
                    // The address applets are validated first. After that, an address key of 1 or
                    // below means no address was entered.
                    Result result = ValidateChildApplets();
                    if (!result.IsSuccess)
                        return result;
                    if (site.Address.AddressKey <= 1)
                        return new Result(1, ResultSeverity.Error, "Enter the address of the site.");
                    break;
            }
            return CloseView(site);
        }

        public Result OnCancel()
        {
            return CloseView();
        }
    }
}
