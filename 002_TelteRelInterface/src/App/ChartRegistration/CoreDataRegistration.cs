using TelteRel.Core.BaseTypes;

namespace App.ChartRegistration
{
	internal class CoreDataRegistration : BaseForDataRegistration<CoreChartRegisterer>
	{
	}
}
