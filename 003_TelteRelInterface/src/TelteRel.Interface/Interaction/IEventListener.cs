/*
 * Listener for chart mouse and keyboard events; every callback receives an IChartEventArg for the
 * event.
 */
namespace TelteRel.Interface.Interaction
{
	public interface IEventListener
	{
		void MouseDown( IChartEventArg arg );
		void MouseUp( IChartEventArg arg );
		void MouseMove( IChartEventArg arg );
		void MouseEnter( IChartEventArg arg );
		void MouseLeave( IChartEventArg arg );
		void MouseDoubleClick( IChartEventArg arg );
		void MouseWheel( IChartEventArg arg );

		void KeyDown( IChartEventArg arg );
		void KeyUp( IChartEventArg arg );
	}
}
