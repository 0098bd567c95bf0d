using System;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.UtilityTypes;

namespace TelteRel.Interface.PresentationData.Primitives
{
    /// <summary>
    /// Base for primitives: holds the material and presentation type, and raises MeshChanged apart
    /// from the property-change notifications.
    /// </summary>
    public abstract class BasePrimitive : RenderData
    {
        private RenderMaterial _material;
        private PrimitivePresentationType _presentationType;

        /// <summary>
        /// Notifies about mesh change.
        /// </summary>
        public event Action MeshChanged;

        /// <summary>
        /// Material of the primitive, defines it lightning properties.
        /// </summary>
        public RenderMaterial Material
        {
            get
            {
                return _material;
            }
            set
            {
                // Every assignment raises both notifications, even one that stores the same
                // material, unlike PresentationType below.
                OnPropertyChanging(nameof(Material));
                _material = value;
                OnPropertyChanged(nameof(Material));
            }
        }

        /// <summary>
        /// Presentation type of the geometry.
        /// </summary>
        public PrimitivePresentationType PresentationType
        {
            get { return _presentationType; }
            set
            {
                // An equal value returns early, so no notification fires.
                if (_presentationType == value)
                {
                    return;
                }
                _presentationType = value;
                OnPropertyChanged(nameof(PresentationType));
            }
        }

        /// <summary>
        /// This method can be used to notify BasePlottable about mesh change event. It should be called implicitly inside of the primitive class.
        /// </summary>
        protected void OnMeshChanged()
        {
            // Does nothing when there are no subscribers.
            MeshChanged?.Invoke();
        }

        protected BasePrimitive()
        {
            // A new primitive starts with the default material and is drawn solid.
            _material = RenderMaterial.DefaultRenderMaterial;
            _presentationType = PrimitivePresentationType.Solid;
        }
    }
}
