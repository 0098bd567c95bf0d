using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.Concurrent;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Primitives;

using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.Utilities;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.Primitives;

using SharpDX;
using SharpDX.IO;
using SharpDX.Mathematics.Interop;
using SharpDX.Direct3D11;
using SharpDX.Direct3D;
using SharpDX.DXGI;

namespace RedrawRegistration
{
    internal class RedrawRegistry : BaseRegistrationHelper
    {
        public static readonly HashSet<string> RedrawPropertyNames;

        static RedrawRegistry() => RedrawPropertyNames = MergeWithBase(PropNamesForRedraw, nameof(BasePrimitive.PresentationType), nameof(BasePrimitive.Material));
    }
}
