// Stand-in for the platform's contact entry applet: a form (web/Platform/ContactControl.ascx) in a
// container of another applet's view, bound to the key of a contact of that applet's component.
// The user enters a person's names or an organisation; the form finds the stored contact of them,
// or stores a new one, and PrimaryKey is that contact's key.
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
            get { return GetStateValue<int?>("PrimaryKey") ?? 1; }
            set { SaveStateValue("PrimaryKey", value); }
        }

        /// <summary>Shows the contact the applet is bound to.</summary>
        protected override Result InitialLoad()
        {
            PrimaryKey = Converter.CastToInt(BoundValue);
            Contact contact = new Contact { ContactKey = PrimaryKey };
            if (PrimaryKey > 1 && contact.LoadByKey().IsSuccess)
            {
                SetControlValue("ebFirstName", contact.Identity.FirstName);
                SetControlValue("ebLastName", contact.Identity.LastName);
                SetControlValue("ebOrganization", contact.Identity.OrganizationName);
            }
            return Result.Success;
        }

        /// <summary>Finds the stored contact of the names entered, or stores a new one.</summary>
        public override Result OnValidate()
        {
            string first = Converter.CastToString(GetControlValue("ebFirstName")).Trim();
            string last = Converter.CastToString(GetControlValue("ebLastName")).Trim();
            string organization = Converter.CastToString(GetControlValue("ebOrganization")).Trim();
            if (last.Length == 0 && organization.Length == 0)
            {
                PrimaryKey = 1;
                SetValidationMessage("ebLastName", "Required Field");
                return new Result(1, ResultSeverity.Error, "A contact is required.");
            }
            Contact found = Component.Select<Contact>(null).FirstOrDefault(c => Same(c.Identity.FirstName, first)
                && Same(c.Identity.LastName, last) && Same(c.Identity.OrganizationName, organization));
            if (found == null)
            {
                found = new Contact();
                found.Identity.FirstName = first;
                found.Identity.LastName = last;
                found.Identity.OrganizationName = organization;
                Result added = found.Add();
                if (!added.IsSuccess)
                    return added;
            }
            PrimaryKey = found.ContactKey;
            return Result.Success;
        }

        private static bool Same(string stored, string entered)
        {
            return string.Equals((stored ?? "").Trim(), entered, StringComparison.OrdinalIgnoreCase);
        }
    }
}
