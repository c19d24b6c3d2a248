using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A bond posted for an application.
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

        public Result DeleteBondApplication()
        {
            return Delete();
        }
    }
}
