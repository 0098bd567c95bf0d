using System;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.Interaction
{
	public struct PickData
	{
		public readonly RenderData RenderData;

		public readonly float Index;

		public PickData( RenderData renderData, float index )
		{
			RenderData = renderData;
			Index = index;
		}

		public int GetRoundedIndex()
		{
			return (int)Math.Round( Index );
		}
	}
}
