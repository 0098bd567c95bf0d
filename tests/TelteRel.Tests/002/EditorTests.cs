using System.Linq;
using TelteRel.Core.Editors;
using TelteRel.Core.Editors.Pages;
using TelteRel.Core.Editors.PropertiesItems;
using TelteRel.Interface.PresentationData.BaseTypes;
using Xunit;

namespace TelteRel.Tests
{
	public class EditorTests
	{
		[Fact]
		public void AnItemOfTheRegisteredEditorChangesTheRenderData()
		{
			EditorsRegisterer.RegisterEditorCreator<GaugeData>((gauge, chart) =>
			{
				var page = new PropertiesPage<GaugeData>(gauge, true);
				page.AddNumericProperty(item => item.Level, 0f, 10f, "Level");
				page.AddProperty(item => item.Title, "Title");
				return page;
			});
			var data = new NamedGaugeData { Name = "gauge", Level = 1f, Title = "a" };

			var description = EditorsRegisterer.GetEditorDescription(null, data);
			Assert.Equal("gauge", description.Title);
			var items = ((PropertiesPage)description.Content).Items.Cast<PropertyItem>().ToArray();
			var level = Assert.IsType<FloatNumericItem>(items[0]);
			Assert.Equal(10f, level.Max);
			Assert.IsType<StringItem>(items[1]);

			level.BindingInfo.Value = 7.5f;
			items[1].BindingInfo.Value = "b";
			Assert.Equal(7.5f, data.Level);
			Assert.Equal("b", data.Title);

			description.Cancel();
			Assert.Equal(1f, data.Level);
			Assert.Equal("a", data.Title);
		}

		public class GaugeData : RenderData
		{
			public float Level { get; set; }

			public string Title { get; set; }
		}

		public class NamedGaugeData : GaugeData
		{
		}
	}
}
