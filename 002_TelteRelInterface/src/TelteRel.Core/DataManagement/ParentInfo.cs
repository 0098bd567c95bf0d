using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

namespace TelteRel.Core.DataManagement
{
	public class ParentInfo
	{
		public ITransformsSource TransformsSource { get; }

		public IBoundsRegistration BoundsRegistration { get; }

		public ParentInfo(ITransformsSource transformsSource, IBoundsRegistration boundsRegistration)
		{
			TransformsSource = transformsSource;
			BoundsRegistration = boundsRegistration;
		}
	}
}
