/*
 * Base class that must be given a PackageReader when constructed.
 */
namespace TelteRel.Core.Shaders.BaseTypes
{
	#region Using

	using PackageTool;

	#endregion

	public class PackageOwner
	{
		protected internal readonly PackageReader PackageReader;


		/// <summary>
		/// A null reader throws NullReferenceException with the parameter name.
		/// </summary>
		protected PackageOwner(PackageReader packageReader) => PackageReader = packageReader ?? throw new System.NullReferenceException(nameof(packageReader));

	}
}
