/*
 * Per-item interaction callbacks; each mouse event arrives with its PickData and the chart event
 * argument, covering down, up, move, enter, leave, double click and wheel.
 */
namespace TelteRel.Interface.Interaction.RenderDataInteraction
{
	public interface IInteractor
	{
		void MouseDown( PickData pickData, IChartEventArg arg );
		void MouseUp( PickData pickData, IChartEventArg arg );
		void MouseMove( PickData pickData, IChartEventArg arg );
		void MouseLeave( PickData pickData, IChartEventArg arg );
		void MouseEnter( PickData pickData, IChartEventArg arg );
		void DoubleClick( PickData pickData, IChartEventArg args );
		void MouseWheel( PickData pickData, IChartEventArg arg );
	}
}
