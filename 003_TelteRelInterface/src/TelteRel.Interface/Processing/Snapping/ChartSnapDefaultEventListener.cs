/*
 * Turns chart mouse events into snapping. Each move projects the pointer to a 3D point, passes it
 * to a private SnapManager, then calls OnCursorMove. When the manager reports a change to its
 * CurrentSnapData, the listener copies that value into its own property and calls OnSnapChanged.
 * Entering the chart turns the manager on and records the cursor; leaving turns it off and clears
 * the cursor, both before the subclass hooks run. Key events do nothing, and the other mouse
 * events are left to subclasses.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;

namespace TelteRel.Interface.Processing.Snapping
{
	public abstract class ChartSnapDefaultEventListener : IEventListener
	{
		/// <summary>
		/// Created and subscribed in the constructor; its change notification is the only place
		/// CurrentSnapData is set.
		/// </summary>
		private readonly SnapManager snapManager;

	    /// <summary>
	    /// Stays null until the manager first reports a CurrentSnapData change. MouseLeave does not
	    /// reset it.
	    /// </summary>
	    protected SnapData? CurrentSnapData { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Null before the first enter or move and after MouseLeave, so hooks should check
        /// HasValue.
        /// </summary>
        protected Vector3F? CursorPosition { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

	    [MethodImpl(MethodImplOptions.NoInlining)]
		protected ChartSnapDefaultEventListener(ISnapTarget snapTarget, ISnapContext snapContext)
		{
			// Both arguments are checked before the manager is built, so a null throws
			// ArgumentNullException naming that parameter.
			snapManager = new SnapManager(snapTarget ?? throw new ArgumentNullException(nameof(snapTarget)), snapContext ?? throw new ArgumentNullException(nameof(snapContext)));
			snapManager.PropertyChanged += snapManager_PropertyChanged;
		}

	    [MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual Vector3F ProjectCursor(IChartEventArg arg)
	    {
	        // The default uses the event argument's look-at-plane crossing; override to project
	        // the pointer another way.
	        return arg.CrossWithLookAtPlane();
	    }
	    
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MouseMove(IChartEventArg arg)
		{
			// Stored before UpdateSnap, so if the manager raises its change notification during
			// the update, OnSnapChanged already sees the new cursor. OnCursorMove runs after both
			// steps.
			CursorPosition = ProjectCursor(arg);
			snapManager.UpdateSnap(CursorPosition.Value);
			OnCursorMove();
		}

		protected abstract void OnCursorMove();

		protected abstract void OnSnapChanged();

		protected abstract void OnMouseEnter(IChartEventArg arg);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MouseEnter(IChartEventArg arg)
		{
			// MouseEnter does not call UpdateSnap, so no snap is computed until the next
			// MouseMove.
			snapManager.Active = true;
			CursorPosition = ProjectCursor(arg);
			OnMouseEnter(arg);
		}

		protected abstract void OnMouseLeave(IChartEventArg arg);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MouseLeave(IChartEventArg arg)
		{
			// Deactivation and clearing the cursor come before OnMouseLeave, so the hook sees no
			// cursor position.
			snapManager.Active = false;
			CursorPosition = null;
			OnMouseLeave(arg);
		}

		public abstract void MouseDown(IChartEventArg arg);
		
		public abstract void MouseUp(IChartEventArg arg);
		
		public abstract void MouseDoubleClick(IChartEventArg arg);
		
		public abstract void MouseWheel(IChartEventArg arg);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void KeyDown(IChartEventArg arg) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void KeyUp(IChartEventArg arg) { }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void snapManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Notifications for any other manager property are ignored.
			if (e.PropertyName == nameof(SnapManager.CurrentSnapData))
			{
                CurrentSnapData = snapManager.CurrentSnapData;
				OnSnapChanged();
			}
		}
	}
}
