namespace TelteRel.ClientHelper
{
	public class RegisterStorageInfo
	{
		public string Key { get; set; }

		public Product Product { get; set; }
	}
}
