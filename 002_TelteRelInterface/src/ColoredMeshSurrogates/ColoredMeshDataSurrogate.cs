using System;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.Presenters.Primitives;

using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;
using TelteRel.Core.DirectX.Utils;
namespace ColoredMeshSurrogates
{
    internal class ColoredMeshDataSurrogate : MeshDataSurrogate
    {
        public readonly VertexBufferBinding ColorsVbb;

        public ColoredMeshDataSurrogate(ColoredMesh data, SurrogateCreationArg surrogateCreationArg) : base(data, surrogateCreationArg)
        {
            var vector3FArray = data.Colors;
            var colors = new SharpDX.Color4[vector3FArray.Length];
            for (int index = 0; index < vector3FArray.Length; index++)
            {
                var vector3F = vector3FArray[index];
                colors[index] = new SharpDX.Color4(vector3F.X, vector3F.Y, vector3F.Z, 1);
            }

            ColorsVbb = SharpdxExt.CreateVbb(Device, colors);
        }

        protected override IDisposable CreateTracker(Mesh renderData) => EmptyTracker.Instance;

        protected override void OnDisposing()
        {
            base.OnDisposing();
            ColorsVbb.Buffer.Dispose();
        }
    }
}
