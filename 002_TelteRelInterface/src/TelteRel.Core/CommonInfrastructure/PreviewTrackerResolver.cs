/*
 * Picks a preview tracker factory by the runtime type of the render data. RegisterCreator stores a
 * typed creator, and GetPreviewTracker looks it up through the type hierarchy, so a subtype uses
 * its nearest registered base type's creator, and one with none up to RenderData gets an
 * EmptyPreviewTracker.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.Legend.Previews.Trackers;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.CommonInfrastructure
{
	public static class PreviewTrackerResolver
	{
		private static readonly TypeHierarchyDictionary<PreviewTrackerCreator> PreviewTrackerCreatorMap = new TypeHierarchyDictionary<PreviewTrackerCreator>(typeof(RenderData), PreviewTrackerResolver.CreateEmptyPreview);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static BasePreviewTracker CreateEmptyPreview(RenderData data, IColorMapOwner chart)
		{
			return new EmptyPreviewTracker();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BasePreviewTracker GetPreviewTracker(RenderData data, IColorMapOwner chart)
		{
			if (!PreviewTrackerResolver.PreviewTrackerCreatorMap.TryGetValue(data.GetType(), out PreviewTrackerCreator creator))
			{
				return CreateEmptyPreview(data, chart);
			}
				
			return creator(data, chart);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RegisterCreator<TData>(PreviewTrackerCreator<TData> creator)
			where TData : RenderData
		{
			// The cast back to TData holds because this entry is only reached for TData or types
			// derived from it.
			PreviewTrackerResolver.PreviewTrackerCreatorMap.AddOrUpdate<TData>((data, chart) => creator((TData) data, chart));
		}
	}
}
