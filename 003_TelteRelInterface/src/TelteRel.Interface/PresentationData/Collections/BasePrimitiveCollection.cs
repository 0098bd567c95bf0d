using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Primitives;

namespace TelteRel.Interface.PresentationData.Collections
{
    public abstract class BasePrimitiveCollection : BasePrimitive
    {
        private Mesh _mesh;

        private Matrix4F[] _transforms;

        public Mesh Mesh
        {
            get => _mesh;
            set
            {
                if (ReferenceEquals(_mesh, value))
                {
                    return;
                }
                _mesh = value;
                OnMeshChanged();
                OnPropertyChanged(nameof(Mesh));
            }
        }

        public Matrix4F[] Transforms
        {
            get => _transforms;
            protected set
            {
                if (ReferenceEquals(_transforms, value))
                {
                    return;
                }
                OnPropertyChanging(nameof(Transforms));
                _transforms = value;
                OnPropertyChanged(nameof(Transforms));
            }
        }

        public Mesh GetMesh()
        {
            return _mesh;
        }

        protected BasePrimitiveCollection(Matrix4F[] transforms)
        {
            _transforms = transforms;
        }
    }
}
