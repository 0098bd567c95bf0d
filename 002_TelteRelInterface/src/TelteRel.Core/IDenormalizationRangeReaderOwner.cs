/*
 * Exposes a reader of type IDenormalizationRangeOwner through the Reader property.
 */
using TelteRel.Interface.DataReaders;

namespace TelteRel.Core;

public interface IDenormalizationRangeReaderOwner
{
	IDenormalizationRangeOwner Reader { get; }
}
