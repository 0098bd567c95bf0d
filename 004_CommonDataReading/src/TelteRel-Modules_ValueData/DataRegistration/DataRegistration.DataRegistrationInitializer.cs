using TelteRel.Core.BaseTypes;
using System.Runtime.CompilerServices;

namespace DataRegistration
{
    internal class DataRegistrationInitializer : BaseForDataRegistration<ValueChartRegistration.ValueChartRegisterer>
    {
    }
}
