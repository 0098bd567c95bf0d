using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.PresentationData
{
	public class TriangleContoursRenderData : CompositeRenderData
	{
		private IContoursOwner contoursSource;

		private ITriangleContoursProvider dataSource;

		private float pickingAdditionalThickness;

		public IContoursOwner ContoursSource
		{
			get => contoursSource;
			set => SetProperty(ref contoursSource, value, nameof(ContoursSource));
		}

		public ITriangleContoursProvider DataSource
		{
			get => dataSource;
			set => SetProperty(ref dataSource, value, nameof(DataSource));
		}

		public float PickingAdditionalThickness
		{
			get => pickingAdditionalThickness;
			set => SetProperty(ref pickingAdditionalThickness, value, nameof(PickingAdditionalThickness));
		}
	}
}
