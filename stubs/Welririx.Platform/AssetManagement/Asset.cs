// Stand-in for the platform's Asset Management product: an asset (a physical location an application can be for).
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement
{
    /// <summary>
    /// An asset of any kind, known by its key.
    /// </summary>
    public interface IBaseAsset : IComponent
    {
        int AssetKey { get; set; }
        Result Clear();
    }

    /// <summary>
    /// An asset.
    /// </summary>
    public interface IAsset : IBaseAsset
    {
    }

    public class Asset : Component, IAsset
    {
        public int AssetKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        Result IBaseAsset.Clear()
        {
            Clear();
            return Result.Success;
        }
    }
}
