/*
 * Base for drag contexts that pass each pointer move to a subclass's ProcessMotion, with
 * lastLocation holding the point from the previous event. StopWork marks the stop event handled
 * only if at least one move occurred.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;

namespace Motion.Base
{
	internal abstract class MotionContextBase : IInteractionContext
	{
		protected Vector2F lastLocation;

		protected bool moved;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StarProcessing(InteractorEventArg arg)
		{
			lastLocation = arg.RelativeLocation;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopWork(IChartEventArg arg)
		{
			if (moved)
			{
				arg.InteractorEventArg.HandleEvent();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Move(IChartEventArg arg)
		{
			moved = true;
			// Runs before lastLocation is updated so ProcessMotion sees both the previous and
			// current points; in the reverse order every step would be zero.
			ProcessMotion(arg);
			lastLocation = arg.InteractorEventArg.RelativeLocation;
		}

		protected abstract void ProcessMotion(IChartEventArg arg);
	}
}
