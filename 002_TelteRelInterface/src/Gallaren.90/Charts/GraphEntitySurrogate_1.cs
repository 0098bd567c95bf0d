using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.Concurrent;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.Shaders.Input;
using TelteRel.Core.DirectX.InputValues;
using TelteRel.Core.DirectX.RenderStates;
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.BatchingRendering;

using TelteRel.Core.DirectX.DataWrappers;
using TelteRel.Core.DirectX.Drawing;
using TelteRel.Core.DirectX.DrawTypes;
using TelteRel.Core.DirectX.Fsd;
using TelteRel.Core.DirectX.MemoryManagement;
using TelteRel.Core.DirectX.Observers;
using TelteRel.Core.DirectX.Ppll;
using TelteRel.Core.DirectX.Resources;
using TelteRel.Core.DirectX.Shaders;
using TelteRel.Core.DirectX.Shaders.Dispacthers;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Primitives;
using TelteRel.Core.RenderStateTransiter;

using TelteRel.Interface;
using TelteRel.Interface.Abstractions;
using TelteRel.Interface.Data;
using TelteRel.Interface.Drawing;
using TelteRel.Interface.Utilities;
using TelteRel.Interface.PresentationData;

using SharpDX;
using SharpDX.IO;
using SharpDX.Mathematics.Interop;
using SharpDX.Direct3D11;
using SharpDX.Direct3D;
using SharpDX.DXGI;

using DataPolygon = TelteRel.Interface.PresentationData.Polygon;
namespace RedrawRegistration
{
    internal class RedrawRegistry : BaseRegistrationHelper
    {
        public static readonly HashSet<string> RedrawPropertyNames;

        static RedrawRegistry() => RedrawPropertyNames = MergeWithBase(PropNamesForRedraw, "ShowAlternate", "Bounds");
    }
}
