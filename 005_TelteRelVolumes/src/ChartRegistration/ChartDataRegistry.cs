/*
 * Names ChartDataRegistry in an assembly-level ChartTypesRestration attribute and opens internals
 * to TelteRel.Tests, while the class itself only binds its base type to VolumeRenderingRegistrar.
 */
using VolumeRendering;

[assembly: TelteRel.Core.BaseTypes.ChartTypesRestration(typeof(ChartRegistration.ChartDataRegistry))]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TelteRel.Tests")]

namespace ChartRegistration
{
    internal class ChartDataRegistry : TelteRel.Core.BaseTypes.BaseForDataRegistration<VolumeRenderingRegistrar>
    {
        /// <summary>
        /// NoInlining stops the JIT from folding this empty constructor into its callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChartDataRegistry
          ()
        {
        }
    }
}
