/*
 * Factory delegate producing a disposable surrogate for the given data and creation argument.
 */
using System;

namespace TelteRel.Core.CommonInfrastructure;

public delegate IDisposable CreateSurrogate<in TData>(TData data, SurrogateCreationArg surrogateCreationArg);
