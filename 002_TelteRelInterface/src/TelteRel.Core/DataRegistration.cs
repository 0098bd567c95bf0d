/*
 * Hands out integer slots for RenderData objects so that a picked value can be turned back into
 * the object drawn with it. Freed slots form a linked free list threaded through iArray, with
 * nextPosition as its head. RegisterRenderData therefore reuses the most recently freed slot
 * first.
 */
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.Utilities;
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Core
{
    public class DataRegistration
    {
        private int[] iArray;
        private RenderData[] rdArray;

        private int nextPosition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int RegisterRenderData(RenderData renderData)
        {
            int id = iArray[nextPosition];
            // Zero marks a slot that was never used, so the next fresh slot is the one after it.
            // Slot 0 is never handed out because nextPosition starts at 1, which makes the first
            // call return 1.
            if (id == 0)
            {
                id = nextPosition + 1;
                if (iArray.Length == id)
                {
                    // Both arrays grow when the fresh id reaches the array length. For example,
                    // registering slot 99 of 100 gives id 100, and both arrays grow to 180.
                    int newCapacity = (int)(iArray.Length * 1.8f);

                    var newRDArray = new RenderData[newCapacity];
                    Array.Copy(rdArray, newRDArray, rdArray.Length);
                    rdArray = newRDArray;

                    var newIArray = new int[newCapacity];
                    Array.Copy(iArray, newIArray, iArray.Length);
                    iArray = newIArray;
                }
            }

            rdArray[nextPosition] = renderData;

            int position = nextPosition;
            nextPosition = id;
            return position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unregister(float pickValue)
        {
            int index = GetArrayIndex(pickValue);
            rdArray[index] = null;
            // The freed slot stores the previous head and then becomes the new head.
            iArray[index] = nextPosition;
            nextPosition = index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderData GetData(float pickValue)
        {
            int index = GetArrayIndex(pickValue);
            if (index < 0)
            {
                return null;
            }

            return rdArray[index];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetArrayIndex(float pickValue)
        {
            return MathExt.RoundToInt(pickValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataRegistration()
        {
            iArray = new int[100];
            rdArray = new RenderData[100];

            nextPosition = 1;
        }
    }
}
