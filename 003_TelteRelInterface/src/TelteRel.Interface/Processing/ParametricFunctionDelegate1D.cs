/*
 * Maps one parameter u to a point in 3D.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing
{
	public delegate Vector3F ParametricFunctionDelegate1D( float u );
}
