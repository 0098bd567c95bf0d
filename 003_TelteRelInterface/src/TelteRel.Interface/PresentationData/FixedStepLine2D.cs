/*
 * Plots a line with a fixed argument step in one of several 2D projections, built on the base's
 * origin and axis-unit vectors. ProjectionHelper maps the chosen projection to a horizontal and a
 * vertical component index. ArgumentStart and ArgumentStep read and write the horizontal component
 * of the origin and of the argument axis unit.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
namespace TelteRel.Interface.PresentationData
{
    public class FixedStepLine2D : BaseFixedStepLine
    {
        private Projection2DTypes _projection;
        
        private Projection2DInfo _projectionInfo;
        
        public float ArgumentStart
        {
            get => GetOrigin()[_projectionInfo.HorizontalIndex];
            set
            {
                if (ArgumentStart == value)
                {
                    return;
                }

                SetArgumentStart(value);
                OnPropertyChanged(nameof(ArgumentStart));
            }
        }

        public float ArgumentStep
        {
            get => GetArgumentAxisUnit()[_projectionInfo.HorizontalIndex];
            set
            {
                if (ArgumentStep == value)
                {
                    return;
                }

                SetArgumentStep(value);
                OnPropertyChanged(nameof(ArgumentStep));
            }
        }

        public Projection2DTypes Projection
        {
            get => _projection;
            set
            {
                if (_projection == value)
                {
                    return;
                }

                _projection = value;
                // Start and step are read while _projectionInfo still holds the old indices, then
                // written into the new horizontal component, so they carry over to the new
                // projection. Reading them after the lookup would fetch the wrong components. The
                // value axis then becomes a unit vector along the new vertical component.
                var argumentStart = ArgumentStart;
                var argumentStep = ArgumentStep;
                _projectionInfo = ProjectionHelper.GetProjectionInfo(_projection);
                SetArgumentStart(argumentStart);
                SetArgumentStep(argumentStep);
                var unit = new Vector3F {[_projectionInfo.VerticalIndex] = 1f};
                SetValueAxisUnit(ref unit);
                OnPropertyChanged(nameof(Projection));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetArgumentStart(float value)
        {
            // The new vector has only the horizontal component set, so every other component of
            // the origin is reset to zero. SetArgumentStep below does the same to the argument
            // axis unit.
            var origin = new Vector3F {[_projectionInfo.HorizontalIndex] = value};
            SetOrigin(ref origin);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetArgumentStep(float value)
        {
            var argumentAxisUnit = new Vector3F {[_projectionInfo.HorizontalIndex] = value};
            SetArgumentAxisUnit(ref argumentAxisUnit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FixedStepLine2D()
        {
            _projection = Projection2DTypes.XZ;
            _projectionInfo = ProjectionHelper.GetProjectionInfo(Projection2DTypes.XZ);
        }
    }
}
