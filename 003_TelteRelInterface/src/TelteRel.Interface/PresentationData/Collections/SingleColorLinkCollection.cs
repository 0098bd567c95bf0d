/*
 * Keeps one tube mesh that is shared by every transform passed to the base collection, so all
 * links drawn from it have the same thickness and smoothness. Setting Radius or Resolution to a
 * new value rebuilds that mesh at once through CreateMesh and then raises the property change, so
 * listeners find the new Mesh already in place.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;
using TelteRel.Interface.PresentationData.Primitives;

namespace TelteRel.Interface.PresentationData.Collections
{
    public class SingleColorLinkCollection : SingleColorPrimitiveCollection
    {
        private float _radius;
        public float Radius
        {
            get => this._radius;
            set
            {
                // An equal value returns early, which skips both the mesh rebuild and the
                // notification.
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

        public SingleColorLinkCollection(Matrix4F[] transforms)
            : base(transforms)
        {
            _radius = 0.5f;
            _resolution = 100;
            CreateMesh();
        }

        /// <summary>
        /// The defaults are written and then replaced by resolution and r. The fields are set
        /// directly, so no property change fires during construction.
        /// </summary>
        public SingleColorLinkCollection(Matrix4F[] transforms, int resolution, float r = 0.5f)
            : base(transforms)
        {
            _radius = 0.5f;
            _resolution = 100;
            _resolution = resolution;
            _radius = r;
            CreateMesh();
        }

        private void CreateMesh()
        {
            // Only x and y are scaled, by Radius / 0.5: a radius of 0.25 gives 0.5 and the default
            // 0.5 gives 1, while length along z is kept.
            this.Mesh = TubeMeshFactory.GetTube(this._resolution).GetTransformed(Matrix4F.Scaling(this.Radius / 0.5f, this.Radius / 0.5f, 1));
        }
    }
}
