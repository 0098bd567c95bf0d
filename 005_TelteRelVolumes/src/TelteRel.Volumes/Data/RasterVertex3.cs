using System;
using TelteRel.Interface.Data;

namespace TelteRel.Volumes.Data
{
    public struct RasterVertex3 : IEquatable<RasterVertex3>
    {
        public Vector3F Position;

        public Vector3F TextureCoordinates;

        public RasterVertex3(Vector3F position, Vector3F textureCoordinates)
        {
            Position = position;
            TextureCoordinates = textureCoordinates;
        }

        public bool Equals(RasterVertex3 other)
        {
            return Position.Equals(other.Position) && TextureCoordinates.Equals(other.TextureCoordinates);
        }

        public override bool Equals(object obj)
        {
            return obj is RasterVertex3 other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Position.GetHashCode() ^ (TextureCoordinates.GetHashCode() * 397);
        }
    }
}
