using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;
using TelteRel.Interface.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Processing.Sections
{
    public static class TriangleSectionHelperBase
    {
        /// <summary>
        /// Runs sectionsComputer on the selected positions only and puts its results back in place.
        /// Every other slot keeps an empty list. Example: with 5 sections and filteredSections
        /// [1,3], the computer gets 2 items, out2[0] goes to res[1] and out2[1] goes to res[3].
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static List<AbstractTriangleSection>[] ComputeFilteredSections<TIntersector>
            (Func<TIntersector[], List<AbstractTriangleSection>[]> sectionsComputer,
             IEnumerable<TIntersector> sections,
             List<int> filteredSections)
        {
            var res = new List<AbstractTriangleSection>[sections.Count ()];
            for (int i = 0; i < res.Length; i++)
                res[i] = new List<AbstractTriangleSection> ();

            // Nothing selected: sectionsComputer is never called.
            if (filteredSections.Count == 0)
                return res;

            var filteredIntersections = new TIntersector[filteredSections.Count];
            for (int i = 0; i < filteredIntersections.Length; i++)
                filteredIntersections[i] = sections.ElementAt (filteredSections[i]);

            var out2 = sectionsComputer (filteredIntersections);
            // out2 must hold one list per filtered item, in the same order. A longer out2 runs
            // past filteredSections.
            for (int i = 0; i < out2.Length; i++)
                res[filteredSections[i]] = out2[i];
            return res;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public static List<Vector3F>[] ConvertSectionsToVector3FLines (List<AbstractTriangleSection>[] sections) {
            return ConvertSectionsToLines<Vector3F, Vector3F> (DefaultVertexPositionAccessor<Vector3F>.Instance, sections);
        }

        /// <summary>
        /// Turns each list of segment sections into consecutive position pairs (Point1, Point2), so
        /// every result[i] has an even count. Vertex and whole-triangle sections, and segments of
        /// another vertex type, add nothing.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static List<TPosition>[] ConvertSectionsToLines<TVertex, TPosition> (IVertexPositionAccessor<TVertex, TPosition> traits, List<AbstractTriangleSection>[] sections) where TVertex : struct
                                                                                                                                                               where TPosition : struct {

            var result = new List<TPosition>[sections.Length];

            // Each iteration writes only result[index], so no two blocks share a list.
            TaskProcessingExt.Process (sections.Length, 1, (blockIndex, start, block_size) => {
                for (int index = start; index < start + block_size; index++) {
                    result[index] = new List<TPosition> ();

                    foreach (var section in sections[index]) {
                        var sec = section as AbstractTriangleSegmentSection<TVertex>;
                        if (sec != null) {
                            void Save (TVertex point) {
                                traits.GetPosition (in point, out var vector);
                                result[index].Add (vector);
                            }

                            Save (sec.Point1);
                            Save (sec.Point2);
                        }
                    }
                }
            });

            return result;
        }

        /// <summary>
        /// Asks the builder for one section per (primitive, intersector) pair. result[k] collects
        /// the non-null ones for intersector k. Task i maps to primitive i % primitiveCount and
        /// intersector i / primitiveCount. Example: with 4 primitives, task 9 is primitive 1 of
        /// intersector 2.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static List<AbstractTriangleSection>[] GetSections<TIntersector> (IEnumerable<TIntersector> sections, ITriangleSectionBuilder<TIntersector> triangleSectionBuilder) where TIntersector : struct {
            var primitiveCount = triangleSectionBuilder.PrimitiveCount;
            var sectionsCount = sections.Count ();
            // With zero primitives or zero sections this is 0, so no loop runs and nothing is
            // divided by primitiveCount.
            var tasksCount = primitiveCount * sectionsCount;

            var result = new List<AbstractTriangleSection>[sectionsCount];
            for (int i = 0; i < result.Length; i++)
                result[i] = new List<AbstractTriangleSection> ();

            if (TaskProcessingExt.NeedsSplit (tasksCount, 10000)) {
                var blocks = TaskProcessingExt.MakeRanges (tasksCount);
                // One list per block, so concurrent blocks never append to a shared list. They are
                // merged after processing.
                var blockSections = new List<SectionEntry>[blocks.Length];
                for (int i = 0; i < blockSections.Length; i++)
                    blockSections[i] = new List<SectionEntry> ();

                TaskProcessingExt.Process (blocks, (blockIndex, start, block_size) => {
                    for (int i = start; i < start + block_size; i++) {
                        var j = i % primitiveCount;
                        var k = i / primitiveCount;

                        // ElementAt on a sequence that is not an IList walks it from the start for
                        // every task.
                        var section = triangleSectionBuilder.GetSection (j, sections.ElementAt<TIntersector> (k));
                        if (section != null)
                            blockSections[blockIndex].Add (new SectionEntry (section, k));
                    }
                });

                // Entries are appended block by block, and in task order within each block.
                foreach (var block in blockSections) {
                    foreach (var entry in block)
                        result[entry.Index].Add (entry.Section);
                }
            }
            else {
                // Small workloads run on the calling thread and add straight into result.
                void SetStart (int start, int block_size) {
                    void CheckSection (AbstractTriangleSection section, int index) {
                        if (section != null) {
                            result[index].Add (section);
                        }
                    }

                    for (int i = start; i < start + block_size; i++) {
                        var j = i % primitiveCount;
                        var k = i / primitiveCount;

                        CheckSection (triangleSectionBuilder.GetSection (j, sections.ElementAt<TIntersector> (k)), k);
                    }
                }

                SetStart (0, tasksCount);

            }
            return result;
        }

        /// <summary>
        /// Carries a section together with its intersector index until the per-block lists are
        /// merged.
        /// </summary>
        private struct SectionEntry
        {
            public readonly AbstractTriangleSection Section;
            public readonly int Index;

            [MethodImpl (MethodImplOptions.NoInlining)]
            public SectionEntry (AbstractTriangleSection section, int index) {
                Section = section;
                Index = index;
            }
        }
    }
}
