/*
 * Clips a volume's mesh against a camera-facing plane whenever the render data's Tag holds a
 * ClipInfo. The helper watches the render data for property changes, re-reads Tag and moves its
 * subscription to the current ClipInfo, whose ratio changes request a redraw through the
 * presentation tracker. On each draw, GetMeshDataContainer rebuilds the clipped mesh from the
 * current camera and uploads it to a mesh container on the device. It returns null when no
 * ClipInfo is set. ClipInfo holds that ratio and checks its range.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Volumes.Data;
using TelteRel.Volumes.Geometry;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Processing;
using TelteRel.Volumes.Rendering.Misc;

namespace TelteRel.Volumes.Rendering.Presenters
{
    public class ClippingHelper
    {
        private readonly VolumeMesh _mesh;
        private readonly CustomVolumeGeometry _clippedGeometry;
        private readonly VolumeRenderData _renderData;
        private readonly PresenterCreationArg _presenterCreationArg;
        private readonly VolumeMeshDataContainer _meshDataContainer;
        private ClipInfo _clipInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ClippingHelper(VolumeRenderData renderData, PresenterCreationArg presenterCreationArg)
        {
            _renderData = renderData;
            _presenterCreationArg = presenterCreationArg;
            // The unclipped mesh is read once here; every clip starts from this mesh, not from the
            // previous clip.
            _mesh = renderData.Geometry.GetMesh();
            _clippedGeometry = new CustomVolumeGeometry();
            _meshDataContainer = new VolumeMeshDataContainer(presenterCreationArg.ChartCore.RenderCore.Device);

            renderData.PropertyChanged += RenderDataOnPropertyChanged;
            UpdateClipInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderDataOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change, not only Tag, unhooks the old ClipInfo and re-reads Tag, so a
            // replaced or removed ClipInfo stops notifying.
            RemoveClipInfoChangedHandler();
            UpdateClipInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveClipInfoChangedHandler()
        {
            if (_clipInfo != null)
            {
                _clipInfo.PropertyChanged -= ClipInfoPropertyChanged;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateClipInfo()
        {
            _clipInfo = _renderData.Tag as ClipInfo;
            if (_clipInfo != null)
            {
                _clipInfo.PropertyChanged += ClipInfoPropertyChanged;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClipInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _presenterCreationArg.PresentationTracker.PresentationChanged();
        }

        /// <summary>
        /// Returns clipped geometry. Can be null if clipping is disabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VolumeMeshDataContainer GetMeshDataContainer(DrawCallInfo drawCallInfo)
        {
            if (_clipInfo == null)
            {
                return null;
            }

            ref var viewInfo = ref drawCallInfo.ContextView.CurrentCamera.GetViewInfo();
            // The point on the plane is the camera position moved along LookTo by the ratio; with
            // the default 0.2 and a LookTo of length 10, the point lies 2 units in front of the
            // camera.
            var position = viewInfo.Position +
                           _clipInfo.FromPostionToLookatRation * viewInfo.LookTo;
            // The normal points back toward the camera.
            var cuttingPlane = new Plane(position, -viewInfo.LookTo);
            // Re-clipped on every draw call, so the cut follows the camera as it moves.
            _clippedGeometry.Mesh = _mesh.Clip(cuttingPlane);
            _meshDataContainer.Update(_clippedGeometry.Mesh);
            
            return _meshDataContainer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            RemoveClipInfoChangedHandler();
            _renderData.PropertyChanged -= RenderDataOnPropertyChanged;
            _meshDataContainer.Dispose();
        }
    }

    public class ClipInfo : BaseNotifyProperty
    {
        public const float MinRatio = 0.01f;
        public const float MaxRatio = 0.99f;
        private float _fromPostionToLookatRation;

        public float FromPostionToLookatRation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fromPostionToLookatRation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An unchanged value returns before the range check, so reassigning the current
                // value never throws and raises no notification.
                if (_fromPostionToLookatRation == value)
                {
                    return;
                }

                // The accepted range is [0.01, 0.99]; for example, 0 or 1 throws.
                if (value < MinRatio || value > MaxRatio)
                {
                    throw new ArgumentOutOfRangeException();
                }

                _fromPostionToLookatRation = value;
                OnPropertyChanged(nameof(FromPostionToLookatRation));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ClipInfo()
        {
            _fromPostionToLookatRation = .2f;
        }
    }
}
