using System;

using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.Concurrent;
using RedrawRegistration;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DataManagement.Entities;
using TelteRel.Core.DirectX.Observers;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Axes;
using TelteRel.Core.Geometry;
using TelteRel.Core.DataManagement.FolderItems;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.DirectX.Shaders.Input;
using TelteRel.Core.DirectX.RenderStates;
using TelteRel.Core.Presenters.TextItems;
using TelteRel.Core.Presenters.Primitives;
using TelteRel.Core.DirectX.InputValues;
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.DirectX.Shaders;
using TelteRel.Core.BatchingRendering;
using TelteRel.Core.BaseTypes.BaseInterfaces;

using TelteRel.Core.DirectX.DataWrappers;
using TelteRel.Core.DirectX.Drawing;
using TelteRel.Core.DirectX.DrawTypes;
using TelteRel.Core.DirectX.Fsd;
using TelteRel.Core.DirectX.MemoryManagement;
using TelteRel.Core.DirectX.Ppll;
using TelteRel.Core.DirectX.Resources;
using TelteRel.Core.DirectX.Shaders.Dispacthers;
using TelteRel.Core.SideEffects;
using TelteRel.Core.RenderStateTransiter;

using TelteRel.Interface;
using TelteRel.Interface.Abstractions;
using TelteRel.Interface.Data.Flags;
using TelteRel.Interface.Drawing;
using TelteRel.Interface.Utilities;
using TelteRel.Interface.Drawing.Data;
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
using TelteRel.Core.DirectX.DataWrappers.ConstantBuffers;
namespace ExtendedRedrawRegistration
{
    internal class ExtendedRedrawRegistry : RedrawRegistry
    {
        public static readonly HashSet<string> ExtendedRedrawPropertyNames;

        static ExtendedRedrawRegistry() => ExtendedRedrawPropertyNames = MergeWithBase(RedrawPropertyNames, "Info");
    }
}
