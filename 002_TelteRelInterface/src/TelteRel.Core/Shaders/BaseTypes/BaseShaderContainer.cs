using PackageTool;

namespace TelteRel.Core.Shaders.BaseTypes
{
	public class BaseShaderContainer<T> : PackageOwner
		where T : BaseShaderContainer<T>, new()
	{
		private static T instance;

		protected BaseShaderContainer()
			: base(new PackageReader(typeof(T).Assembly.GetManifestResourceStream(typeof(T).Name + ".pkg")))
		{
		}

		public static byte[] GetShaderByteCode(string name)
		{
			if (instance == null)
			{
				instance = new T();
			}
			return instance.PackageReader.GetNodeData(name);
		}
	}
}
