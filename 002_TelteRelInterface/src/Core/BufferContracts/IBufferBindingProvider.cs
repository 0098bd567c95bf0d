namespace BufferContracts
{
    internal interface IBufferBindingProvider
    {
        void GetBufferBinding(out pE1bTHcuxcBlayHturA.BufferBinding binding);
    }
}
