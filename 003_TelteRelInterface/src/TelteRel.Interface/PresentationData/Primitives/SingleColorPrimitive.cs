/*
 * Abstract base for primitives drawn in one color: subclasses supply GetMesh, and the shared Color
 * starts as red and raises only a property notification when changed.
 */
using System.ComponentModel;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Primitives
{
	public abstract class SingleColorPrimitive : Primitive, IMeshCreator, ISingleColorOwner, INotifyPropertyChanged
	{
		private static readonly Color4 DefaultColor = Colors.Red;

		private Color4 _color = DefaultColor;

		public abstract Mesh GetMesh();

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
	}
}
