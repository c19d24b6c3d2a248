/*
 * Links a bond to an application: BondApplicationKey is the component's PrimaryKey, the
 * application is kept as a plain integer key in "Application", and the bond is read through the
 * "Bond" reference.
 */
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A bond posted for an application: the application's key and the bond.
    /// </summary>
    public interface IBondApplication
    {
        int BondApplicationKey { get; set; }
        Result LoadByKey();
        Result DeleteBondApplication();
    }

    public class BondApplication : CDRComponent, IBondApplication
    {
        public int BondApplicationKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public int Application
        {
            get { return GetValue<int>("Application"); }
            set { SetValue("Application", value); }
        }

        public Bond Bond
        {
            get { return Ref<Bond>("Bond"); }
        }

        /// <summary>
        /// Deletes this bond-application row through the component's own Delete.
        /// </summary>
        public Result DeleteBondApplication()
        {
            return Delete();
        }
    }
}
