namespace Welririx.CDR.Use
{
	using System;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Property;
	using Welririx.UI.Web;
	using Welririx.CDR;

	/// <summary>
	/// Chooses a site to associate with an application (UseAssociatedPropertySelect.aspx): an
	/// address by its house number and street, or a parcel or property by its ID. Opened with a
	/// site (IAssociatedProperty) to change that one, else for a new one; closes with the site.
	/// </summary>
	public class UseAssociatedPropertySelectApplet : ChildVisualApplet
	{
		private const string m_SITE = "AssociatedProperty";

		protected override Result SetDefaultValues()
		{
			Result oResult = base.SetDefaultValues();

			CompList.Clear();
			CompList.Add(NewComponent("Welririx.CDR.Use.AssociatedProperty"), m_SITE);

			return oResult;
		}

		public override Result InitView(object objSite)
		{
			IAssociatedProperty oSite = (IAssociatedProperty)CompList.GetByID(m_SITE);
			IAssociatedProperty oGiven = objSite as IAssociatedProperty;
			if (oGiven != null)
			{
				oSite.CopyFrom(oGiven);
				oSite.AssociatedPropertyKey = oGiven.AssociatedPropertyKey;
			}

			return OpenWindow(PagePath + "/UseAssociatedPropertySelect.aspx", 600, 300);
		}

		protected override Result InitialLoad()
		{
			IAssociatedProperty oSite = (IAssociatedProperty)CompList.GetByID(m_SITE);
			switch (oSite.Type)
			{
				case ApplicationSiteOption.address:
					SetControlValue("ddbSiteType", "address");
					return SetControlValue("ebSiteID", (oSite.Address.HouseNumber + " " + oSite.Address.StreetName).Trim());
				case ApplicationSiteOption.parcel:
					SetControlValue("ddbSiteType", "parcel");
					return SetControlValue("ebSiteID", oSite.Parcel.ParcelID);
				case ApplicationSiteOption.property:
					SetControlValue("ddbSiteType", "property");
					return SetControlValue("ebSiteID", oSite.Property.PropertyID);
			}
			return Result.Success;
		}

		/// <summary>Finds the site entered and closes with it.</summary>
		public Result OnSiteSelectOk()
		{
			if (!ValidatePageControls())
				return Result.Success;

			IAssociatedProperty oSite = (IAssociatedProperty)CompList.GetByID(m_SITE);
			string sType = Converter.CastToString(GetControlValue("ddbSiteType"));
			string sID = Converter.CastToString(GetControlValue("ebSiteID")).Trim();
			int nKey = 1;

			if (sType == "address")
			{
				Address oAddress = Component.Select<Address>(null).FirstOrDefault(a =>
					string.Equals((a.HouseNumber + " " + a.StreetName).Trim(), sID, StringComparison.OrdinalIgnoreCase));
				if (oAddress != null)
				{
					nKey = oAddress.AddressKey;
					oSite.Type = ApplicationSiteOption.address;
					oSite.Address = oAddress;
				}
			}
			else if (sType == "parcel")
			{
				IParcel oParcel = (IParcel)ServerApplication.NewComponent("Welririx.Property.Parcel", null, CurrentUser);
				oParcel.ParcelID = sID;
				if (!oParcel.LoadByID().IsNoDataFound)
				{
					nKey = oParcel.ParcelKey;
					oSite.Type = ApplicationSiteOption.parcel;
					oSite.Parcel = oParcel;
				}
			}
			else if (sType == "property")
			{
				IPropertyInformation oProperty = (IPropertyInformation)ServerApplication.NewComponent("Welririx.Property.PropertyInformation", null, CurrentUser);
				oProperty.PropertyID = sID;
				if (!oProperty.LoadByID().IsNoDataFound)
				{
					nKey = oProperty.PropertyKey;
					oSite.Type = ApplicationSiteOption.property;
					oSite.Property = oProperty;
				}
			}

			if (nKey <= 1)
				return SetValidationMessage("ebSiteID", sID + " is an invalid value for " + sType);

			return CloseView(oSite);
		}

		public Result OnSiteSelectCancel()
		{
			return CloseView();
		}
	}
}
