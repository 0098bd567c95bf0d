/*
 * Takes a snapshot of a ContextView's camera state so it can be restored later. Only the camera of
 * the mode active when the snapshot is taken is saved; the other camera's field stays default.
 */
namespace TelteRel.Interface.CameraView
{
    using System.Runtime.CompilerServices;

    public struct ViewState
    {
        internal bool isMode2D;
        internal Camera2D.ProjectionTransaction camera2DState;
        internal Camera3D.FieldOfViewVerticalCameraState camera3DState;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewState(ContextView view)
        {
            this.isMode2D = view.Mode2D;
            if (this.isMode2D)
            {
                this.camera2DState = new Camera2D.ProjectionTransaction(view.Camera2D);
                this.camera3DState = default;
            }
            else
            {
                this.camera2DState = default;
                this.camera3DState = new Camera3D.FieldOfViewVerticalCameraState(view.Camera3D);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyTo(ContextView contextView)
        {
            // The branch follows the mode captured at construction, not the target view's current
            // mode, so the saved state always goes to the camera it was taken from.
            if (this.isMode2D)
            {
                contextView.Camera2D.InitProjection(ref this.camera2DState);
            }
            else
            {
                contextView.Camera3D.RestoreState(ref this.camera3DState);
            }
        }
    }
}
