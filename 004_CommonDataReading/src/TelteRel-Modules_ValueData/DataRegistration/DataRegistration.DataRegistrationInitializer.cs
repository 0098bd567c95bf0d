using TelteRel.Core.BaseTypes;
using TelteRel.Interface.DataModel;
using System.Runtime.CompilerServices;

namespace DataRegistration
{
    internal class DataRegistrationInitializer : BaseForDataRegistration<ValueChartRegistration.ValueChartRegisterer>
    {
    }
}
