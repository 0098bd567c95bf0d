using System;

using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.Concurrent;
using RedrawRegistration;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.Presenters.Primitives;
using TelteRel.Core.BaseTypes.BaseUtilTypes;


using TelteRel.Interface;
using TelteRel.Interface.Utilities;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.Collections;

using SharpDX;
using SharpDX.IO;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;

using Buffer = SharpDX.Direct3D11.Buffer;
using SharpDX.DirectWrite;
using TelteRel.Core.DirectX.Utils;
using Factory = SharpDX.DirectWrite.Factory;
using TextAlignment = SharpDX.DirectWrite.TextAlignment;
using System.Diagnostics.CodeAnalysis;
namespace ExtendedRedrawRegistration
{
    internal class ExtendedRedrawRegistry : RedrawRegistry
    {
        public static readonly HashSet<string> ExtendedRedrawPropertyNames;

        static ExtendedRedrawRegistry() => ExtendedRedrawPropertyNames = MergeWithBase(RedrawPropertyNames, "Info");
    }
}
