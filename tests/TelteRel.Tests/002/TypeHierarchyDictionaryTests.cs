using TelteRel.Core.CommonInfrastructure;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Primitives;
using Xunit;

namespace TelteRel.Tests
{
	public class TypeHierarchyDictionaryTests
	{
		[Fact]
		public void LookupFindsTheValueOfTheNearestRegisteredBaseType()
		{
			var creators = new TypeHierarchyDictionary<string>(typeof(RenderData));
			Assert.False(creators.TryGetValue<Series>(out _));

			creators.AddOrUpdate<RenderData>("render data");
			Assert.True(creators.TryGetValue<Series>(out var value));
			Assert.Equal("render data", value);

			creators.AddOrUpdate<SeriesBase>("series");
			Assert.True(creators.TryGetValue<Series>(out value));
			Assert.Equal("series", value);
			Assert.True(creators.TryGetValue<RenderData>(out value));
			Assert.Equal("render data", value);

			// Registering a base type again reaches the types already looked up through it
			Assert.True(creators.TryGetValue<MultiColorSurface>(out value));
			creators.AddOrUpdate<RenderData>("other render data");
			Assert.True(creators.TryGetValue<MultiColorSurface>(out value));
			Assert.Equal("other render data", value);
			Assert.True(creators.TryGetValue<Series>(out value));
			Assert.Equal("series", value);
		}
	}
}
