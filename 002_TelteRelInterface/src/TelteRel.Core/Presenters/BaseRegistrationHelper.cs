using System.Collections.Generic;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.Presenters
{
	public class BaseRegistrationHelper
	{
		public static readonly HashSet<string> PropNamesForRedraw = new HashSet<string>
		{
			nameof(RenderData.IsVisible),
			nameof(RenderData.IsDataScaleApplicable),
			nameof(RenderData.Transform),
		};

		public static HashSet<string> MergeWithBase(HashSet<string> baseNames, params string[] names)
		{
			var merged = new HashSet<string>(baseNames);
			merged.UnionWith(names);
			return merged;
		}
	}
}
