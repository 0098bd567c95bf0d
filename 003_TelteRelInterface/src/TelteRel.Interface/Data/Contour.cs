
namespace TelteRel.Interface.Data
{
	/// <summary>
	/// Object that represents the parameters of one contour line.
	/// </summary>
	public class Contour : BaseNotifyProperty
	{
		#region fields
		//##################
		//# FIELDS
		//##################

        private bool _isVisible;
        private float _level;
		private Color4 _color;
		private float _thickness;

        #endregion

        #region properties
        //##################
        //# PROPERTIES
        //##################
		#region prop IsVisible

		/// <summary>
		/// True, if contour is visible.
		/// </summary>
		public virtual bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				if (_isVisible == value)
					return;
				_isVisible = value;
				OnPropertyChanged();
			}
		}

		#endregion
		#region prop Level
		/// <summary>
		/// Value of the contour line.
		/// </summary>
		public float Level
		{
			get { return _level; }
			set
			{
				if (_level == value)
					return;
				_level = value;
				OnPropertyChanged();
			}
		} 
		#endregion
		#region prop Color
		/// <summary>
		/// Color of the contour line.
		/// </summary>
		public Color4 Color
		{
			get { return _color; }
			set
			{
				if (_color == value)
					return;
				_color = value;
				OnPropertyChanged();
			}
		} 
		#endregion
		#region prop Thickness
		/// <summary>
		/// Thickness of the contour line.
		/// </summary>
		public float Thickness
		{
			get { return _thickness; }
			set
			{
				if (_thickness == value)
					return;
				_thickness = value;
				OnPropertyChanged();
			}
		} 
		#endregion

		#endregion

		#region constructors
		//##################
		//# CONSTRUCTORS
		//##################
		#region constructor Contour()
		/// <summary>
		/// Used for cloning.
		/// </summary>
		private Contour()
		{
            _isVisible = true;
        }
		#endregion
		#region constructor Contour(float level, Color4 contourColor)
		/// <summary>
		/// Paramterized constructor.
		/// </summary>
		public Contour(float level, Color4 contourColor)
			: this(level, contourColor, 1f)
		{ }
		#endregion
		#region constructor Contour(float level, Color4 contourColor, float thickness)
		/// <summary>
		/// Paramterized constructor.
		/// </summary>
		public Contour(float level, Color4 contourColor, float thickness)
		{
            _isVisible = true;
			_color = contourColor;
			_level = level;
			_thickness = thickness;
		}
		#endregion

		#endregion

		#region methods
		//##################
		//# METHODS
		//##################

		#region methode ToString()
		/// <summary>
		/// Returns a string representation of a contour.
		/// </summary>
		public override string ToString()
		{
			return string.Format(@"{0}, {1}, {2}", _level, _thickness, _color);
		}
		#endregion

		#endregion
	}
}
