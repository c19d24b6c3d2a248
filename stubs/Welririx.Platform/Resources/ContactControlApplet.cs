// Stand-in for the platform's contact entry applet: a form (web/Platform/ContactControl.ascx) in a
// container of another applet's view, bound to the key of a contact of that applet's component.
// The user enters the names, phone and e-mail; the form finds the stored contact of those names, or
// stores a new one (with its identity), PrimaryKey is that contact's key and the bound contact takes it.
using System;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Resources
{
    public class ContactControlApplet : ContainedVisualApplet
    {
        protected override string PageUrl
        {
            get { return "~/Platform/ContactControl.ascx"; }
        }

        /// <summary>The key of the contact entered (1 when none).</summary>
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

        /// <summary>Whether the contact is a licensed one: its contractor ID is shown.</summary>
        public bool IsLicensed
        {
            get { return GetStateValue<bool>("IsLicensed"); }
            set
            {
                SaveStateValue("IsLicensed", value);
                SetControlAttribute("ebContractorId", "Visible", value);
            }
        }

        /// <summary>Opened in a container with (required, ...).</summary>
        internal override Result OpenInContainer(object component, object[] args)
        {
            Required = args != null && args.Length > 0 && args[0] is bool && (bool)args[0];
            return base.OpenInContainer(component, args);
        }

        public Result SetRequired(bool required)
        {
            Required = required;
            return Result.Success;
        }

        /// <summary>Shows the contact the applet is bound to.</summary>
        protected override Result InitialLoad()
        {
            object bound = BoundValue;
            return LoadContact(bound is IContact ? ((IContact)bound).ContactKey : Converter.CastToInt(bound));
        }

        /// <summary>Shows the stored contact of the key (an empty form for none).</summary>
        public Result LoadContact(int key)
        {
            Contact contact = new Contact { ContactKey = key };
            if (key <= 1 || contact.LoadByKey().IsNoDataFound)
                contact = new Contact();
            PrimaryKey = contact.ContactKey > 1 ? contact.ContactKey : Core.Config.Common.NewKey;
            SetControlValue("ebFirstName", contact.Identity.FirstName);
            SetControlValue("ebLastName", contact.Identity.LastName);
            SetControlValue("ebOrganization", contact.Identity.OrganizationName);
            SetControlValue("ebContractorId", contact.Identity.ContractorId);
            SetControlValue("ebPhone", contact.Phone);
            SetControlValue("ebEmail", contact.Email);
            return Result.Success;
        }

        /// <summary>Finds the stored contact of the names entered, or stores a new one.</summary>
        public override Result OnValidate()
        {
            string first = Text("ebFirstName"), last = Text("ebLastName"), organization = Text("ebOrganization");
            if (last.Length == 0 && organization.Length == 0)
            {
                PrimaryKey = Core.Config.Common.NewKey;
                SetBoundKey(Core.Config.Common.NewKey);
                if (!Required)
                    return Result.Success;
                SetValidationMessage("ebLastName", "Required Field");
                return new Result(1, ResultSeverity.Error, "A contact is required.");
            }
            Contact found = Component.Select<Contact>(null).FirstOrDefault(c => Same(c.Identity.FirstName, first)
                && Same(c.Identity.LastName, last) && Same(c.Identity.OrganizationName, organization));
            if (found == null)
            {
                found = new Contact { Phone = Text("ebPhone"), Email = Text("ebEmail") };
                found.Identity.FirstName = first;
                found.Identity.LastName = last;
                found.Identity.OrganizationName = organization;
                found.Identity.ContractorId = Text("ebContractorId");
                Result added = found.Add();
                if (!added.IsSuccess)
                    return added;
            }
            PrimaryKey = found.ContactKey;
            SetBoundKey(found.ContactKey);
            return Result.Success;
        }

        private string Text(string id)
        {
            return Converter.CastToString(GetControlValue(id)).Trim();
        }

        private static bool Same(string stored, string entered)
        {
            return string.Equals(stored.Trim(), entered, StringComparison.OrdinalIgnoreCase);
        }
    }
}
