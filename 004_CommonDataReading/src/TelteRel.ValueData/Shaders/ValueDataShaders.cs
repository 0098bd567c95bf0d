/*
 * Its base class BaseShaderContainer<ValueDataShaders> gives the static GetShaderByteCode lookup
 * that the adapters here call with shader paths.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.Shaders.BaseTypes;

namespace TelteRel.ValueData.Shaders
{
    public class ValueDataShaders : BaseShaderContainer<ValueDataShaders>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValueDataShaders()
        {
        }
    }
}
