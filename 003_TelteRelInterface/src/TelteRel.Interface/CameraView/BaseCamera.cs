using TelteRel.Interface.Data;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.CameraView
{
    /// <summary>
    /// Derived cameras return ScaledViewInfo by ref, so callers writing through GetViewInfo change
    /// the referenced storage in place, not a copy.
    /// </summary>
    public abstract class BaseCamera
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this constructor into derived constructors, so it
        /// always runs as its own call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BaseCamera()
        {
        }

        /// <summary>
        /// Returns <see cref="ScaledViewInfo"/> of the camera. The implementing type must not return <see cref="ScaledViewInfo"/> as a member, but as a reference.
        /// </summary>
        /// <returns></returns>
        public abstract ref ScaledViewInfo GetViewInfo();

        /// <summary>
        /// Gets a transformation matrix from the desired view, which depends on the current scaling, to GPU normalization space.
        /// </summary>
        /// <param name="screenRatioWDevByH"></param>
        /// <param name="bounds"></param>
        /// <param name="viewTransform"></param>
        /// <param name="normalTransform"></param>
        /// <param name="nearPlane"></param>
        /// <param name="farPlane"></param>
        public abstract void GetTransform(float screenRatioWDevByH, ref Bounds bounds, out Matrix4F viewTransform, ref Matrix4F normalTransform, out float nearPlane, out float farPlane);
    }
}
