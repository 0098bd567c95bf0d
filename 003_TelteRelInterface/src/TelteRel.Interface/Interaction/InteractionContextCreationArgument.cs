using TelteRel.Interface.CameraView;

namespace TelteRel.Interface.Interaction
{
	public class InteractionContextCreationArgument
	{
		public readonly ContextView ContextView;

		public readonly SelectionRectangle SelectionRectangle;

		public readonly IScreenRatioInfo ScreenRatioInfo;

		public readonly IDataScalingOwner DataScaling;

		public InteractionContextCreationArgument( ContextView contextView, SelectionRectangle selectionRectangle, IScreenRatioInfo screenRatioInfo, IDataScalingOwner dataScaling )
		{
			ContextView = contextView;
			SelectionRectangle = selectionRectangle;
			ScreenRatioInfo = screenRatioInfo;
			DataScaling = dataScaling;
		}
	}
}
