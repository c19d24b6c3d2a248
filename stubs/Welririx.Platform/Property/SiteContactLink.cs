// Stand-in for the platform's Property product: a contact's link to a site (address, parcel or
// property), saying whether the contact owns the site, is its primary owner, and until when.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Resources;

namespace Welririx.Property
{
    public abstract class SiteContactLink : Component
    {
        public Contact Contact
        {
            get { return Ref<Contact>("Contact"); }
            set { SetRef("Contact", value); }
        }

        public bool IsOwner
        {
            get { return GetValue<bool>("IsOwner"); }
            set { SetValue("IsOwner", value); }
        }

        public bool IsPrimaryOwner
        {
            get { return GetValue<bool>("IsPrimaryOwner"); }
            set { SetValue("IsPrimaryOwner", value); }
        }

        /// <summary>The day the link ends (none: it holds on).</summary>
        public DateTime EndDate
        {
            get { return GetValue<DateTime>("EndDate"); }
            set { SetValue("EndDate", value); }
        }

        /// <summary>Whether the contact owns the site today.</summary>
        public bool IsCurrentOwner
        {
            get { return IsOwner && (EndDate == DateTime.MinValue || EndDate > ServerApplication.GetDateToday()); }
        }
    }

    /// <summary>The contact links of one site.</summary>
    public abstract class SiteContactLinkCollection<T> : ComponentCollection<T> where T : SiteContactLink, new()
    {
        /// <summary>Loads the links of the site (its key in siteField) and adds the keys of its current
        /// owners to contacts (each once); primaryOwner gets the key of the primary owner, if any.</summary>
        protected Result AddCurrentOwners(string siteField, int siteKey, ArrayList contacts, ref int primaryOwner)
        {
            LoadWhere(siteField, siteKey);
            foreach (T link in this)
            {
                if (!link.IsCurrentOwner)
                    continue;
                int contactKey = link.Contact.ContactKey;
                if (!contacts.Contains(contactKey))
                    contacts.Add(contactKey);
                if (link.IsPrimaryOwner)
                    primaryOwner = contactKey;
            }
            return Result.Success;
        }
    }
}
