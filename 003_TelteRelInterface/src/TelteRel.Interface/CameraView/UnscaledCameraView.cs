/*
 * Stores LookAt, Position and LookUp in unscaled coordinates behind private setters, so they
 * change only through Set, which stores values as given, or SetScaled, which first divides each
 * component by a scaling vector.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView {
    internal class UnscaledCameraView {
        private Vector3F _position;

        public Vector3F Position {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _position;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _position = value;
        }

        private Vector3F _lookAt;

        public Vector3F LookAt {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._lookAt;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => this._lookAt = value;
        }

        private Vector3F _lookUp;

        public Vector3F LookUp {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._lookUp;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => this._lookUp = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetScaled(Vector3F lookAt, Vector3F position, Vector3F lookUp, Vector3F scalingVector) {
            // Division is per component, so scaling (2,4,1) maps scaled position (4,4,3) to
            // (2,1,3). LookUp is divided too, so its direction changes when the axes are scaled
            // unevenly.
            Vector3F inverseScaling = new Vector3F(1f / scalingVector.X, 1f / scalingVector.Y, 1f / scalingVector.Z);
            this.LookUp = lookUp * inverseScaling;
            Position = position * inverseScaling;
            this.LookAt = lookAt * inverseScaling;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set(Vector3F lookAt, Vector3F position, Vector3F lookUp)
        {
            this.LookAt = lookAt;
            Position = position;
            this.LookUp = lookUp;
        }
    }
}
