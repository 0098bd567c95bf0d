/*
 * Keeps the best snap candidate near an origin point. Callers start a pass with ResetOrigin, feed
 * candidates to SubmitPoint and then read Result. SubmitPoint filters each candidate by its
 * straight-line distance to the origin and, outside SnapOnly mode, by the measurer's distance.
 * CheckDistances then keeps the lowest measurer distance, breaking ties by straight-line distance.
 * Each settings setter raises Change and then PropertyChanged, but only when the value differs
 * from the one it holds.
 */
namespace TelteRel.Interface.Processing.Snapping.Contexts
{
    using System;
    using TelteRel.Interface.Data;

    public class DefaultSnapContext : BaseNotifyProperty, ISnapContext, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by all instances and used whenever DistanceMeasurer is set to null, so the
        /// measurer is never null.
        /// </summary>
        private static readonly IPointDistanceMeasurer defaultMeasurer = new DefaultPointDistanceMeasurer();
        /// <summary>
        /// Lowest measurer distance accepted since the last ResetOrigin; float.MaxValue means no
        /// candidate has been accepted yet.
        /// </summary>
        private float minDistance;
        private float minSnapDistance;
        private IPointDistanceMeasurer pointDistanceMeasurer;

        public event EventHandler Change;

        public bool ExtendedExtractingRequired { get { return false; } }

        public IPointDistanceMeasurer DistanceMeasurer
        {
            get
            {
                return this.pointDistanceMeasurer;
            }
            set
            {
                // Null falls back to the shared default; assigning the instance already held
                // raises no events.
                if (value == null)
                {
                    value = defaultMeasurer;
                }
                if (this.pointDistanceMeasurer == value)
                {
                    return;
                }
                this.pointDistanceMeasurer = value;
                this.OnChange();
                this.OnPropertyChanged("DistanceMeasurer");
            }
        }

        private float snapDefaultDistance;
        public float SnapDefaultDistance
        {
            get
            {
                return this.snapDefaultDistance;
            }
            set
            {
                if (this.snapDefaultDistance == value)
                {
                    return;
                }
                this.snapDefaultDistance = value;
                this.OnChange();
                this.OnPropertyChanged("SnapDefaultDistance");
            }
        }

        private float snapDistance;
        public float SnapDistance
        {
            get
            {
                return this.snapDistance;
            }
            set
            {
                if (this.snapDistance == value)
                {
                    return;
                }
                this.snapDistance = value;
                this.OnChange();
                this.OnPropertyChanged("SnapDistance");
            }
        }

        private SnapMode snapMode;
        public SnapMode SnapMode
        {
            get
            {
                return this.snapMode;
            }
            set
            {
                if (this.snapMode == value)
                {
                    return;
                }
                this.snapMode = value;
                this.OnChange();
                this.OnPropertyChanged("SnapMode");
            }
        }

        public Vector3F Origin { get; private set; }
        public SnapData? Result { get; private set; }

        public DefaultSnapContext()
        {
            this.pointDistanceMeasurer = defaultMeasurer;
            // Both limits start at float.MaxValue, so any candidate with a finite distance passes
            // until the limits are set.
            this.snapDefaultDistance = float.MaxValue;
            this.snapDistance = float.MaxValue;
            this.ResetOrigin(Vector3F.Zero);
        }

        public Vector3F TransformPoint(Vector3F point)
        {
            return point;
        }

        public void SubmitPoint(SnapData data)
        {
            // This limit is strict, so a point exactly SnapDefaultDistance from the origin is
            // dropped in every mode.
            float originDistance = (data.Point - this.Origin).GetLength();
            if (originDistance < this.SnapDefaultDistance)
            {
                float measureDistance = this.pointDistanceMeasurer.GetDistance(data.Point, this.Origin);
                switch (this.SnapMode)
                {
                    // SnapOnly skips the snapDistance limit; other modes also require the measurer
                    // distance to be at most snapDistance.
                    case SnapMode.SnapOnly:
                        this.CheckDistances(data, measureDistance, originDistance);
                        break;
                    default:
                        if (measureDistance <= this.snapDistance)
                        {
                            this.CheckDistances(data, measureDistance, originDistance);
                        }
                        break;
                }
            }
        }

        public void ResetOrigin(Vector3F origin)
        {
            this.Origin = origin;
            // Without clearing the minima and Result, new candidates would be compared against the
            // best found for the previous origin.
            this.minDistance = float.MaxValue;
            this.minSnapDistance = float.MaxValue;
            this.Result = null;
        }

        private void OnChange()
        {
            var handler = this.Change;
            if (handler == null)
            {
                return;
            }
            handler(this, null);
        }

        /// <summary>
        /// The snapDistance parameter receives the straight-line origin distance. Example: with
        /// minDistance 5 and minSnapDistance 3, a candidate at measure 4 wins, a candidate at
        /// measure 5 wins only if its origin distance is below 3, and a candidate at measure 6 is
        /// ignored.
        /// </summary>
        private void CheckDistances(SnapData data, float measureDistance, float snapDistance)
        {
            int distanceCompareResult = measureDistance.CompareTo(this.minDistance);
            if (distanceCompareResult == 0)
            {
                if (snapDistance < this.minSnapDistance)
                {
                    this.Result = data;
                    this.minDistance = measureDistance;
                    this.minSnapDistance = snapDistance;
                }
            }
            else if (distanceCompareResult < 0)
            {
                this.Result = data;
                this.minDistance = measureDistance;
                this.minSnapDistance = snapDistance;
            }
        }
		
		public float MeasureDistance(Vector3F point0, Vector3F point1)
		{
			return this.pointDistanceMeasurer.GetDistance(point0, point1);
		}
        
		/// <summary>
		/// Fields are set directly, so building the copy raises no events, and the copy has no
		/// Change subscribers. Its Result starts null while the minima are copied, so it records
		/// only candidates that beat this context's best so far.
		/// </summary>
		public ISnapContext CreateProxy()
        {
            return new DefaultSnapContext()
                {
                    minDistance = this.minDistance,
                    minSnapDistance = this.minSnapDistance,
                    Origin = this.Origin,
                    Result = null,
                    snapDistance = this.snapDistance,
                    snapMode = this.SnapMode,
                    pointDistanceMeasurer = this.pointDistanceMeasurer,
                    snapDefaultDistance = this.snapDefaultDistance
                };
        }
    }
}
