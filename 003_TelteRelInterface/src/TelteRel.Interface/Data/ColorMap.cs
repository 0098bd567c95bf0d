using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace TelteRel.Interface.Data
{
	/// <summary>
	/// Data structure describing certain encoding of values into the rendered colors.
	/// </summary>
	public class ColorMap : BaseNotifyProperty
	{
		#region events
		//##################
		//# EVENTS
		//##################
		#region event Changed (ColorMapChanged)
		public event ColorMapChanged Changed;
		#endregion
		#endregion

		#region fields
		//##################
		//# FIELDS
		//##################

		private readonly ObservableCollection<ColorStop> _colorStops;
		private Color4 _nanColor;
		private Color4 _outOfRangeTop;
		private Color4 _outOfRangeBottom;
		private Color4 _top;
		private Color4 _bottom;

		#endregion

		#region properties
		//##################
		//# PROPERTIES
		//##################

		#region prop ColorStops
		/// <summary>
		/// Color stops containing optional colors. Those are then linearly interpolated between.
		/// </summary>
		public ObservableCollection<ColorStop> ColorStops => _colorStops;

		#endregion
		#region prop NanColor
		/// <summary>
		/// Color to which NaN data values must be mapped.
		/// </summary>
		public Color4 NanColor
		{
			get { return _nanColor; }
			set
			{
				if(_nanColor == value) return;
				OnPropertyChanging();

				_nanColor = value;

				OnChanged(false);
				OnPropertyChanged();
			}
		} 
		#endregion
		#region prop OutOfRangeTop
		/// <summary>
		/// Color to which data value above the parametrized maximum value must be mapped.
		/// </summary>
		public Color4 OutOfRangeTop
		{
			get { return _outOfRangeTop; }
			set
			{
				if(_outOfRangeTop == value) return;
				OnPropertyChanging();

				_outOfRangeTop = value;

				OnChanged(false);
				OnPropertyChanged();
			}
		} 
		#endregion
		#region prop OutOfRangeBottom
		/// <summary>
		/// Color to which data value below the parametrized minimum value must be mapped.
		/// </summary>
		public Color4 OutOfRangeBottom
		{
			get { return _outOfRangeBottom; }
			set
			{
				if(_outOfRangeBottom == value) return;
				OnPropertyChanging();

				_outOfRangeBottom = value;

				OnChanged(false);
				OnPropertyChanged();
			}
		} 
		#endregion
		#region prop Top
		/// <summary>
		/// Top color of all color stop element(s). Those are the colors for which the value in the source data is equal the top value of the color map.
		/// </summary>
		public Color4 Top
		{
			get { return _top; }
			set
			{
				if(_top == value) return;
				OnPropertyChanging();

				_top = value;

				OnChanged(true);
				OnPropertyChanged();
			}
		} 
		#endregion
		#region prop Bottom
		/// <summary>
		/// Bottom color of all color stop element(s). Those are the colors for which the value in the source data is equal the bottom value of the color map.
		/// </summary>
		public Color4 Bottom
		{
			get { return _bottom; }
			set
			{
				if(_bottom == value) return;
				OnPropertyChanging();

				_bottom = value;

				OnChanged(true);
				OnPropertyChanged();
			}
		} 
		#endregion

		#endregion

		#region constructors
		//##################
		//# CONSTRUCTORS
		//##################
		#region constructor ColorMap()

		/// <summary>
		/// Used for cloning only.
		/// </summary>
		private ColorMap()
		{
			_colorStops = new ObservableCollection<ColorStop>();

			Init();
			InitEvents();
		}
		#endregion

		#region constructor ColorMap(params ColorStop[] colorStops)
		/// <summary>
		/// Parametrized constructor using pre-existed array of color stop(s).
		/// </summary>
		public ColorMap(params ColorStop[] colorStops)
			: this()
		{
			if (colorStops == null)
				return;

			foreach (var colorStop in colorStops)
				ColorStops.Add(colorStop);
		}

		#endregion

		#endregion

		#region methods
		//##################
		//# METHODS
		//##################

		//##########################
		#region predefined color maps
		//##########################

		#region methode GetDefaultBright()
		/// <summary>
		/// Predefined bright 3-bucket heat-map.
		/// </summary>
		public static ColorMap GetDefaultBright()
		{
			var colorMap = new ColorMap();

			var collection = colorMap.ColorStops;
			collection.Add(new ColorStop(Colors.Orange, 0.7f));
			collection.Add(new ColorStop(Colors.Yellow, 0.55f));
			collection.Add(new ColorStop(Colors.Green, 0.29f));

			return colorMap;
		}

		#endregion
		#region methode GetViridis()
		/// <summary>
		/// Predefined Viridis color map.
		/// </summary>
		public static ColorMap GetViridis()
		{
			var colorMap = new ColorMap
			{
				Top = new Color4(234, 229, 89),
				Bottom = new Color4(31, 2, 101)
			};

			var collection = colorMap.ColorStops;
			collection.Add(new ColorStop(new Color4(24, 126, 140), 0.33f));
			collection.Add(new ColorStop(new Color4(85, 195, 121), 0.67f));

			return colorMap;
		}
		#endregion

		#endregion

		#region methode SetColorStops
		/// <summary>
		/// Sets color stop(s).
		/// </summary>
		public void SetColorStops(IEnumerable<ColorStop> colorStops)
		{
			ColorStops.Clear();
			foreach (var colorStop in colorStops)
				ColorStops.Add(colorStop);
		}

		#endregion

		#region methode InitEvents()
		private void InitEvents()
		{
			ColorStops.CollectionChanged += ColorStops_CollectionChanged;
		}

		#region event handler ColorStops_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		/// <summary>
		/// Event handler that is raised when <see cref="ColorStops"/> collection is changed. Attaches listeners of <see cref="ColorStop.Changed"/>.
		/// </summary>
		private void ColorStops_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (var newItem in e.NewItems)
						((ColorStop) newItem).Changed += ColorStop_Changed;
					goto case NotifyCollectionChangedAction.Reset;
				case NotifyCollectionChangedAction.Remove:
					foreach (var oldItem in e.OldItems)
						((ColorStop) oldItem).Changed -= ColorStop_Changed;
					goto case NotifyCollectionChangedAction.Reset;
				case NotifyCollectionChangedAction.Reset:
					OnChanged(true);
					break;

				case NotifyCollectionChangedAction.Replace:
					foreach (var oldItem in e.OldItems)
						((ColorStop) oldItem).Changed -= ColorStop_Changed;
					foreach (var newItem in e.NewItems)
						((ColorStop) newItem).Changed += ColorStop_Changed;
					goto case NotifyCollectionChangedAction.Reset;
				case NotifyCollectionChangedAction.Move:
					goto case NotifyCollectionChangedAction.Reset;

				default:
					throw new NotSupportedException();
			}
		}

		#endregion

		#region event handler ColorStop_Changed(object sender, EventArgs e)
		/// <summary>
		/// Event handler raised when some of the underlying <see cref="ColorStop"/>s were changed.
		/// </summary>
		private void ColorStop_Changed(object sender, EventArgs e)
		{
			OnChanged(true);
		}
		#endregion

		#endregion

		#region method GetColor
		/// <summary>
		/// Gets the color assigned to a certain value.
		/// </summary>
		/// <param name="relativePosition">Relative position of the color within the color map.</param>
		/// <returns>The resulting color.</returns>
		public Color4 GetColor(float relativePosition)
		{
			if (relativePosition > 1f)
				return OutOfRangeTop;

			if (relativePosition < 0f)
				return OutOfRangeBottom;

			var colorTop = new ColorStop(Top, 1f);
			var colorBottom = new ColorStop(Bottom, 0f);

			foreach (var colorStop in ColorStops)
			{
				//top
				if (colorStop.RelativePosition >= relativePosition && colorStop.RelativePosition < colorTop.RelativePosition)
					colorTop = colorStop;

				//bottom
				if (colorStop.RelativePosition <= relativePosition && colorStop.RelativePosition > colorBottom.RelativePosition)
					colorBottom = colorStop;
			}

			return InterpolateColor(colorBottom, colorTop, relativePosition);
		}

		#endregion

		#region methode OnChanged(bool gradientChanged)
		/// <summary>
		/// This methode raises <see cref="Changed"/> event.
		/// </summary>
		/// <param name="gradientChanged"> Flag describing, if just the color stop itself, or the whole gradient color map changed wether the change.</param> 
		protected void OnChanged(bool gradientChanged)
		{
			Changed?.Invoke(this, gradientChanged);
		}
		#endregion

		#region method Clone()
		/// <summary>
		/// Creates a clone.
		/// </summary>
		public ColorMap Clone()
		{
			var clone = new ColorMap();
			clone.CopyFrom(this);

			return clone;
		}
		#endregion
		#region method CopyFrom(ColorMap colorMap)
		/// <summary>
		/// Copies color and parameters from given color map.
		/// </summary>
		public void CopyFrom(ColorMap colorMap)
		{
			Top = colorMap.Top;
			Bottom = colorMap.Bottom;
			OutOfRangeTop = colorMap.OutOfRangeTop;
			OutOfRangeBottom = colorMap.OutOfRangeBottom;
			NanColor = colorMap.NanColor;

			ColorStops.Clear();
			foreach (var colorStop in colorMap.ColorStops)
				ColorStops.Add(new ColorStop(colorStop));
		}
		#endregion

		#region method InterpolateColor(ColorStop colorStopBottom, ColorStop colorStopTop, float level)
		private static Color4 InterpolateColor(ColorStop colorStopBottom, ColorStop colorStopTop, float level)
		{
			if (colorStopBottom.RelativePosition == colorStopTop.RelativePosition) return colorStopBottom.TopColor;

			var coefficient = (level - colorStopBottom.RelativePosition) / (colorStopTop.RelativePosition - colorStopBottom.RelativePosition);
			return Color4.Lerp(colorStopBottom.TopColor, colorStopTop.BotColor, coefficient);
		}
		#endregion

		#region methode Init()
		/// <summary>
		/// Initiates the default values i.e.: NaN, out-of-range, etc..
		/// </summary>
		private void Init()
		{
			Top = Colors.Red;
			Bottom = Colors.Blue;
			OutOfRangeTop = Colors.Green;
			OutOfRangeBottom = Colors.Blue;
			NanColor = Colors.DeepPink;
		}
		#endregion

		#endregion
	}
}
