using System;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Collections
{
    public class MultiColorPrimitiveCollection : BasePrimitiveCollection
    {
        private static readonly Color4 DefaultColor = Data.Colors.Red;

        private Color4[] _colors;

        public Color4[] Colors
        {
            get => _colors;
            set
            {
                if (ReferenceEquals(_colors, value))
                {
                    return;
                }
                _colors = value;
                OnPropertyChanged(nameof(Colors));
            }
        }

        public bool IsOpaque => Array.TrueForAll(_colors, color => color.IsOpaque);

        public void SetTransformsAndColor(Matrix4F[] transforms, Color4[] colors)
        {
            Transforms = transforms;
            Colors = colors;
        }

        public MultiColorPrimitiveCollection()
            : this(new Matrix4F[0])
        {
        }

        public MultiColorPrimitiveCollection(Matrix4F[] transforms)
            : base(transforms)
        {
            _colors = new Color4[transforms.Length];
            for (var i = 0; i < _colors.Length; i++)
            {
                _colors[i] = DefaultColor;
            }
        }
    }
}
