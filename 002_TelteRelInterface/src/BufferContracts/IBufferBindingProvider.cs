/*
 * Contract for types that hand out their buffer binding through an out parameter.
 */
namespace BufferContracts
{
    internal interface IBufferBindingProvider
    {
        void GetBufferBinding(out BufferBindings.BufferBinding binding);
    }
}
