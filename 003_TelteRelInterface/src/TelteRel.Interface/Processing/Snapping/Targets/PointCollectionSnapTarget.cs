/*
 * Exposes an array of points as a snap target. Replacing the array raises PropertyChanging,
 * SnapChange and PropertyChanged, in that order. Extraction ignores the query point and passes the
 * whole array, this target and the context to SnapHelper.ExtractPoints.
 */
namespace TelteRel.Interface.Processing.Snapping.Targets
{
    using System;
    using TelteRel.Interface.Data;

    public class PointCollectionSnapTarget : BaseNotifyProperty, ISnapTarget
    {
        private Vector3F[] snapPoints;

        public event EventHandler SnapChange;

        public Vector3F[] SnapPoints
        {
            get
            {
                return this.snapPoints;
            }
            set
            {
                // Reference comparison: editing elements inside the current array raises nothing;
                // only assigning a different array does.
                if (this.snapPoints == value)
                {
                    return;
                }
                this.OnPropertyChanging("SnapPoints");
                this.snapPoints = value;
                this.OnSnapChange();
                this.OnPropertyChanged("SnapPoints");
            }
        }

        public PointCollectionSnapTarget()
        {

        }

        public PointCollectionSnapTarget(Vector3F[] points)
        {
            this.SnapPoints = points;
        }

        public void ExtractSnapPoints(Vector3F point, ISnapContext context)
        {
            SnapHelper.ExtractPoints(this.SnapPoints, this, context);
        }

        private void OnSnapChange()
        {
            var handler = this.SnapChange;
            if (handler == null)
            {
                return;
            }
            handler(this, EventArgs.Empty);
        }
    }
}
