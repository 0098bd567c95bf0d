using System;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Primitives
{
    /// <summary>
    /// Represents a base class for geometric primitive.
    /// </summary>
    public abstract class Primitive : BasePrimitive
    {
        /// <summary>
        /// Notifies about mesh transform change.
        /// </summary>
        public event Action MeshTransformChanged;

        /// <summary>
        /// This method can be used to notify geometry about mesh transform change event. It should be called implicitly inside of the primitive class.
        /// </summary>
        protected void OnMeshTransformChanged()
        {
            // Kept apart from MeshChanged so endpoint or size changes move the primitive without
            // rebuilding its mesh. Does nothing when there are no subscribers.
            MeshTransformChanged?.Invoke();
        }

        /// <summary>
        /// Returns transformation of the geometry.
        /// </summary>
        public abstract void GetGeometryTransforms(out Matrix4F geometryTransform);
    }
}
