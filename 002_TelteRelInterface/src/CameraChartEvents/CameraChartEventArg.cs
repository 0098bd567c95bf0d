/*
 * Converts normalized screen positions of a chart pointer event into world points for the current
 * 2D viewport or 3D camera, and carries the event's capture flag and data-scaling helpers. The
 * mapping onto the look-at plane is the base step. The plane-crossing methods build a ray from
 * that point and a camera point, then pass both to IntersectWithPlane. Camera mode and view info
 * are read from the shared ContextView on each call, so results follow the camera as it changes.
 */
using System;

using TelteRel.Interface.Data;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.Utilities;

namespace CameraChartEvents
{
    internal class CameraChartEventArg : IChartEventArg
    {
        private readonly Func<Vector2F, Vector2F> locationMapper;

        private readonly ContextView contextView;

        private readonly IScreenRatioInfo viewportRatio;

        private readonly IDataScalingOwner dataScaling;

        public bool IsCaptured { get; set; }

        /// <summary>
        /// Returns a reference to the backing field, so callers read and edit the event struct in
        /// place; assigning the result to a variable makes a copy.
        /// </summary>
        public ref InteractorEventArg InteractorEventArg => ref interactorEventArg;

        internal InteractorEventArg interactorEventArg;

        public CameraChartEventArg(Func<Vector2F, Vector2F> locationMapper, ContextView contextView, IScreenRatioInfo viewportRatio, IDataScalingOwner dataScaling)
        {
            this.locationMapper = locationMapper;
            this.contextView = contextView;
            this.viewportRatio = viewportRatio;
            this.dataScaling = dataScaling;
        }

        public ScaledViewInfo GetViewInfo() => contextView.CurrentCamera.GetViewInfo();

        /// <summary>
        /// Casts a ray through the screen point and intersects it with the given plane. In 2D or
        /// orthographic view the ray runs parallel to LookTo, starting one LookTo step behind the
        /// look-at-plane point; in perspective view it starts at the camera position. Returns null
        /// when the ray is parallel to the plane.
        /// </summary>
        public Vector3F? CrossWithPlane(Vector2F screenLocation, (Vector3F point, Vector3F normal) customPlane, out bool isTooFar)
        {
            var lookAtScreenLocation = CrossWithLookAtPlane(screenLocation);

            var viewInfo = contextView.CurrentCamera.GetViewInfo();

            var worldCameraPosition = contextView.Mode2D || contextView.Camera3D.IsOrthogonal ?
                                      lookAtScreenLocation - viewInfo.LookTo :
                                      viewInfo.Position;

            return IntersectWithPlane(worldCameraPosition,
                                      lookAtScreenLocation, 
                                      customPlane.point, customPlane.normal, out isTooFar);
        }

        /// <summary>
        /// Finds where the screen ray meets the plane through lookAtPlaneOnThePoint parallel to the
        /// look-at plane, using Position minus LookAt as its normal. In 2D no intersection is
        /// computed: the screen mapping is kept and only the depth component is copied from the
        /// given point, so isTooFar is always false there.
        /// </summary>
        public Vector3F? CrossWithLookAtPlane(Vector2F screenLocation, Vector3F lookAtPlaneOnThePoint, out bool isTooFar)
        {
            if (contextView.Mode2D)
            {
                var viewport = contextView.Camera2D.GetViewport();

                var resultVector = viewport.GetCenter() + viewport.GetSizeSigned() / 2 * new Vector3F()
                {
                    [viewport.HorizontalIndex] = screenLocation.X,
                    [viewport.VerticalIndex] = screenLocation.Y
                };

                resultVector[viewport.DepthIndex] = lookAtPlaneOnThePoint[viewport.DepthIndex];

                isTooFar = false;

                return resultVector;
            }
            else
            {
                var viewInfo = ((BaseCamera)contextView.Camera3D).GetViewInfo();

                var relativeScreenLocation = CrossWithLookAtPlane(screenLocation);

                Vector3F worldCameraPosition;

                if (contextView.Camera3D.IsOrthogonal)
                {
                    worldCameraPosition = relativeScreenLocation - viewInfo.LookTo.GetNormalized();
                }
                else
                {
                    worldCameraPosition = viewInfo.Position;
                }

                return IntersectWithPlane(worldCameraPosition,
                                          relativeScreenLocation,
                                          lookAtPlaneOnThePoint, 
                                          viewInfo.Position - viewInfo.LookAt, out isTooFar);

            }
        }

        public Vector3F CrossWithLookAtPlane() => CrossWithLookAtPlane(InteractorEventArg.RelativeLocation);

        /// <summary>
        /// Maps a screen location whose axes run from -1 to 1 across the view onto the plane
        /// through the look-at point. In 2D, X = 1 lands half the signed viewport size from the
        /// center on the horizontal axis, which is the viewport edge.
        /// </summary>
        public Vector3F CrossWithLookAtPlane(Vector2F screenLocation)
        {
            Vector3F resultVector;

            if (contextView.Mode2D)
            {
                var viewport = contextView.Camera2D.GetViewport();

                resultVector = viewport.GetCenter() + viewport.GetSizeSigned() / 2 * new Vector3F()
                {
                    [viewport.HorizontalIndex] = screenLocation.X,
                    [viewport.VerticalIndex] = screenLocation.Y
                };
            }
            else
            {
                var viewInfo = ((BaseCamera)contextView.Camera3D).GetViewInfo();
                var camera = contextView.Camera3D;

                // Radius is half the visible height at the look-at distance. With the camera 10
                // units away and a vertical field of view of π/2 radians, tan(π/4) = 1 gives
                // radius 10, so Y = 0.5 lands 5 units along LookUp. X is also multiplied by the
                // width/height ratio so the horizontal extent matches the screen.
                var radius = (float)((viewInfo.Position - viewInfo.LookAt).GetLength() * Math.Tan(camera.FieldOfViewVertical / 2));

                resultVector = viewInfo.LookAt +
                               radius * screenLocation.Y * viewInfo.LookUp +
                               radius * viewportRatio.GetScreenRatioWidthDevByHeight() * screenLocation.X * viewInfo.GetLookRight();
            }

            return resultVector;
        }

        /// <summary>
        /// Scale and Unscale pass the owner's DataScales3 by reference to MathExt, using the scales
        /// current at each call.
        /// </summary>
        public Vector3F Scale(Vector3F vector)
        {
            return MathExt.Scale(vector, ref dataScaling.DataScales3);
        }

        public Vector3F Unscale(Vector3F vector)
        {
            return MathExt.Unscale(vector, ref dataScaling.DataScales3);
        }

        /// <summary>
        /// Intersects the line through linePoint1 and linePoint2 with a plane given by a point and
        /// a normal, as p = linePoint1 - (n·(linePoint1 - planePoint) / n·direction) * direction.
        /// Example: linePoint1 (0,0,10), linePoint2 (0,0,9) and the plane z = 0 give dot1 = 10 and
        /// dot2 = -1, so p = (0,0,10) + 10·(0,0,-1) = (0,0,0).
        /// </summary>
        public static Vector3F? IntersectWithPlane(Vector3F linePoint1,
                                                   Vector3F linePoint2,
                                                   Vector3F planePointOn,
                                                   Vector3F planeOrthogonalVector,
                                                   out bool isTooFar)
        {

            var lineDirection = linePoint2 - linePoint1;

            var dot1 = Vector3F.Dot(planeOrthogonalVector, linePoint1 - planePointOn);
            var dot2 = Vector3F.Dot(planeOrthogonalVector, lineDirection);

            // A zero dot2 means the line is parallel to the plane, so no single point exists.
            // isTooFar is false when the line lies in the plane (dot1 is also zero) and true when
            // it runs beside it. The comparisons are exact, so nearly parallel lines yield very
            // distant points.
            if (dot2 == 0.0)
            {
                if (dot1 == 0.0)
                {
                    isTooFar = false;
                    return default;
                }
                else
                {
                    isTooFar = true;
                    return default;
                }
            }
            else
            {
                isTooFar = false;
                return linePoint1 - dot1 / dot2 * lineDirection;
            }
        }

        /// <summary>
        /// ChartEventListener sets this flag while a drag interaction moves and clears it on mouse
        /// up.
        /// </summary>
        public void Capture() => IsCaptured = true;

        public void Release() => IsCaptured = false;

        /// <summary>
        /// Applies the mapper supplied at construction to the event's current relative location.
        /// </summary>
        public Vector2F GetMappedRelativeLocation() => locationMapper(InteractorEventArg.RelativeLocation);
    }
}
