/*
 * Captures a fixed snapshot of a DXGI adapter description. The snapshot holds the adapter name,
 * three memory sizes, the device id, and a flag that is set when the name equals a localized
 * string-table entry. GetMultiStringDescription turns the name and the memory sizes, converted to
 * megabytes, into multi-line text.
 */
namespace TelteRel.Core.DirectX
{
	using SharpDX.DXGI;
	using Localization;


	public readonly struct CoreDescription
	{
		public readonly string Description;

		public readonly long DedicatedVideoMemory;

		public readonly long DedicatedSystemMemory;

		public readonly long SharedSystemMemory;

		public readonly int DeviceId;

		public readonly bool IsWarp;

		internal CoreDescription(AdapterDescription adapterDescription)
		{
			Description = adapterDescription.Description;
			DedicatedVideoMemory = adapterDescription.DedicatedVideoMemory;
			DedicatedSystemMemory = adapterDescription.DedicatedSystemMemory;
			SharedSystemMemory = adapterDescription.SharedSystemMemory;
			DeviceId = adapterDescription.DeviceId;
			IsWarp = adapterDescription.Description == StringTable.GetString(6670);
		}

		public string GetMultiStringDescription()
		{
			// Each size is divided by 1024 twice with integer division, so bytes become whole
			// megabytes rounded down; for example, 2147483648 becomes 2048.
			return StringTable.GetString(6732) + Description + StringTable.GetString(6762) + System.Environment.NewLine + string.Format(StringTable.GetString(6768), DedicatedVideoMemory / 1024L / 1024L) + System.Environment.NewLine + string.Format(StringTable.GetString(6828), DedicatedSystemMemory / 1024L / 1024L) + System.Environment.NewLine + string.Format(StringTable.GetString(6890), SharedSystemMemory / 1024L / 1024L);
		}
	}
}
