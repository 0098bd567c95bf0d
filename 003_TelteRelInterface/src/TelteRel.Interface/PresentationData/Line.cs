/*
 * A line primitive holding an array of 3D points, which raises a property change when a different
 * array is assigned.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData
{
    public class Line : LineBase, ISingleColorOwner, INotifyPropertyChanged
    {
        Vector3F[] points;

        public Vector3F[] Points
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => points;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                // Compares array references, so editing elements of the current array in place
                // raises no change.
                if (points == value) return;
                points = value;
                OnPropertyChanged();
            }
        }
    }
}
