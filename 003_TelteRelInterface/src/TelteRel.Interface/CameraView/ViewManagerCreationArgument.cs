/*
 * Bundles the bounds, data scaling, data source and screen ratio owners a view manager is created
 * with; DefaultViewManager2D keeps the scaling owner and screen ratio info and passes the whole
 * bundle to its tracker resolver.
 */
namespace TelteRel.Interface.CameraView
{
    using System.Runtime.CompilerServices;

    public class ViewManagerCreationArgument
    {
        public readonly IBoundsOwner BoundsOwner;
        public readonly IDataScalingOwner DataScalingOwner;
        public readonly IDataSourceOwner DataSourceOwner;
        public readonly IScreenRatioInfo ScreenRatioInfo;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewManagerCreationArgument(IBoundsOwner boundsOwner, IDataScalingOwner dataScalingOwner, IDataSourceOwner dataSourceOwner, IScreenRatioInfo screenRatioInfo)
        {
            this.BoundsOwner = boundsOwner;
            this.DataScalingOwner = dataScalingOwner;
            this.DataSourceOwner = dataSourceOwner;
            this.ScreenRatioInfo = screenRatioInfo;
        }
    }
}
