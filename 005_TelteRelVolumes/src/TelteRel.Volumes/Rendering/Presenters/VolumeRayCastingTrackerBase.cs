/*
 * Adds a texture container, shared through the surrogate manager, to the volume tracker. The
 * constructor engages the container under the volume rendering registrar's single key, and Dispose
 * releases it under the same key after the base has been torn down. Derived trackers, such as the
 * iso tracker, pass the container to their renderers.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using System.Collections.Generic;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Volumes.DataReaders;
using TelteRel.Interface.DataReaders;

namespace TelteRel.Volumes.Rendering.Presenters;

public abstract class VolumeRayCastingTrackerBase<T> :
    VolumeRenderDataTrackerBase<T>
    where T : VolumeRayCastingBase
{
    protected readonly VolumeRayCastingTextureContainer TextureContainer;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected VolumeRayCastingTrackerBase(T renderData,
        PresenterCreationArg presenterCreationArg, ParentInfo parentInfo,
        HashSet<string> propsForRedraw)
        : base(renderData, presenterCreationArg, parentInfo, propsForRedraw)
    {
        // Engaged after the base constructor, so the geometry and image trackers already exist
        // when the container is obtained.
        TextureContainer =
            SurrogateManager.
            EngageSurrogate<VolumeRayCastingTextureContainer>(
                VolumeRendering.VolumeRenderingRegistrar.SurrogateKey.Instance
            );
    }

    /// <inheritdoc />
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Dispose()
    {
        base.Dispose();

        // Uses the same key as the engage call in the constructor, so the two calls pair up.
        SurrogateManager.ReleaseSurrogate
        (
            VolumeRendering.VolumeRenderingRegistrar.SurrogateKey.Instance
        );
    }
}
