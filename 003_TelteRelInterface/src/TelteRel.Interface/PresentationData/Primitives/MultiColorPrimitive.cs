/*
 * Adds an opacity value, starting at 1, to primitives whose subclasses supply a ColoredMesh
 * through GetMesh. Changing opacity raises only a property notification, not MeshChanged or
 * MeshTransformChanged.
 */
namespace TelteRel.Interface.PresentationData.Primitives
{
    public abstract class MultiColorPrimitive : Primitive
    {
        private float _opacity;

        /// <summary>
        /// Opacity of the primitive.
        /// </summary>
        public float Opacity
        {
            get
            {
                return _opacity;
            }
            set
            {
                if (_opacity == value)
                {
                    return;
                }
                _opacity = value;
                OnPropertyChanged(nameof(Opacity));
            }
        }

        public abstract ColoredMesh GetMesh();
        protected MultiColorPrimitive() => _opacity = 1;
    }
}
