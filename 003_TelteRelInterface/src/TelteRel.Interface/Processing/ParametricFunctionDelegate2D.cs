/*
 * Maps parameters u and v to a point in 3D.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing
{
	public delegate Vector3F ParametricFunctionDelegate2D( float u, float v );
}
