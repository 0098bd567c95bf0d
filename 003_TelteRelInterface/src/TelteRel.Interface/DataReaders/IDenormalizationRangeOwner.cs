using System;

namespace TelteRel.Interface.DataReaders
{
	/// <summary>
	/// Exists to unscale denormalized data.
	/// </summary>
	public interface IDenormalizationRangeOwner
	{
		/// <summary>
		/// Nullable, so read HasValue first; DenormalizationRangeChanged signals a new value.
		/// </summary>
		DenormalizationRange? DenormalizationRange { get; }
		event EventHandler DenormalizationRangeChanged;
	}
}
