using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;

namespace TelteRel.Core.BaseTypes.BaseDataTypes
{
	public abstract class BaseWithBoundsDataSurrogate<TData> : BaseDataSurrogate<TData>, IInitialBoundsCacheOwner
	{
		public InitialBoundsCache InitialBoundsCache { get; protected set; }

		protected BaseWithBoundsDataSurrogate(TData data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
		}
	}
}
