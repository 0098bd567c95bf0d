using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Utilities;
using TelteRel.Interface.UtilityTypes;

namespace TelteRel.Core.DirectX.RenderTargetManagement
{
    /// <summary>
    /// Structure, that encapsulates all of the information about texture for directX rendering.
    /// </summary>
    public struct RenderTargetDescription : IEquatable<RenderTargetDescription>
    {
        /// <summary>
        /// Final output size. GetStartSize scales it by SsaaCoefficient, so a width of 1920 with a
        /// coefficient of 1.5 renders at 2880.
        /// </summary>
        public readonly int Width;

        public readonly int Height;

        /// <summary>
        /// Any value other than Off turns MSAA on.
        /// </summary>
        public readonly Multisampling Multisampling;

        /// <summary>
        /// Supersample anti-aliasing coefficient.
        /// </summary>
        public readonly float SsaaCoefficient;

        /// <summary>
        /// Default constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderTargetDescription(int width, int height, Multisampling multisampling, float ssaaCoefficient)
        {
            // No validation is done here. Zero or negative sizes and coefficients are stored as
            // given, and callers detect them through IsInvalid.
            Width = width;
            Height = height;
            Multisampling = multisampling;
            SsaaCoefficient = ssaaCoefficient;
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(RenderTargetDescription other)
        {
            // The SSAA coefficient is compared exactly as a float, so values that differ only by
            // rounding count as different descriptions.
            return Width == other.Width &&
                   Height == other.Height &&
                   Multisampling == other.Multisampling &&
                   SsaaCoefficient == other.SsaaCoefficient;
        }

        /// <summary>
        /// Get render target original rendering size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public (int, int) GetStartSize() =>
            ((Width * SsaaCoefficient).RoundToInt(),
            (Height * SsaaCoefficient).RoundToInt());

        /// <summary>
        /// Is ssaa enabled for current description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSsaaEnabled() => !SsaaCoefficient.Equals(1.0f);

        /// <summary>
        /// Is msaa enabled for current description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsMsaaEnabled() => Multisampling is not Multisampling.Off;

        /// <summary>
        /// Is render target description invalid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsInvalid() => Width <= 0 || Height <= 0 || SsaaCoefficient <= 0f;
    }
}
