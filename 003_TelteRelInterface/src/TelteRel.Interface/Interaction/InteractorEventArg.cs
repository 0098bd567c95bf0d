using TelteRel.Interface.Data;

namespace TelteRel.Interface.Interaction
{
	public struct InteractorEventArg
	{
		public readonly Vector2F RelativeLocation;

		public readonly Vector2Int PixelLocation;

		public readonly MouseMask MouseMask;

		public readonly KeyboardMask KeyboardMask;

		public readonly bool IsCursorOnChart;

		public CursorType CursorType;

		public int WheelDelta;

		public bool IsHandled { get; private set; }

		public Hotkeys Hotkeys => new Hotkeys( MouseMask, KeyboardMask );

		public InteractorEventArg( Vector2F relativeLocation, Vector2Int pixelLocation, MouseMask mouseMask, KeyboardMask keyboardMask, bool isCursorOnChart )
		{
			RelativeLocation = relativeLocation;
			PixelLocation = pixelLocation;
			MouseMask = mouseMask;
			KeyboardMask = keyboardMask;
			IsCursorOnChart = isCursorOnChart;
		}

		public void HandleEvent()
		{
			IsHandled = true;
		}
	}
}
