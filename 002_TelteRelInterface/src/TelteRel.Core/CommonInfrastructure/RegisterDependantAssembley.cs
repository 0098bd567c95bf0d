/*
 * Callback that takes an assembly to register and returns a bool result.
 */
using System.Reflection;

namespace TelteRel.Core.CommonInfrastructure;

public delegate bool RegisterDependantAssembley(Assembly assembly);
