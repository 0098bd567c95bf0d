using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Collections
{
    public class SingleColorPrimitiveCollection : BasePrimitiveCollection, ISingleColorOwner
    {
        private static readonly Color4 DefaultColor = Colors.Red;

        private Color4 _color = DefaultColor;

        public Color4 Color
        {
            get => _color;
            set
            {
                if (_color == value)
                {
                    return;
                }
                _color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public SingleColorPrimitiveCollection(Matrix4F[] transforms)
            : base(transforms)
        {
        }
    }
}
