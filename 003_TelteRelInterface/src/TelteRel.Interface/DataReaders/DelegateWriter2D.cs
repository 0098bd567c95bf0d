/*
 * DelegateWriter2D adapts a callback to IDataWriter2D: Write passes its resource writer straight
 * to the stored action.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.DataReaders
{
    public class DelegateWriter2D : IDataWriter2D
    {
        private readonly Action<IResourceWriter2D> action;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelegateWriter2D(Action<IResourceWriter2D> action)
        {
            // A null action fails at construction with NullReferenceException rather than later
            // inside Write.
            this.action = (action ?? throw new NullReferenceException(nameof(action)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(IResourceWriter2D dataWriter)
        {
            this.action.Invoke(dataWriter);
        }
    }
}
