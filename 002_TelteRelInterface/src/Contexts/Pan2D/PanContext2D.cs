/*
 * Pans the 2D view by the pointer's step between successive moves, handing each step to
 * MoveViewport. StarProcessing stores the press point and, when exactly one of its components lies
 * outside -1..1, sets flippedOn so later steps keep a single direction. StopWork marks the stop
 * event handled once a move has occurred.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.CameraView.ViewManagement;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;

namespace Contexts.Pan2D
{
	internal class PanContext2D : IInteractionContext
	{
		private readonly ContextView contextView;

		private int? flippedOn;

		private bool wasRelease;

		private Vector2F previousLocation;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PanContext2D(ContextView contextView)
		{
			this.contextView = contextView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StarProcessing(InteractorEventArg arg)
		{
			previousLocation = arg.RelativeLocation;
			if (Math.Abs(previousLocation.Y) > 1f != Math.Abs(previousLocation.X) > 1f)
			{
				flippedOn = ((Math.Abs(previousLocation.X) > 1f) ? new int?(0) : new int?(1));
			}
			else
			{
				flippedOn = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopWork(IChartEventArg arg)
		{
			if (wasRelease)
			{
				arg.InteractorEventArg.HandleEvent();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Move(IChartEventArg arg)
		{
			wasRelease = true;
			// Previous minus current, so moving from (0.5, 0.5) to (0.4, 0.3) yields (0.1, 0.2).
			Vector2F vector2F = previousLocation - arg.InteractorEventArg.RelativeLocation;
			if (flippedOn.HasValue)
			{
				// flippedOn 1 (press outside on Y only) keeps only X; flippedOn 0 (press outside
				// on X only) keeps only Y.
				vector2F = ((flippedOn.Value != 0) ? new Vector2F(vector2F.X, 0f) : new Vector2F(0f, vector2F.Y));
			}
			previousLocation = arg.InteractorEventArg.RelativeLocation;
			(contextView.ViewManager2D as IDefaultInteractionController)?.MoveViewport(in vector2F);
		}
	}
}
