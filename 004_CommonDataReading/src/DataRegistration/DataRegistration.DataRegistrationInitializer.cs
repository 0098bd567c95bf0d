/*
 * An assembly-level ChartTypesRestration attribute points at DataRegistrationInitializer, an empty
 * class fixing its generic base to ValueChartRegisterer.
 */
using TelteRel.Core.BaseTypes;
using System.Runtime.CompilerServices;

[assembly: ChartTypesRestration(typeof(DataRegistration.DataRegistrationInitializer))]

namespace DataRegistration
{
    /// <summary>
    /// Declares no members, so all behavior comes from the generic base.
    /// </summary>
    internal class DataRegistrationInitializer : BaseForDataRegistration<ValueChartRegistration.ValueChartRegisterer>
    {
    }
}
