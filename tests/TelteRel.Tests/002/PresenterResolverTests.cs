using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.PresentationData.BaseTypes;
using Xunit;

namespace TelteRel.Tests
{
	public class PresenterResolverTests
	{
		private class BaseTestData : RenderData
		{
		}

		private class DerivedTestData : BaseTestData
		{
		}

		private class TestPresenter : IPresenter
		{
			public readonly RenderData RenderData;

			public TestPresenter(RenderData renderData)
			{
				RenderData = renderData;
			}

			public void RenderOpaque(DrawCallInfo drawCallInfo, ITranslucentRendererRegistrar translucentRendererRegistrar)
			{
			}

			public void RenderPickmap(DrawCallInfo drawCallInfo)
			{
			}

			public void SetParentTransform()
			{
			}

			public void Dispose()
			{
			}
		}

		[Fact]
		public void PresenterOfDerivedDataIsCreatedByTheCreatorOfItsBaseType()
		{
			PresenterResolver.RegisterPresenterCreator<BaseTestData>((data, arg, parent) => new TestPresenter(data));
			var derived = new DerivedTestData();

			var presenter = PresenterResolver.GetPresenter(derived, null, null);

			Assert.Same(derived, Assert.IsType<TestPresenter>(presenter).RenderData);
		}
	}
}
