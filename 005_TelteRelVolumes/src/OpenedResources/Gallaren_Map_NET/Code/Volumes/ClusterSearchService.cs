using VolumeRendering;

[assembly: TelteRel.Core.BaseTypes.ChartTypesRestration(typeof(ChartRegistration.ChartDataRegistry))]

namespace ChartRegistration
{
    internal class ChartDataRegistry : TelteRel.Core.BaseTypes.BaseForDataRegistration<VolumeRenderingRegistrar>
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChartDataRegistry
          ()
        {
        }
    }
}
