/*
 * Sets up the trackers that volume presenters build on. It creates and activates a geometry
 * tracker and builds an image reader tracker tied to the render data's Reader property. It also
 * creates a redraw tracker from the caller's property-name set and takes its bounds tracker from
 * the geometry tracker. Derived trackers hand the geometry and image trackers to their renderers.
 * Dispose tears them down after the base, in the order geometry, image reader, redraw.
 */
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using System.Linq.Expressions;
using System.Collections.Generic;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Volumes.DataReaders;
using TelteRel.Interface.DataReaders;
using TelteRel.Volumes.Geometry;

namespace TelteRel.Volumes.Rendering.Presenters;

public abstract class VolumeRenderDataTrackerBase<T> :
    BaseRenderDataTracker<T>
    where T : VolumeRenderData
{
    private readonly BaseRedrawTracker
        redrawTracker;

    protected readonly
    ValueBaseSurrogateReaderTracker<T, IntensityImage3DReaderSurrogate,
            IDataWriter3D, IValueDataReader<IDataWriter3D>>
        ImageSurrogateReaderTracker;

    protected readonly VolumeGeometrySurrogateTracker GeometrySurrogateTracker;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected VolumeRenderDataTrackerBase(T renderData,
        PresenterCreationArg presenterCreationArg, ParentInfo parentInfo,
        HashSet<string> propsForRedraw)
        : base(renderData, presenterCreationArg)
    {
        GeometrySurrogateTracker =
            new VolumeGeometrySurrogateTracker(renderData,
				presenterCreationArg,
				parentInfo
			);

        // Activated before its BoundsTracker is taken at the end of the constructor.
        GeometrySurrogateTracker.Activate();

		// A lambda parameter of type T; its name is taken from the resource string table.
		ParameterExpression rtPar =
			Expression.Parameter(
				typeof (T),
				StringTable.ResourceStrings.GetString(
					1624
				)
			);

        // The selector is a lambda that returns the parameter's Reader. The Reader getter is
        // looked up on VolumeRenderData, so the same expression works for any T that derives from
        // it.
        ImageSurrogateReaderTracker =
	        new ValueBaseSurrogateReaderTracker
	        <
		        T, IntensityImage3DReaderSurrogate,
		        IDataWriter3D, IValueDataReader<IDataWriter3D>
	        >
	        (
		        renderData, presenterCreationArg,
		        Expression.Lambda<global::System.Func<T, IValueDataReader<IDataWriter3D>>>(
			        Expression.Property(rtPar,
				        typeof(VolumeRenderData).
					        GetMethod
							("get_Reader", new global::System.Type[]{ })
				    ), rtPar
				)
	        );

        ImageSurrogateReaderTracker.Activate();

        // Receives the property-name set that each derived tracker merges for its own properties,
        // together with the presentation tracker.
        redrawTracker =
            new BaseRedrawTracker
            (renderData, propsForRedraw, presenterCreationArg.PresentationTracker);

        // Bounds follow the geometry tracker rather than a tracker owned by this class.
        BoundsTracker = GeometrySurrogateTracker.BoundsTracker;
    }

    /// <inheritdoc />
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Dispose()
    {
        base.Dispose();
        GeometrySurrogateTracker.Dispose();
        ImageSurrogateReaderTracker.Dispose();
        redrawTracker.Dispose();
    }
}
