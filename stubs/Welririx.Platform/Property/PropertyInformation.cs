// Stand-in for the platform's Property product: a property (a taxable holding), known by its property ID.
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
    /// <summary>
    /// A property, identified by its property ID.
    /// </summary>
    public interface IPropertyInformation : IComponent
    {
        int PropertyKey { get; set; }
        string PropertyID { get; set; }
        Result LoadByKey();
        Result LoadByID();
        Result Clear();
    }

    public class PropertyInformation : Component, IPropertyInformation
    {
        public int PropertyKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string PropertyID
        {
            get { return GetValue<string>("PropertyID"); }
            set { SetValue("PropertyID", value); }
        }

        /// <summary>Loads the property of the ID set in PropertyID.</summary>
        public Result LoadByID()
        {
            return LoadBy("PropertyID");
        }

        Result IPropertyInformation.Clear()
        {
            Clear();
            return Result.Success;
        }
    }
}
