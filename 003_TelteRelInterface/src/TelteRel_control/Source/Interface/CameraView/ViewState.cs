namespace TelteRel.Interface.CameraView
{
    using System.Runtime.CompilerServices;

    public struct ViewState
    {
        internal bool isMode2D;
        internal Camera2D.tBEYOyhQqbZMvhcnQYD camera2DState;
        internal Camera3D.us7asghJYnIteGu1wo8 camera3DState;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewState(ContextView view)
        {
            this.isMode2D = view.Mode2D;
            if (this.isMode2D)
            {
                this.camera2DState = new Camera2D.tBEYOyhQqbZMvhcnQYD(view.Camera2D);
                this.camera3DState = default;
            }
            else
            {
                this.camera2DState = default;
                this.camera3DState = new Camera3D.us7asghJYnIteGu1wo8(view.Camera3D);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyTo(ContextView contextView)
        {
            if (this.isMode2D)
            {
                contextView.Camera2D.gHREPs7c1W(ref this.camera2DState);
            }
            else
            {
                contextView.Camera3D.nd6JEYqoB3(ref this.camera3DState);
            }
        }
    }
}
