/*
 * Keeps a render data's combined custom transform and its initial bounds cache in step with the
 * data. The constructor subscribes to the data's PropertyChanged and computes the transform from
 * the own source, multiplied by the parent's when there is one; subclasses decide what a property
 * change or data change triggers. An attached InitialBoundsCache is queued for bounds computation
 * and re-queued on each BoundsChanged, after which the subclass is notified. SetupTransform writes
 * the parameters, with the current scale flag, into a constant buffer shared through the common
 * shader adapter, so that buffer holds whichever tracker set it last.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.Presenters.RenderDataBoundsTracking
{
    public abstract class BaseRenderDataBoundsTracker : AbstractRenderDataBoundsTracker, ITransformsSource
    {
        private protected readonly RenderData renderData;
        /// <summary>
        /// Taken from creationArg.InvalidableCache; subclasses send their invalidations here.
        /// </summary>
        private protected readonly PresenterSyncTarget renderDataObserver;
        
        private readonly IBoundsComputationRegistration boundsComputationRegistration;
        private readonly VertexPixelShadersConstantBuffer<CustomTransformParams> constBuffer;
        
        /// <summary>
        /// CustomTransform holds the local matrix combined with the parent's,
        /// CustomNormalTransformTransposed holds its inverse, and ScaleEnabled is set only in
        /// SetupTransform.
        /// </summary>
        private protected CustomTransformParams transformParams;
        /// <summary>
        /// Null when no cache is attached; every reader checks for that or runs only while a cache
        /// is subscribed.
        /// </summary>
        private protected InitialBoundsCache initialBounds;

        private readonly ITransformsSource ownTransformSource;
        private readonly ITransformsSource parentTransformSource;

        private protected abstract void NotifyDataChanged();
        
        private protected abstract void OnRenderDataPropertyChanged(object sender, PropertyChangedEventArgs e);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private protected BaseRenderDataBoundsTracker(
            RenderData renderData, 
            ITransformsSource ownTransformSource,
            PresenterCreationArg creationArg,
            ParentInfo parentInfo)
        {
            this.renderData = renderData;
            renderDataObserver = creationArg.InvalidableCache;
            boundsComputationRegistration = creationArg.BoundsComputationRegistration;
            constBuffer = creationArg.ChartCore.ShaderAdaptersManager.CommonShaderAdapter.CustomTransformConstBuffer;

            renderData.PropertyChanged += OnRenderDataPropertyChanged;
            
            // A null own source falls back to this tracker, whose GetTransform returns the render
            // data's own matrix by reference.
            this.ownTransformSource = ownTransformSource ?? this;
            parentTransformSource = parentInfo.TransformsSource;
            
            // Computed once here so transformParams is valid before any SetupTransform or bounds
            // query; later updates come from Transform changes or UpdateFromParentTransform.
            UpdateTransform();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            renderData.PropertyChanged -= OnRenderDataPropertyChanged;      
            DisposeInitialBoundsCache();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetupTransform()
        {
            // The scale flag is read at setup time, so a change to IsDataScaleApplicable reaches
            // the shader on the next SetupTransform.
            transformParams.ScaleEnabled = renderData.IsDataScaleApplicable;
            constBuffer.Set(ref transformParams);
        }

        /// <summary>
        /// Called by the resolver right after construction; unlike SetInitialBoundsKeeper, it
        /// neither detaches a previous cache nor notifies the subclass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AssignInitialBounds(InitialBoundsCache cache)
        {
            initialBounds = cache;
            
            if (cache != null)
            {
                boundsComputationRegistration.AddToQueue(cache);
                // From here on, each BoundsChanged re-queues the cache and then calls
                // NotifyDataChanged.
                cache.BoundsChanged += DataChanged;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DataChanged()
        {
            boundsComputationRegistration.AddToQueue(initialBounds);
            NotifyDataChanged();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisposeInitialBoundsCache()
        {
            if (initialBounds != null)
            {
                boundsComputationRegistration.RemoveFromQueue(initialBounds);
                initialBounds.BoundsChanged -= DataChanged;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AttachInitialBounds(InitialBoundsCache cache)
        {
            initialBounds = cache;
            
            if (initialBounds != null)
            {
                boundsComputationRegistration.AddToQueue(initialBounds);
                initialBounds.BoundsChanged += DataChanged;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetInitialBoundsKeeper(InitialBoundsCache newInitialBoundsCache)
        {
            // The old cache leaves the queue before the new one joins, and the subclass is
            // notified even when the new cache is null.
            DisposeInitialBoundsCache();
            AttachInitialBounds(newInitialBoundsCache);
            NotifyDataChanged();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private protected void UpdateTransform()
        {
            ref Matrix4F localMatrix = ref ownTransformSource.GetTransform();

            if (parentTransformSource == null)
            {
                transformParams.CustomTransform = localMatrix;
            }
            else
            {
                // The parent's matrix is read only here, so a parent change takes effect only when
                // UpdateTransform runs again, for example through UpdateFromParentTransform.
                ref Matrix4F parentMatrix = ref parentTransformSource.GetTransform();
                
                Matrix4F.MultiplyTo(ref localMatrix, ref parentMatrix, 
                    out transformParams.CustomTransform);
            }

            // The inverse is recomputed after every transform change, so both fields always derive
            // from the same matrix.
            Matrix4F.InvertRef(ref transformParams.CustomTransform, 
                out transformParams.CustomNormalTransformTransposed);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Vector3F GetTransformedBoundsCenter()
        {
            // With no cache, b stays default and the center of those default bounds is still
            // transformed and returned; linear scales are used whatever the data's scale setting.
            Bounds b = default;
            initialBounds?.TryGetScaledBounds(Scales.Linear, out b);
            return b.GetCenter() * transformParams.CustomTransform;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateFromParentTransform() => UpdateTransform();

        /// <summary>
        /// Only used when no own transform source was given; returning by reference means
        /// UpdateTransform always reads the data's current matrix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ref Matrix4F ITransformsSource.GetTransform() => ref renderData.GetTransformRef();
    }
}
