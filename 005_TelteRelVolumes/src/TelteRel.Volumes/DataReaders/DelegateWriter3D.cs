/*
 * Turns a caller's action into an IDataWriter3D; Write just forwards the resource writer to it,
 * and a null action fails at construction.
 */
using System;

namespace TelteRel.Volumes.DataReaders
{
    public class DelegateWriter3D : IDataWriter3D
    {
        private readonly Action<IResourceWriter3D> action;
        public DelegateWriter3D(Action<IResourceWriter3D> action)
        {
            this.action = action ?? throw new NullReferenceException(nameof(action));
        }

        public void Write(IResourceWriter3D dataWriter)
        {
            action.Invoke(dataWriter);
        }
    }
}
