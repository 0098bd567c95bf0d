/*
 * Defines two exception types that only pass a message, and optionally an inner exception, on to
 * the base Exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.BaseTypes.Exceptions
{
  public class UnexpectedException : Exception
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public UnexpectedException(string message)
      : base(message)
    {}
  }

  public class HardwareNotSupportedChartException : Exception
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public HardwareNotSupportedChartException(string message)
      : base(message)
    {}

    /// <summary>
    /// Keeps the underlying failure as InnerException, so its type and stack survive the wrap.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public HardwareNotSupportedChartException(string message, Exception innerException) 
      : base(message, innerException)
    {}
  }
}
