using System;
using System.Collections.Generic;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Volumes.Processing;

namespace TelteRel.Volumes.Data
{
    public class VolumeMesh
    {
        private readonly Bounds? bounds;

        public VolumeMesh(Vector3F[] positions, Vector3F[] textureCoordinates, int[] indices)
        {
            if (positions == null)
                throw new NullReferenceException(nameof(positions));
            if (textureCoordinates == null)
                throw new NullReferenceException(nameof(textureCoordinates));
            if (indices == null)
                throw new NullReferenceException(nameof(indices));
            if (positions.Length != textureCoordinates.Length)
                throw new ArgumentException(AppConstants.UnexpectedArrayLengthsMessage);

            Positions = positions;
            TextureCoordinates = textureCoordinates;
            Indices = indices;
        }

        public VolumeMesh(Vector3F[] positions, Vector3F[] textureCoordinates, int[] indices, Bounds bounds)
            : this(positions, textureCoordinates, indices)
        {
            this.bounds = bounds;
        }

        public Vector3F[] Positions { get; }

        public Vector3F[] TextureCoordinates { get; }

        public int[] Indices { get; }

        public List<AbstractTriangleSection>[] GetSections(IEnumerable<Plane> planes)
        {
            return bounds.HasValue
                ? VolumeSectionBuilder.GetSections(Positions, TextureCoordinates, Indices, planes, bounds.Value)
                : VolumeSectionBuilder.GetSections(Positions, TextureCoordinates, Indices, planes);
        }
    }
}
