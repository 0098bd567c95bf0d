namespace Data.PointSurrogates
{
    using System;
    using TelteRel.Core.BaseTypes.BaseDataTypes;
    using TelteRel.Core.CommonInfrastructure;
    using TelteRel.Core.DirectX.Utils;
    using TelteRel.Core.Presenters.Series;
    using TelteRel.Core.Utils.Disposing;
    using TelteRel.Interface.PresentationData;
    using SharpDX.Direct3D11;
    using Registration.SurrogateRedraw;

    internal class PointsSurrogate : BaseDataSurrogate<SingleColorPoints>
    {
        private (bool HasValidData, VertexBufferBinding Bindings) colorBinding;

        public PointsSurrogate(SingleColorPoints points, SurrogateCreationArg creationArg) : base(points, creationArg)
        {
            colorBinding = Device.CreateVbbColorValid(Data.Color);
        }

        public void InvalidateColorBuffer()
        {
            colorBinding.HasValidData = false;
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
