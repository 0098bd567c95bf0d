/*
 * Exposes the owner's data source as an untyped object.
 */
namespace TelteRel.Interface.CameraView
{
	public interface IDataSourceOwner
	{
		object DataSource { get; }
	}
}
