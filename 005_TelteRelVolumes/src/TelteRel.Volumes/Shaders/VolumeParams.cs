using System;
using System.Runtime.InteropServices;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using TelteRel.Volumes.PresentationData;

namespace TelteRel.Volumes.Shaders
{
    [StructLayout(LayoutKind.Explicit, Size = 80)]
    public struct VolumeParams
    {
        [FieldOffset(0)]
        private Vector3F volumeSize;

        [FieldOffset(12)]
        private int interpolationType;

        [FieldOffset(16)]
        private Vector3F voxelSize;

        [FieldOffset(28)]
        private int samplingStepCount;

        [FieldOffset(32)]
        private float samplingStep;

        [FieldOffset(36)]
        private int isDepthTestEnabled;

        [FieldOffset(40)]
        private float valueScale;

        [FieldOffset(44)]
        private float isoValue;

        [FieldOffset(48)]
        private SharpDX.Color4 isoColor;

        [FieldOffset(64)]
        private int intersectionType;

        public static void SetupCommon(ref VolumeParams volumeParams, (int width, int height, int depth) size, VolumeInterpolationType interpolationType)
        {
            volumeParams.volumeSize = new Vector3F(size.width, size.height, size.depth);
            volumeParams.voxelSize = new Vector3F(1f / size.width, 1f / size.height, 1f / size.depth);
            volumeParams.interpolationType = (int)interpolationType;
        }

        public static void SetupDefault(ref VolumeParams volumeParams, int samplingStepCount, bool isDepthTestEnabled)
        {
            volumeParams.samplingStepCount = samplingStepCount;
            volumeParams.samplingStep = (float)Math.Sqrt(3.0) / samplingStepCount;
            volumeParams.isDepthTestEnabled = isDepthTestEnabled ? 1 : 0;
            volumeParams.valueScale = 1f;
        }

        public static void SetupValueScale(ref VolumeParams volumeParams, float valueScale)
        {
            volumeParams.valueScale = valueScale;
        }

        public static void SetupIsoRayCasting(ref VolumeParams volumeParams, float isoValue, Color4 color, IsoIntersectionType intersectionType)
        {
            volumeParams.isoValue = isoValue;
            volumeParams.isoColor = color.ToColor4();
            volumeParams.intersectionType = (int)intersectionType;
        }
    }
}
