/*
 * Returns the transform matrix by reference, letting callers read or change the stored value in
 * place.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Core.BaseTypes.BaseDataTypes;

public interface ITransformsSource
{
	ref Matrix4F GetTransform();
}
