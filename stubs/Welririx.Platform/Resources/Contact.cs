// Stand-in for the platform's Resources product: a contact (a person or organisation, by its
// identity, and how to reach it), as applicants and site owners are.
using Welririx.Core;

namespace Welririx.Resources
{
    /// <summary>
    /// A contact: the identity (names, organisation) of a person or organisation and its phone and e-mail.
    /// </summary>
    public interface IContact
    {
        int ContactKey { get; set; }
        IIdentity Identity { get; }
        string Phone { get; set; }
        string Email { get; set; }
        Result LoadByKey();
        Result CopyFrom(object other);
        Result Clear();
    }

    public class Contact : Component, IContact
    {
        public int ContactKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IIdentity Identity
        {
            get { return Ref<Identity>("Identity"); }
            set { SetRef("Identity", value); }
        }

        public string Phone
        {
            get { return GetValue<string>("Phone"); }
            set { SetValue("Phone", value); }
        }

        public string Email
        {
            get { return GetValue<string>("Email"); }
            set { SetValue("Email", value); }
        }

        /// <summary>Stores the identity (names) of the contact, then the contact.</summary>
        public override Result Add()
        {
            Result result = StoreIdentity();
            return result.IsSuccess ? result + base.Add() : result;
        }

        /// <summary>Stores the identity (names) of the contact, then the contact.</summary>
        public override Result Update()
        {
            Result result = StoreIdentity();
            return result.IsSuccess ? result + base.Update() : result;
        }

        Result IContact.Clear()
        {
            Clear();
            return Result.Success;
        }

        private Result StoreIdentity()
        {
            Identity identity = (Identity)Identity;
            return identity.IdentityKey > 1 ? identity.Update() : identity.Add();
        }
    }
}
