/*
 * A fixed snap result: a point plus optional owner and context objects. The shorter constructors
 * set the missing objects to null.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Snapping
{
	public struct SnapData
	{
		/// <summary>
		/// Owner and Context are compared by reference in Equals, not by their own Equals methods.
		/// </summary>
		public readonly object Owner;
		public readonly object Context;
		public readonly Vector3F Point;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public SnapData(Vector3F point)
        {
            Point = point;
            Owner = default(object);
            Context = default(object);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SnapData(Vector3F point, object owner)
        {
            Point = point;
            Owner = owner;
            Context = default(object);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SnapData(Vector3F point, object owner, object context)
		{
            Point = point;
            Owner = owner;
            Context = context;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(SnapData snapData)
        {
            // With object operands, == tests reference identity, so two owners that are equal but
            // distinct instances make the results unequal. This overload does not override
            // object.Equals(object).
            return Point == snapData.Point
                && Owner == snapData.Owner
                && Context == snapData.Context;
        }
    }
}
