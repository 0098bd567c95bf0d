/*
 * Picks the best snap candidate among points submitted around an origin. Settable options each
 * raise Change and PropertyChanged only when the stored value actually differs. ResetOrigin sets
 * the origin, clears the best match and computes the target point in projected space; SubmitPoint
 * then filters each candidate by its 3D distance from the origin and, except in SnapOnly mode, by
 * projected radius. UpdateBestMatches keeps the candidate closest in projected space, breaking
 * exact ties by 3D distance. targetPoint is computed only in ResetOrigin, so a changed Transform
 * or IsOrigin2D reaches it only after the next ResetOrigin.
 */
namespace TelteRel.Interface.Processing.Snapping.Contexts
{
    using TelteRel.Interface.Data;
    using System;
    using System.ComponentModel;

    public class TransformSnapContext : BaseNotifyProperty, ISnapContext, INotifyPropertyChanged
    {
        /// <summary>
        /// Origin in projected space, set by ResetOrigin; each candidate's projected distance is
        /// measured against it.
        /// </summary>
        private Vector3F targetPoint;

        /// <summary>
        /// distance holds the best match's projected distance, and topScore holds that same match's
        /// 3D distance, used only as the tie-breaker.
        /// </summary>
        private float distance;
        private float topScore;

        private event EventHandler changeEventHandler;

        private bool extendedExtractingRequired = true;
        private static readonly IPointDistanceMeasurer defaultPointDistanceMeasurer = new DefaultPointDistanceMeasurer();
        /// <summary>
        /// Never null, because the setter replaces null with the shared default measurer.
        /// </summary>
        private IPointDistanceMeasurer distanceMeasurer = defaultPointDistanceMeasurer;
        private Matrix4F transform = Matrix4F.Identity;
        /// <summary>
        /// float.MaxValue means no limit: defaultDistance caps the 3D distance from Origin, and
        /// radius caps the projected distance.
        /// </summary>
        private float defaultDistance = float.MaxValue;
        private float radius = float.MaxValue;
        private bool isOrigin2D = false;

        private SnapMode snapMode;

        public event EventHandler Change
        {
            add { this.changeEventHandler += value; }

            remove { this.changeEventHandler -= value; }
        }

        public bool ExtendedExtractingRequired
        {
            get => extendedExtractingRequired;

            set
            {
                if (extendedExtractingRequired == value) { return; }

                extendedExtractingRequired = value;
                this.RaiseChangeEvent();
                this.OnPropertyChanged(nameof(this.ExtendedExtractingRequired));
            }
        }

        public IPointDistanceMeasurer DistanceMeasurer
        {
            get => distanceMeasurer;

            set
            {
                // Null maps to the default first, so assigning null while the default is already
                // set changes nothing and raises no events.
                if (value == null) { value = defaultPointDistanceMeasurer; }
                if (this.distanceMeasurer == value) { return; }

                this.distanceMeasurer = value;
                this.RaiseChangeEvent();
                this.OnPropertyChanged(nameof(this.DistanceMeasurer));
            }
        }

        public Matrix4F Transform
        {
            get => transform;

            set
            {
                if (transform == value) { return; }

                transform = value;
                this.RaiseChangeEvent();
                this.OnPropertyChanged(nameof(this.Transform));
            }
        }

        public float SnapDefaultDistance
        {
            get => defaultDistance;

            set
            {
                if (this.defaultDistance == value) { return; }

                this.defaultDistance = value;
                this.RaiseChangeEvent();
                this.OnPropertyChanged(nameof(this.SnapDefaultDistance));
            }
        }

        public float SnapRadius
        {
            get => radius;

            set
            {
                if (this.radius == value) { return; }

                this.radius = value;
                this.RaiseChangeEvent();
                this.OnPropertyChanged(nameof(this.SnapRadius));
            }
        }

        public bool IsOrigin2D
        {
            get => isOrigin2D;

            set
            {
                if (this.isOrigin2D == value) { return; }

                this.isOrigin2D = value;
                this.RaiseChangeEvent();
                this.OnPropertyChanged(nameof(this.IsOrigin2D));
            }
        }

        public SnapMode SnapMode
        {
            get => snapMode;

            set
            {
                if (this.snapMode == value) { return; }

                // SnapMode is the only property that also raises PropertyChanging, and it does so
                // before the value is stored.
                this.OnPropertyChanging(nameof(this.SnapMode));
                this.snapMode = value;
                this.RaiseChangeEvent();
                this.OnPropertyChanged(nameof(this.SnapMode));
            }
        }

        public Vector3F Origin { get; private set; }

        public SnapData? Result { get; private set; }

        public TransformSnapContext()
        {
            // Starts with Result null and both scores at MaxValue; isOrigin2D is false here, so
            // targetPoint becomes the transformed zero point.
            this.ResetOrigin(Vector3F.Zero);
        }

        /// <summary>
        /// Z is dropped after the transform so distances compare only X and Y; for example (3,4,9)
        /// under the identity becomes (3,4,0).
        /// </summary>
        public Vector3F TransformPoint(Vector3F point)
        {
            Vector3F projected = point * this.transform;
            projected.Z = 0;
            return projected;
        }

        public void SubmitPoint(SnapData data)
        {
            Vector3F delta = data.Point - this.Origin;
            float distance3D = delta.GetLength();
            // The 3D test is strict, so a point exactly at SnapDefaultDistance is rejected; with
            // the MaxValue default every finite distance passes.
            if (distance3D < this.SnapDefaultDistance)
            {
                Vector3F projected = this.TransformPoint(data.Point);
                float distanceOnScreen = this.distanceMeasurer.GetDistance(projected, this.targetPoint);

                // SnapOnly skips the radius check, so any candidate within the 3D limit competes;
                // in other modes the projected distance must be at most the radius, inclusive.
                if (this.SnapMode == SnapMode.SnapOnly)
                {
                    UpdateBestMatches(
                        data,
                        distanceOnScreen,
                        distance3D);
                }
                else
                {
                    if (distanceOnScreen <= this.radius)
                    {
                        UpdateBestMatches(
                            data,
                            distanceOnScreen,
                            distance3D);
                    }
                }
            }
        }

        public void ResetOrigin(Vector3F origin)
        {
            this.Origin = origin;
            this.distance = float.MaxValue;
            this.topScore = float.MaxValue;
            this.Result = null;
            // With isOrigin2D the origin is taken as already being in projected space and is used
            // as-is.
            this.targetPoint = this.isOrigin2D
                ? origin
                : this.TransformPoint(origin);
        }

        public float MeasureDistance(Vector3F point0, Vector3F point1)
        {
            return this.distanceMeasurer.GetDistance(point0, point1);
        }

        /// <summary>
        /// The copy takes settings and the current target but starts with Result null, no Change
        /// subscribers and extendedExtractingRequired true; the initializer runs after the
        /// constructor's ResetOrigin, so the copied fields overwrite its values.
        /// </summary>
        public ISnapContext CreateProxy() =>
            new TransformSnapContext()
            {                
                distance = this.distance,                 
                topScore = this.distance,                 
                targetPoint = this.targetPoint,                 
                transform = this.transform,
                Origin = this.Origin,
                Result = null,
                isOrigin2D = this.isOrigin2D,
                radius = this.radius,
                snapMode = this.snapMode,
                distanceMeasurer = this.distanceMeasurer,
                defaultDistance = this.defaultDistance,
            };

        /// <summary>
        /// Subscribers receive null event args.
        /// </summary>
        private void RaiseChangeEvent() => this.changeEventHandler?.Invoke(this, null);

        private void UpdateBestMatches(
            SnapData point,
            float score,
            float delta)
        {
            // Lower projected distance always wins, and an exactly equal one falls back to 3D
            // distance; for a best match at 5 and 10, a candidate at 5 and 8 replaces it, one at 4
            // and 20 also replaces it, and one at 6 never does.
            int compare = score.CompareTo(this.distance);
            if (compare == 0)
            {
                if (delta < this.topScore)
                {
                    this.Result = point;
                    this.distance = score;
                    this.topScore = delta;
                }
            }
            else if (compare < 0)
            {
                this.Result = point;
                this.distance = score;
                this.topScore = delta;
            }
        }
    }
}
