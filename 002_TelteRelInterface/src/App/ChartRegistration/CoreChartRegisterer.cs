using TelteRel.Core.BaseTypes;
using TelteRel.Core.CommonInfrastructure;

namespace App.ChartRegistration
{
	internal class CoreChartRegisterer : Registerer
	{
		public override void Register(RegisterDependantAssembley registrationHelper)
		{
			ChartRegistrar.Register();
		}
	}
}
