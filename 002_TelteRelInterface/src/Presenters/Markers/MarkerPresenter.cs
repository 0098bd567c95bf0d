namespace Presenters.Markers
{
    using System;
    using System.ComponentModel;
    using TelteRel.Core.BaseTypes;
    using TelteRel.Core.BaseTypes.BaseDataTypes;
    using TelteRel.Core.CommonInfrastructure;
    using TelteRel.Core.DataManagement;
    using TelteRel.Core.LicenseStorage;
    using TelteRel.Core.Presenters;
    using TelteRel.Core.RenderingCommon;
    using TelteRel.Interface.CameraView;
    using TelteRel.Interface.Data;
    using TelteRel.Interface.PresentationData;
    using TelteRel.Interface.Utilities;
    using Registration.MarkerRedraw;

    internal class MarkerPresenter : IPresenter, ITransformsSource
    {
        static MarkerPresenter()
        {
            if (!LicenseStorage.Check(Types.Basic))
            {
                throw new LicenseException(typeof(MarkerPresenter), Localization.StringTable.GetString(5116));
            }
        }

        private readonly Marker marker;
        private readonly BaseRedrawTracker redrawTracker;
        private readonly IPresenter childPresenter;
        private readonly ITransformsSource parentTransforms;

        private Matrix4F transform;

        public MarkerPresenter(Marker marker, PresenterCreationArg creationArg, ParentInfo parentInfo)
        {
            this.marker = marker;

            parentTransforms = parentInfo.TransformsSource;

            redrawTracker = new BaseRedrawTracker(marker, MarkerRegistration.MarkerRedrawProperties, creationArg.PresentationTracker);

            childPresenter = PresenterResolver.GetPresenter(marker.RenderData, creationArg, new ParentInfo(this, null));
        }

        public void Dispose()
        {
            redrawTracker.Dispose();
            childPresenter.Dispose();
        }

        public void RenderOpaque(DrawCallInfo drawInfo, ITranslucentRendererRegistrar registrar)
        {
            if (marker.IsVisible)
            {
                UpdateTransform(drawInfo);
                childPresenter.RenderOpaque(drawInfo, registrar);
            }
        }

        public void RenderPickmap(DrawCallInfo drawInfo)
        {
            if (marker.IsVisible && marker.IsHitTestVisible)
            {
                UpdateTransform(drawInfo);
                childPresenter.RenderPickmap(drawInfo);
            }
        }

        public void SetParentTransform() { }

        private void UpdateTransform(DrawCallInfo drawInfo)
        {
            if (drawInfo.ContextView.Mode2D)
            {
                Matrix4F markerTransform = marker.GetTransformRef();

                if (marker.IsDataScaleApplicable)
                {
                    Vector3F scaledTranslation = markerTransform.GetTranslation().Scale(ref drawInfo.DataScales);
                    markerTransform = markerTransform.GetWithNewTranslation(scaledTranslation);
                }

                ComputeTransform2D(ref markerTransform, marker.MaxScaling, marker.PixelSize, drawInfo.PixelSize, drawInfo.ContextView.Camera2D, ref drawInfo.ViewMatrix, parentTransforms, out transform);
            }
            else
            {
                ComputeTransform3D(ref marker.GetTransformRef(), marker.MaxScaling, marker.PixelSize, drawInfo.PixelSize, drawInfo.ContextView.Camera3D, ref drawInfo.ViewMatrix, parentTransforms, out transform);
            }

            childPresenter.SetParentTransform();
        }

        public ref Matrix4F GetTransform()
        {
            return ref transform;
        }

        public static void ComputeTransform2D(ref Matrix4F markerTransform, float? maxScaling, int pixelSize, Vector2F viewPixelSize, Camera2D camera, ref Matrix4F viewMatrix, ITransformsSource parent, out Matrix4F result)
        {
            Viewport viewport = camera.GetViewport();

            (Vector2F min, Vector2F max) = viewport.GetBounds2D();

            Vector2F size = max - min;

            float halfPixels = pixelSize * 0.5f;

            float scaleX = halfPixels * viewPixelSize.X * size.X;
            float scaleY = halfPixels * viewPixelSize.Y * size.Y;

            if (maxScaling.HasValue)
            {
                float largest = Math.Max(scaleX, scaleY);

                if (largest > maxScaling.Value)
                {
                    float factor = maxScaling.Value / largest;

                    scaleX *= factor;
                    scaleY *= factor;
                }
            }

            Matrix4F scaling = Matrix4F.Scaling(new Vector3F
            {
                [viewport.HorizontalIndex] = scaleX,
                [viewport.VerticalIndex] = scaleY,
                [viewport.DepthIndex] = (scaleX + scaleY) / 2f,
            });

            if (parent != null)
            {
                result = scaling * markerTransform * parent.GetTransform();
            }
            else
            {
                result = scaling * markerTransform;
            }
        }

        private static void ComputeTransform3D(ref Matrix4F markerTransform, float? maxScaling, int pixelSize, Vector2F viewPixelSize, Camera3D camera, ref Matrix4F viewMatrix, ITransformsSource parent, out Matrix4F result)
        {
            Vector3F position = parent == null ? markerTransform.GetTranslation() : markerTransform.GetTranslation() * parent.GetTransform();

            Vector3F viewPosition = position * viewMatrix;
            Vector3F upOffset = (camera.GetViewInfo().LookUp + position) * viewMatrix - viewPosition;

            float scale = pixelSize * viewPixelSize.Y / upOffset.Y;

            if (maxScaling.HasValue)
            {
                scale = Math.Min(scale, maxScaling.Value);
            }

            Matrix4F scaling = Matrix4F.Scaling(scale, scale, scale);

            if (parent != null)
            {
                result = scaling * markerTransform * parent.GetTransform();
            }
            else
            {
                result = scaling * markerTransform;
            }
        }
    }
}
