/*
 * Declares the abstract Registerer, whose subclasses implement Register against a
 * RegisterDependantAssembley helper, and a generic BaseForDataRegistration that only constrains
 * its type argument to a Registerer with a parameterless constructor.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.CommonInfrastructure;

namespace TelteRel.Core.BaseTypes
{
  public abstract class Registerer
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected Registerer() { }

    #region Public API
    public abstract void Register(RegisterDependantAssembley registrationHelper);
    #endregion
  }

  public class BaseForDataRegistration<T>
    where T : Registerer, new()
  {
    #region Public API
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BaseForDataRegistration() { }

    #endregion
  }
}
