using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Data
{
	/// <summary>
	/// Data structure describing position of a single color stop in a <see cref="ColorMap"/>.
	/// </summary>
	[Serializable]
	public class ColorStop : IComparable<ColorStop>, INotifyPropertyChanged
	{
		#region events
		//##################
		//# EVENTS
		//##################
		#region event Changed (EventHandler)
		/// <summary>
		/// Event notifying the changes in color stops.
		/// </summary>
		public event EventHandler Changed;
		#endregion

		#region event PropertyChanged (PropertyChangedEventHandler)
		/// <summary>
		/// Property changed notify event used due to binding.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#endregion

		#region fields
		//##################
		//# FIELDS
		//##################

		private Color4 _botColor;
		private Color4 _topColor;

		private float _relativePosition;

		#endregion

		#region properties
		//##################
		//# PROPERTIES
		//##################

		#region prop BotColor
		/// <summary>
		/// Color at the bottom part of a <see cref="ColorMap"/>.
		/// </summary>
		public Color4 BotColor
		{
			get { return _botColor; }
			set
            {
                value = value.GetTrimmedAlpha();
                if (_botColor == value) return;
                _botColor = value;

                OnChanged();
                OnPropertyChanged();
            }
		}
		#endregion
		#region prop TopColor
		/// <summary>
		/// Color at the top part of a <see cref="ColorMap"/>.
		/// </summary>
		public Color4 TopColor
        {
			get { return _topColor; }
			set
            {
                value = value.GetTrimmedAlpha();
                if (_topColor == value) return;
                _topColor = value;

                OnChanged();
                OnPropertyChanged();
            }
		}
		
		#endregion
		#region prop RelativePosition
		/// <summary>
		/// Relative position of on the height of a colormap.
		/// </summary>
		public float RelativePosition
		{
			get { return _relativePosition; }
			set
			{
				value = Clamp(value);
				if(_relativePosition == value) return;
				_relativePosition = value;

				OnChanged();
				OnPropertyChanged();
			}
		} 
		#endregion

		#endregion

		#region constructors
		//##################
		//# CONSTRUCTORS
		//##################

		#region constructor ColorStop()
		/// <summary>
		/// Used for cloning only.
		/// </summary>
		private ColorStop()
		{
			_botColor = Colors.Red;
			_topColor = Colors.Blue;
		}
		#endregion

		#region constructor ColorStop(Color4 color, float relativePosition)
		/// <summary>
		/// Constructor with the setting of color.
		/// </summary>
		public ColorStop(Color4 color, float relativePosition)
			: this()
		{
            TopColor = color;
            BotColor = color;
			RelativePosition = relativePosition;
		}

		#endregion

		#region constructor ColorStop(Color4 topColor, Color4 bottomColor, float relativePosition)
		/// <summary>
		/// Constructor with the set of distinct top and bottom colors.
		/// </summary>
		public ColorStop(Color4 topColor, Color4 bottomColor, float relativePosition)
			: this()
		{
			if(RelativePosition >= 0f)
                TopColor = topColor;
            BotColor = bottomColor;

			RelativePosition = relativePosition;
		}
		#endregion

		#region constructor ColorStop(ColorStop colorStop)
		/// <summary>
		/// Copy-constructor.
		/// </summary>
		public ColorStop(ColorStop colorStop)
			: this()
		{
			CopyFrom(colorStop);
		} 
		#endregion

		#region constructor ColorStop(ColorStop colorStop, float relativePosition)
		/// <summary>
		/// Copy-constructor, including new relative position of the color stop.
		/// </summary>
		public ColorStop(ColorStop colorStop, float relativePosition)
			: this()
		{
			CopyFrom(colorStop);
			RelativePosition = relativePosition;
		} 
		#endregion

		#endregion

		#region methods
		//##################
		//# METHODS
		//##################

		#region method CopyFrom(ColorStop colorStop)
		/// <summary>
		/// Copies position and colors from the given instance.
		/// </summary>
		public void CopyFrom(ColorStop colorStop)
		{
			RelativePosition = colorStop.RelativePosition;
			TopColor = colorStop.TopColor;
			BotColor = colorStop.BotColor;
		}

		#endregion

		#region methode OnChanged()
		private void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
		#endregion

		#region method CompareTo(ColorStop other)
		int IComparable<ColorStop>.CompareTo(ColorStop other)
		{
			return RelativePosition.CompareTo(other.RelativePosition);
		}
		#endregion

		#region methode OnPropertyChanged(string propertyName)
		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region method Clamp(float a)
		private float Clamp(float a)
		{
			return Math.Min(Math.Max(a, 0f), 1f);
		}
		#endregion

		#endregion
	}
}
