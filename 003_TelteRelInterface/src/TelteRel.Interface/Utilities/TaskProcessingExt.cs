/*
 * Splits a count of work items into contiguous Range blocks, runs one Task per block, and waits
 * for all of them; it also concatenates per-block collections into one array or list.
 * Process(size, border, ...) ties these together: NeedsSplit decides whether to split, MakeRanges
 * cuts the work by processor count, and Process(ranges, ...) passes each worker its block number,
 * start and length. The flattening helpers copy the collections in array order, so the output
 * keeps the order of the blocks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace TelteRel.Interface.Utilities {
  /// <summary>
  /// A block of work covering the items from through from + count - 1.
  /// </summary>
  internal struct Range {
    public readonly Int32 from;
    public readonly Int32 count;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Range(Int32 from, Int32 count) {
      this.from = from;
      this.count = count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString() {
      return string.Format(Messages.Equals_RangeLegend, from, count);
    }
  }
}


namespace TelteRel.Interface.Utilities {
  internal static class TaskProcessingExt {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Boolean NeedsSplit(Int32 processCount, Int32 minimal) {
      // Splits only when every processor would get at least minimal items: with minimal 1000 and 8
      // processors, 8000 items split and 7999 do not.
      return processCount >= minimal * Environment.ProcessorCount;
    }

    /// <summary>
    /// The first pass sums the lengths so the result is allocated once; the second copies each
    /// array at the running offset.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T[] CreateFlatArray<T>(T[][] arrays) {
      int totalLength = 0;

      foreach (T[] array in arrays) {
        totalLength += array.Length;
      }

      T[] results = new T[totalLength];
      int destOffset = 0;

      foreach (T[] array in arrays) {
        array.CopyTo(results, destOffset);
        destOffset += array.Length;
      }

      return results;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T[] CreateFlatArray<T>(List<T>[] arrays) {
      int totalLength = 0;

      foreach (List<T> array in arrays) {
        totalLength += array.Count;
      }

      T[] results = new T[totalLength];
      int destOffset = 0;

      foreach (List<T> array in arrays) {
        array.CopyTo(results, destOffset);
        destOffset += array.Count;
      }

      return results;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<T> CreateFlatList<T>(List<T>[] arrays) {
      int totalLength = 0;

      foreach (List<T> array in arrays) {
        totalLength += array.Count;
      }

      // Capacity is preset to the total so AddRange never has to grow the list.
      List<T> results = new List<T>(totalLength);

      foreach (List<T> array in arrays) {
        results.AddRange(array);
      }

      return results;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T[] CreateFlatArray<T>(ICollection<T>[] arrays) {
      int totalLength = 0;

      foreach (ICollection<T> array in arrays) {
        totalLength += array.Count;
      }

      T[] results = new T[totalLength];
      int destOffset = 0;

      foreach (ICollection<T> array in arrays) {
        array.CopyTo(results, destOffset);
        destOffset += array.Count;
      }

      return results;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Range[] MakeRanges(int pointCount) {
      return MakeRanges(pointCount, Environment.ProcessorCount);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Range[] MakeRanges(int pointCount, int processors) {
      var results = new System.Collections.Generic.List<Range>();

      if (processors <= 0) {
        throw new Exception(Messages.Equals_InvalidNumberOfParallelProcesses);
      }

      if (pointCount <= 0) {
        throw new Exception(Messages.Equals_PointCountIsNonPlussive);
      }

      // Capping the processor count at pointCount keeps every range at least one item long.
      if (processors > pointCount) {
        processors = pointCount;
      }

      // Example: 10 points on 4 processors gives partSize 3 and ranges (0,3), (3,3), (6,3) plus
      // the remainder (9,1), while 9 points give only three ranges, so there can be fewer ranges
      // than processors.
      var partSize = (int)Math.Ceiling((double)pointCount / (double)processors);


      var cur = 0;
      var left = pointCount;

      while (left >= partSize) {
        results.Add(new Range(cur, partSize));
        cur += partSize;
        left -= (int)partSize;
      }

      if (left != 0) {
        results.Add(new Range(cur, left));
      }

      return results.ToArray();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Process(Range[] ranges, Action<int, int, int> processor) {
      if (ranges == null) {
        throw new NullReferenceException(Messages.Equals_RangesAreNull);
      }

      if (ranges.Length == 0) {
        throw new Exception(Messages.Equals_RangesAreEmpty);
      }

      if (processor == null) {
        throw new NullReferenceException(Messages.Equals_ProcessorIsNull);
      }

      var tasks = new Task[ranges.Length];
      for (int q = 0; q < tasks.Length; q++) {
        // The loop variable is shared by all iterations and may have advanced by the time a task
        // runs, so copying q gives each lambda its own block number.
        int w = q;
        tasks[w] = new Task(() => processor(w, ranges[w].from, ranges[w].count));
        tasks[w].Start();
      }

      // Blocks until every task has finished; an exception in any worker is rethrown here inside
      // an AggregateException.
      Task.WaitAll(tasks);
    }

    /// <summary> Processes a task, in multiple threads when it is large enough. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Boolean Process(int size, int border, Action<int, int, int> partialProcessor) {
      // Returns whether the work was split; otherwise partialProcessor runs once on the calling
      // thread as block 0, covering all size items from 0.
      if (NeedsSplit(size, border)) {
        Process(MakeRanges(size), partialProcessor);
        return true;
      }

      partialProcessor(0, 0, size);
      return false;
    }
  }
}
