/*
 * Holds a caller-supplied VolumeMesh and returns it as is; assigning a different instance raises
 * mesh-changed and property-changed notifications.
 */
using TelteRel.Volumes.Data;
using System.Runtime.CompilerServices;

namespace TelteRel.Volumes.Geometry
{
    public class CustomVolumeGeometry : VolumeGeometry
    {
        public VolumeMesh Mesh
        {
            get => this.mesh;
            set
            {
                if ((object)this.mesh == (object)value)
                    return;
                this.mesh = value;
                this.OnMeshChanged();
                this.OnPropertyChanged(nameof(this.Mesh));
            }
        }

        public CustomVolumeGeometry()
        {
        }

        public CustomVolumeGeometry(VolumeMesh mesh)
        {
            // Sets the field directly, so no change events fire during construction.
            this.mesh = mesh;
        }

        public override VolumeMesh GetMesh()
        {
            return this.mesh;
        }

        private VolumeMesh mesh;
    }
}
