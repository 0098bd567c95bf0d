/*
 * Base for shapes backed by a VolumeMesh: plane sections are by default cut from whatever GetMesh
 * returns, and subclasses announce a replaced mesh by calling OnMeshChanged.
 */
using System;
using System.Collections.Generic;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Volumes.Data;

namespace TelteRel.Volumes.Geometry
{
    public abstract class VolumeGeometry : BaseNotifyProperty
    {
        public abstract VolumeMesh GetMesh();

        public virtual List<AbstractTriangleSection>[] GetSections(IEnumerable<Plane> planes)
        {
            // Asks for the mesh on each call rather than caching it.
            return GetMesh().GetSections(planes);
        }

        #region MeshChanged event

        public event EventHandler MeshChanged;
        protected void OnMeshChanged() => MeshChanged?.Invoke(this, EventArgs.Empty);

        #endregion
    }
}
