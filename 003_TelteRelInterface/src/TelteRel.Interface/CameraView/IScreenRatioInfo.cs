namespace TelteRel.Interface.CameraView
{
	/// <summary>
	/// Example: DpiX 144 and DpiY 96 give a ratio of 1.5.
	/// </summary>
	public interface IScreenRatioInfo
	{
		/// <summary>
		/// Returns relation of DpiX to DpiY 
		/// </summary>
		float GetScreenRatioWidthDevByHeight();
	}
}
