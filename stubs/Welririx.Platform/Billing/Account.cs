// Stand-in for the platform's Billing product: a billing account, known by its number.
using Welririx.Core;

namespace Welririx.Billing
{
    /// <summary>
    /// A billing account.
    /// </summary>
    public interface IAccount
    {
        string Number { get; }
    }

    public class Account : Component, IAccount
    {
        public string Number
        {
            get { return GetValue<string>("Number"); }
            set { SetValue("Number", value); }
        }
    }
}
