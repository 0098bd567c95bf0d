/*
 * Declares reading and writing of registration storage info, adding or removing an
 * AssemblyFolderEx entry for an application directory, and clearing storage.
 */
namespace TelteRel.ClientHelper
{
	public interface IStorage
	{
		RegisterStorageInfo GetStorageInfo();

		void SetStorageInfo(RegisterStorageInfo registerStorageInfo);

		void AddToAssemblyFolderEx(string applicationDirectory);

		void DeleteAssemblyFolderEx();

		void CleanStorage();
	}
}
