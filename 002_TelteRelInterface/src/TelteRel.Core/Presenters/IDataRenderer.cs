using System;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.RenderingCommon;

namespace TelteRel.Core.Presenters
{
	public interface IDataRenderer : ITranslucentRenderer, IDisposable
	{
		void RenderOpaque(DrawCallInfo drawCallInfo);

		void RenderPickmap(DrawCallInfo drawCallInfo);
	}
}
