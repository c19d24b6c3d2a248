// Stand-in for the platform's address entry applet: a form (web/Platform/AddressFull.ascx) in a
// container of another applet's view, bound to the key of an address of that applet's component.
// The user enters a house number, street and city; the form finds the stored address of them, or
// stores a new one, PrimaryKey is that address's key and the bound address takes it.
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Property
{
    public class AddressFullApplet : ContainedVisualApplet
    {
        protected override string PageUrl
        {
            get { return "~/Platform/AddressFull.ascx"; }
        }

        /// <summary>The key of the address entered (1 when none).</summary>
        public int PrimaryKey
        {
            get { return GetStateValue<int?>("PrimaryKey") ?? Core.Config.Common.NewKey; }
            set { SaveStateValue("PrimaryKey", value); }
        }

        public bool Required
        {
            get { return GetStateValue<bool>("Required"); }
            set { SaveStateValue("Required", value); }
        }

        public Result SetRequired(bool required)
        {
            Required = required;
            return Result.Success;
        }

        /// <summary>Shows the address the applet is bound to.</summary>
        protected override Result InitialLoad()
        {
            object bound = BoundValue;
            PrimaryKey = bound is IAddress ? ((IAddress)bound).AddressKey : Converter.CastToInt(bound);
            Address address = new Address { AddressKey = PrimaryKey };
            if (PrimaryKey > 1 && address.LoadByKey().IsSuccess)
            {
                SetControlValue("ebHouseNumber", address.HouseNumber);
                SetControlValue("ebStreetName", address.StreetName);
                SetControlValue("ebCity", address.City);
            }
            return Result.Success;
        }

        /// <summary>Empties the form: no address entered.</summary>
        public Result ClearAddress()
        {
            PrimaryKey = Core.Config.Common.NewKey;
            SetControlValue("ebHouseNumber", "");
            SetControlValue("ebStreetName", "");
            SetControlValue("ebCity", "");
            return Result.Success;
        }

        /// <summary>Finds the stored address of the values entered, or stores a new one.</summary>
        public override Result OnValidate()
        {
            string house = Converter.CastToString(GetControlValue("ebHouseNumber")).Trim();
            string street = Converter.CastToString(GetControlValue("ebStreetName")).Trim();
            string city = Converter.CastToString(GetControlValue("ebCity")).Trim();
            if (street.Length == 0)
            {
                PrimaryKey = Core.Config.Common.NewKey;
                SetBoundKey(Core.Config.Common.NewKey);
                if (!Required)
                    return Result.Success;
                SetValidationMessage("ebStreetName", "Required Field");
                return new Result(1, ResultSeverity.Error, "An address is required.");
            }
            Address found = Component.Select<Address>(null).FirstOrDefault(a => a.HouseNumber == house
                && a.StreetName.Equals(street, System.StringComparison.OrdinalIgnoreCase) && (city.Length == 0 || a.City.Equals(city, System.StringComparison.OrdinalIgnoreCase)));
            if (found == null)
            {
                found = new Address { HouseNumber = house, StreetName = street, City = city };
                Result added = found.Add();
                if (!added.IsSuccess)
                    return added;
            }
            PrimaryKey = found.AddressKey;
            SetBoundKey(found.AddressKey);
            return Result.Success;
        }
    }
}
