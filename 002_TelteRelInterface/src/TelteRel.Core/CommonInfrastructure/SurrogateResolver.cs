/*
 * Keeps surrogate factories keyed by data type. Register wraps a typed creator in a delegate that
 * takes object, and TryGetSurrogate finds the creator for the given type or for its nearest
 * registered base class.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.CommonInfrastructure
{
	public static class SurrogateResolver
	{
		/// <summary>
		/// No key-not-found value is given here, so a type with no registered entry in its
		/// hierarchy makes TryGetSurrogate return false.
		/// </summary>
		private static readonly TypeHierarchyDictionary<Func<object, SurrogateCreationArg, IDisposable>> SurrogateInvokerDictionary = new TypeHierarchyDictionary<Func<object, SurrogateCreationArg, IDisposable>>(typeof(object));

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Register<TData>(CreateSurrogate<TData> surrogateCreator)
			where TData : class
		{
			SurrogateResolver.SurrogateInvokerDictionary.AddOrUpdate(
				typeof(TData), (data, arg) => 
					surrogateCreator((TData)data, arg)
			);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TryGetSurrogate(Type dataType, out Func<object, SurrogateCreationArg, IDisposable> surrogateCreator)
		{
			return SurrogateResolver.SurrogateInvokerDictionary.TryGetValue(dataType, out surrogateCreator);
		}
	}
}
