/*
 * Keeps one sphere mesh that is shared by every transform given to the base collection. Changing
 * Radius or Resolution rebuilds it immediately through CreateMesh and then raises the property
 * change; an unchanged value does neither. Unlike the link collection, the second constructor
 * takes radius before resolution.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;

namespace TelteRel.Interface.PresentationData.Collections
{
    public class SphereCollection : SingleColorPrimitiveCollection
    {
        private float _radius;
        public float Radius
        {
            get => this._radius;
            set
            {
                if (_radius == value)
                {
                    return;
                }
                _radius = value;
                CreateMesh();
                OnPropertyChanged(nameof(Radius));
            }
        }

        private int _resolution;
        public int Resolution
        {
            get => this._resolution;
            set
            {
                if (_resolution == value)
                {
                    return;
                }
                _resolution = value;
                CreateMesh();
                OnPropertyChanged(nameof(Resolution));
            }
        }
        
        public SphereCollection(Matrix4F[] transforms)
            : base(transforms)
        {
            _radius = 0.5f;
            _resolution = 100;
            CreateMesh();
        }

        /// <summary>
        /// Fields are assigned directly, so building the mesh here raises no property change.
        /// </summary>
        public SphereCollection(Matrix4F[] transforms, float radius, int resolution)
            : base(transforms)
        {
            _radius = 0.5f;
            _resolution = 100;
            _radius = radius;
            _resolution = resolution;
            CreateMesh();
        }

        private void CreateMesh()
        {
            // Resolution is first mapped to an iteration count by ResolutionToIterations. The
            // result is scaled evenly on all axes by Radius / 0.5, so a radius of 2 gives a factor
            // of 4.
            this.Mesh = SphereMeshFactory.GetSphere(SphereMeshFactory.ResolutionToIterations(this._resolution)).GetTransformed(Matrix4F.Scaling(
                Radius / 0.5f));
        }
    }
}
