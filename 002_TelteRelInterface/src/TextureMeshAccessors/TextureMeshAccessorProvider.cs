using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Geometry;

namespace TextureMeshAccessors
{
    internal class TextureMeshAccessorProvider : TextureMesh
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextureMeshAccessorProvider()
            : base((Vector3F[])null, (Vector2F[])null, (int[])null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Func<TextureMesh, (Vector3F[] b, Vector2F[] e, int[] o)> GetAccessor()
        {
            return TextureMesh.Accessor;
        }
    }
}
