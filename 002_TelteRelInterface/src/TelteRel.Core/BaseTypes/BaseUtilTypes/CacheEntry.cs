using ReleaseContracts;

namespace TelteRel.Core.BaseTypes.BaseUtilTypes
{
	internal class CacheEntry<T> where T : IReleasable
	{
		public readonly T Value;

		private int referenceCount;

		public CacheEntry(T value)
		{
			Value = value;
			referenceCount = 1;
		}

		public void AddReference()
		{
			referenceCount++;
		}

		public bool RemoveReference()
		{
			referenceCount--;
			if (referenceCount > 0)
			{
				return false;
			}
			Value.Release();
			return true;
		}
	}
}
