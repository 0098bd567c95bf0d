/*
 * Computes per-vertex normals for an indexed triangle mesh by adding each triangle's unit face
 * normal into the output entries of its three vertices, so a shared vertex ends with the sum over
 * its faces. GetSmoothNormals validates its inputs and then runs the face loop on the calling
 * thread or across Parallel.For workers. The parallel path guards each output entry with a
 * per-vertex spin lock, because faces in different workers can share a vertex. Output entries are
 * only added to, so values already in a caller's array carry into the result.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;

using TelteRel.Interface.Utilities;
using TelteRel.Interface.Data;


namespace TelteRel.Interface.Processing {
  public static class NormalProcessor {
    /// <summary>
    /// Threshold on the number of positions, not faces, below which the output-array overload stays
    /// on the calling thread.
    /// </summary>
    private const int SinglethreadedWork = 20000;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3F GetNormal(Vector3F v1, Vector3F v2, Vector3F v3) {
      // Unnormalized cross of the edges from v2 to v1 and from v2 to v3; swapping v1 and v3 flips
      // its direction.
      return (v1 - v2).Cross(v3 - v2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void GetSmoothNormals(Vector3F[] positions, Int32[] indices, Vector3F[] output) {
      CheckVertexArray(positions);
      CheckVertexArray(output);
      CheckIndexArray(indices);

      // output is indexed by the same vertex indices as positions, so it needs at least as many
      // entries.
      if (positions.Length > output.Length) {
        throw new Exception(Messages.Equals_OutputIsSmallerThanVertex);
      }

      if (positions.Length < NormalProcessor.SinglethreadedWork) {
        CalculateSinglethreaded(positions, indices, output);
        return;
      }

      CalculateMultithreaded(positions, indices, output);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3F[] GetSmoothNormals(Vector3F[] positions, Int32[] indices) {
      CheckVertexArray(positions);
      CheckIndexArray(indices);

      Vector3F[] output = new Vector3F[positions.Length];

      // The new array starts zeroed, so each entry is exactly the sum of its faces' unit normals;
      // this overload never takes the parallel path.
      CalculateSinglethreaded(positions, indices, output);
      return output;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CalculateSinglethreaded(Vector3F[] posArray, Int32[] indices, Vector3F[] normalArray) {
      // Each face uses three consecutive indices, so 9 indices give 3 faces starting at offsets 0,
      // 3 and 6; index values are not range-checked and one past positions throws here.
      int faceCount = indices.Length / 3;

      for (int i = 0; i < faceCount; i++) {
        int fourTimesI = i * 3;

        int index0 = indices[fourTimesI];
        int index1 = indices[fourTimesI + 1];
        int index2 = indices[fourTimesI + 2];

        Vector3F p0 = posArray[index0];
        Vector3F p1 = posArray[index1];
        Vector3F p2 = posArray[index2];

        // Normalizing before adding gives every face the same weight whatever its area.
        Vector3F normal = (Vector3F.Cross(p1 - p0, p2 - p0)).GetNormalized();

        normalArray[index0] += normal;
        normalArray[index1] += normal;
        normalArray[index2] += normal;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CalculateMultithreaded(Vector3F[] posArray, Int32[] indices, Vector3F[] normalArray) {
      int[] lockArray = new int[normalArray.Length];
      int faceCount = indices.Length / 3;
      int processors = Environment.ProcessorCount;

      Parallel.For(0, processors, x => {
        // Worker x takes a contiguous block of faces starting at x * count, and the last block is
        // clipped to faceCount by the Math.Min below.
        int count = MathExt.GetBiggerOrEqualMultiplier(faceCount, processors);
        int from = x * count;
        int to = Math.Min((x + 1) * count, faceCount);

        for (int i = from; i < to; i++) {
          int fourTimesI = i * 3;

          int index0 = indices[fourTimesI];
          int index1 = indices[fourTimesI + 1];
          int index2 = indices[fourTimesI + 2];

          Vector3F p0 = posArray[index0];
          Vector3F p1 = posArray[index1];
          Vector3F p2 = posArray[index2];

          Vector3F normal = (Vector3F.Cross(p1 - p0, p2 - p0)).GetNormalized();

          SetNormalSecure(index0, normal);
          SetNormalSecure(index1, normal);
          SetNormalSecure(index2, normal);
        }
      });

      // Spins until it flips the vertex's slot from 0 to 1, adds, then resets the slot to 0, so
      // two workers adding into one vertex cannot lose an update.
      void SetNormalSecure(int id, Vector3F normal) {
        while (Interlocked.CompareExchange(ref lockArray[id], 1, 0) != 0);
        normalArray[id] += normal;
        Interlocked.Exchange(ref lockArray[id], 0);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CheckIndexArray(int[] a) {
      if (a == null) {
        throw new NullReferenceException(Messages.Equals_IndicesPassedAsNull);
      }

      if (a.Length == 0) {
        throw new Exception(Messages.Equals_IndicesPassedAsEmptyArray);
      }

      // For example, 10 indices would leave a partial triangle and are rejected.
      if (a.Length % 3 != 0) {
        throw new Exception(Messages.Equals_IndicesPassedArrayLengthMod3Unequal);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CheckVertexArray(Vector3F[] a) {
      if (a == null) {
        throw new NullReferenceException(Messages.Equals_VertexArrayIsNull);
      }

      if (a.Length == 0) {
        throw new Exception(Messages.Equals_VertexArrayIsEmpty);
      }
    }
  }
}
