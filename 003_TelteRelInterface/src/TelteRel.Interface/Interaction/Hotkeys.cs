namespace TelteRel.Interface.Interaction
{
	public struct Hotkeys
	{
		public readonly MouseMask MouseMask;

		public readonly KeyboardMask KeyboardMask;

		public Hotkeys( MouseMask mouseMask, KeyboardMask keyboardMask )
		{
			MouseMask = mouseMask;
			KeyboardMask = keyboardMask;
		}
	}
}
