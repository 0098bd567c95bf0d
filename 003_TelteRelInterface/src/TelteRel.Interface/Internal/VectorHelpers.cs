/*
 * Builds the rotation matrix that turns +Z onto a given direction, using an axis and an angle.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Internal
{
	internal class VectorHelpers
	{
		/// <summary>
		/// Gets the rotation from +Z axis to the specified direction
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix4F GetRotationTo(Vector3F target)
		{
			// Collinear targets get fixed answers, because their cross product with +Z is zero and
			// could not be normalised.
			if (Vector3F.IsCollinear(target, Vector3F.UnitZ))
			{
				if (target.Z < 0)
				{
					return Matrix4F.RotationAxis(Vector3F.UnitX, Math.PI);
				}
				return Matrix4F.Identity;
			}
			return Matrix4F.RotationAxis(Vector3F.Cross(Vector3F.UnitZ, target).GetNormalized(),
			                             Math.Acos(Vector3F.Dot(Vector3F.UnitZ, target.GetNormalized())));
		}
	}
}
