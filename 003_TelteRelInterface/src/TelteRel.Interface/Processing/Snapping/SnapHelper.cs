/*
 * Feeds an array of points into a snap context one by one, tagging each SnapData with its owner
 * and its absolute array index. Large arrays are handed to SnapParallelHelper in chunks, and small
 * ones are looped on the calling thread.
 */
namespace TelteRel.Interface.Processing.Snapping {
    using System;
    using TelteRel.Interface.Data;
    using System.Runtime.CompilerServices;

    public static class SnapHelper {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExtractPoints(Vector3F[] snapPoints, object owner, ISnapContext context) {
            if(snapPoints == null) { return; }
            ExtractPoints(snapPoints, owner, 0, snapPoints.Length, context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExtractPoints(Vector3F[] snapPoints, object owner, int index, int count, ISnapContext context) {
            if(snapPoints == null || count <= 0) { return; }

            // The split is chosen from the whole array's length compared against 250 per
            // processor; with 4 processors the cutoff is 1000 elements.
            if(snapPoints.Length >= 250 * Environment.ProcessorCount) {
                SnapParallelHelper.Process(count, Environment.ProcessorCount, context, new SnapParallelProcessor((s, processed, currentCount, c) => {
                    ProcessData(processed, currentCount, c);
                }));
            } else {
                ProcessData(0, count, context);
            }

            void ProcessData(int processed, int currentCount, ISnapContext ctx) {
                // Offsets are relative to index, so a chunk with processed 10 and currentCount 5
                // covers index+10 through index+14.
                for (var i = index + processed; i < index + processed + currentCount; ++i) {
                    ctx.SubmitPoint(new SnapData(snapPoints[i], owner, i));
                }
            }
        }
    }
}
