namespace Data.PointSurrogates
{
    using System;
    using TelteRel.Core.BaseTypes.BaseDataTypes;
    using TelteRel.Core.CommonInfrastructure;
    using TelteRel.Core.DirectX.Utils;
    using TelteRel.Interface.PresentationData;
    using SharpDX.Direct3D11;
    using Registration.SurrogateRedraw;

    internal class PointsSurrogate : BaseDataSurrogate<SingleColorPoints>
    {
        private (bool HasValidData, VertexBufferBinding Bindings) colorBinding;

        public PointsSurrogate(SingleColorPoints points, SurrogateCreationArg creationArg) : base(points, creationArg)
        {
            colorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.Color);
        }

        public void InvalidateColorBuffer()
        {
            colorBinding.HasValidData = false;
        }

        public VertexBufferBinding GetColorBinding()
        {
            if (!colorBinding.HasValidData)
            {
                SharpdxExt.UpdateVbbColor(Context, ref colorBinding, Data.Color);
            }

            return colorBinding.Bindings;
        }

        protected override IDisposable CreateTracker(SingleColorPoints points)
        {
            return new SurrogateTracker<PointsSurrogate, SingleColorPoints>(this, SurrogateRegistration.ResetHandlers);
        }

        protected override void OnDisposing()
        {
            base.OnDisposing();
            colorBinding.Bindings.Buffer.Dispose();
        }
    }
}
