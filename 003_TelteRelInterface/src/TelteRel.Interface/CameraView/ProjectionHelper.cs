/*
 * Builds a table once, when the type initializes, that maps every Projection2DTypes value to the
 * axis indices it shows, and serves lookups from it. The first two letters of each enum name are
 * read as the horizontal and vertical axes, and the depth axis is the one left over.
 */
namespace TelteRel.Interface.CameraView
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public static class ProjectionHelper
    {
        private static readonly Dictionary<Projection2DTypes, Projection2DInfo> projectionDict = CreateProjectionDict();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<Projection2DTypes, Projection2DInfo> CreateProjectionDict()
        {
            var dict = new Dictionary<Projection2DTypes, Projection2DInfo>();
            foreach (var value in Enum.GetValues(typeof(Projection2DTypes)))
            {
                var name = value.ToString();
                // Letters are taken as offsets from 'X', so X, Y and Z give 0, 1 and 2; a name
                // starting with Z then X gives horizontal 2 and vertical 0.
                int horizontalIndex = name[0] - 'X';
                int verticalIndex = name[1] - 'X';
                // The three indices sum to 3, so depth is the remaining axis: horizontal 2 and
                // vertical 0 leave depth 1.
                int depthIndex = 3 - horizontalIndex - verticalIndex;
                dict.Add((Projection2DTypes)value, new Projection2DInfo(horizontalIndex, verticalIndex, depthIndex));
            }

            return dict;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Projection2DInfo GetProjectionInfo(Projection2DTypes projection2DType)
        {
            // The dictionary indexer throws KeyNotFoundException for a value that has no entry,
            // such as an integer cast to the enum.
            return projectionDict[projection2DType];
        }
    }
}
