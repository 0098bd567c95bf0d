/*
 * Combines an outline Line and a fill Surface, both added to Collection in the constructor, into
 * one plane section. The style properties read from and write through to those two children,
 * raising this object's notification only when the child value actually differs. Subclasses decide
 * when geometry changes by implementing OnSectionChanged, and push the result through
 * UpdateSurface and UpdateOutline.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Primitives;
using TelteRel.Interface.Processing;
using TelteRel.Interface.Utilities;

namespace TelteRel.Interface.PresentationData.Widget
{
    public abstract class VisualPlaneSectionBase : CompositeRenderData
    {
        private readonly Line _outline;
        private readonly Surface _surface;
        /// <summary>
        /// Null until UpdateSurface first runs.
        /// </summary>
        private Vector3F[] _surfacePositions;

        public Color4 OutlineColor
        {
            get
            {
                return _outline.Color;
            }

            set
            {
                if (_outline.Color == value)
                {
                    return;
                }
                _outline.Color = value;
                OnPropertyChanged(nameof(OutlineColor));
            }
        }

        public float OutlineThickness
        {
            get
            {
                return _outline.Thickness;
            }

            set
            {
                if (_outline.Thickness == value)
                {
                    return;
                }
                _outline.Thickness = value;
                OnPropertyChanged(nameof(OutlineThickness));
            }
        }

        public bool IsOutlineVisible
        {
            get
            {
                return _outline.IsVisible;
            }

            set
            {
                if (_outline.IsVisible == value)
                {
                    return;
                }
                _outline.IsVisible = value;
                OnPropertyChanged(nameof(IsOutlineVisible));
            }
        }

        public Color4 FillColor
        {
            get
            {
                return _surface.Color;
            }

            set
            {
                if (_surface.Color == value)
                {
                    return;
                }
                _surface.Color = value;
                OnPropertyChanged(nameof(FillColor));
            }
        }

        public bool IsFillVisible
        {
            get
            {
                return _surface.IsVisible;
            }

            set
            {
                if (_surface.IsVisible == value)
                {
                    return;
                }
                _surface.IsVisible = value;
                OnPropertyChanged(nameof(IsFillVisible));
            }
        }

        public PrimitivePresentationType FillPresentationType
        {
            get
            {
                return _surface.PresentationType;
            }

            set
            {
                if (_surface.PresentationType == value)
                {
                    return;
                }
                _surface.PresentationType = value;
                OnPropertyChanged(nameof(FillPresentationType));
            }
        }

        /// <summary>
        /// Returns the array last passed to UpdateSurface itself, not a copy, so changes a caller
        /// makes to it show up here.
        /// </summary>
        public Vector3F[] SurfacePositions => _surfacePositions;

        protected VisualPlaneSectionBase()
        {
            _outline = new Line();
            Collection.Add(_outline);
            _surface = new Surface();
            Collection.Add(_surface);
        }

        /// <summary>
        /// Gives subclasses one entry point for requesting a geometry rebuild.
        /// </summary>
        protected void NotifySectionChanged() => OnSectionChanged();

        /// <summary>
        /// Every vertex gets the same normal because the section is flat. For example, four corner
        /// positions produce four copies of the plane normal. Wireframe indices are derived from
        /// the triangle indices. Assigning SurfaceMesh raises the surface's MeshChanged before this
        /// object's SurfacePositions notification.
        /// </summary>
        protected void UpdateSurface(Vector3F[] positions, int[] indices, Vector3F normal)
        {
            var normals = new Vector3F[positions.Length];
            normals.Populate(normal);
            _surface.SurfaceMesh = new Mesh(positions, normals, indices, GridHelper.GetWireframeIndices(indices));
            _surfacePositions = positions;
            OnPropertyChanged(nameof(SurfacePositions));
        }

        /// <summary>
        /// Unlike UpdateSurface, this raises no notification from this object itself.
        /// </summary>
        protected void UpdateOutline(Vector3F[] positions, bool isStrip)
        {
            _outline.Points = positions;
            _outline.Strip = isStrip;
        }

        protected abstract void OnSectionChanged();
    }
}
