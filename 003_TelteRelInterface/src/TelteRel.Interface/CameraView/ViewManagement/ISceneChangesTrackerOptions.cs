namespace TelteRel.Interface.CameraView.ViewManagement
{
	public interface ISceneChangesTrackerOptions
	{
		bool ResetOnDataSourceChanged { get; }
		bool ResetOnCollectionChanged { get; }
		bool ResetOnDataChanged { get; }
	}
}
