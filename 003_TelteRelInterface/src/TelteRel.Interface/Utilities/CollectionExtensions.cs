/*
 * Small array helpers: reading the last element, testing for null or empty, mapping into a new
 * array of the same length, and filling every slot with one value.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace TelteRel.Interface.Utilities {
    [PublicAPI]
    public static class CollectionExtensions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetLast<T>(this T[] array) {
            // An empty array has no last element, so this indexes at -1 and throws.
            return array[array.Length - 1];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNullOrEmpty<T>(this T[] array) {
            return array == null || array.Length == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TOut[] SelectFast<TIn, TOut>(this TIn[] arrayInput, Func<TIn, TOut> selector) {
            // Unlike a lazy query, this runs the selector immediately, once per element, in index
            // order.
            var arrayOutput = new TOut[arrayInput.Length];

            for (var i = 0; i < arrayInput.Length; i++) {
                arrayOutput[i] = selector(arrayInput[i]);
            }
            return arrayOutput;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Populate<T>(this T[] array, T value) {
            for (var i = 0; i < array.Length; i++) {
                array[i] = value;
            }
        }
    }
}
