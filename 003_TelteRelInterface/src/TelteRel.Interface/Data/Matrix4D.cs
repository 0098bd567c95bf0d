using System;
using System.Runtime.InteropServices;

namespace TelteRel.Interface.Data
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix4D
    {
        public static readonly Matrix4D Identity = new Matrix4D { M11 = 1.0, M22 = 1.0, M33 = 1.0, M44 = 1.0 };

        public double M11;
        public double M12;
        public double M13;
        public double M14;

        public double M21;
        public double M22;
        public double M23;
        public double M24;

        public double M31;
        public double M32;
        public double M33;
        public double M34;

        public double M41;
        public double M42;
        public double M43;
        public double M44;

        public static Matrix4D Scaling(Vector3F scale)
        {
            return new Matrix4D { M11 = scale.X, M22 = scale.Y, M33 = scale.Z, M44 = 1.0 };
        }

        public static Matrix4D LookAtRH(Vector3D eye, Vector3D target, Vector3D up)
        {
            Vector3D zAxis = Vector3D.Normalize(eye - target);
            Vector3D xAxis = Vector3D.Normalize(Vector3D.Cross(up, zAxis));
            Vector3D yAxis = Vector3D.Cross(zAxis, xAxis);
            return new Matrix4D
            {
                M11 = xAxis.X, M12 = yAxis.X, M13 = zAxis.X,
                M21 = xAxis.Y, M22 = yAxis.Y, M23 = zAxis.Y,
                M31 = xAxis.Z, M32 = yAxis.Z, M33 = zAxis.Z,
                M41 = -Vector3D.Dot(xAxis, eye), M42 = -Vector3D.Dot(yAxis, eye), M43 = -Vector3D.Dot(zAxis, eye),
                M44 = 1.0
            };
        }

        public static Matrix4D LookAtRH(Vector3F eye, Vector3F target, Vector3F up)
        {
            return LookAtRH(eye.ToVector3D(), target.ToVector3D(), up.ToVector3D());
        }

        public static Matrix4D OrthoRH(double width, double height, double zNear, double zFar)
        {
            double range = 1.0 / (zNear - zFar);
            return new Matrix4D
            {
                M11 = 2.0 / width,
                M22 = 2.0 / height,
                M33 = range,
                M43 = zNear * range,
                M44 = 1.0
            };
        }

        public static Matrix4D PerspectiveForRH(double fieldOfViewY, double aspectRatio, double zNear, double zFar)
        {
            double yScale = 1.0 / Math.Tan(fieldOfViewY * 0.5);
            double range = 1.0 / (zNear - zFar);
            return new Matrix4D
            {
                M11 = yScale / aspectRatio,
                M22 = yScale,
                M33 = zFar * range,
                M34 = -1.0,
                M43 = zNear * zFar * range
            };
        }

        public static void ToMatrix4F(ref Matrix4D m, out Matrix4F result)
        {
            result = new Matrix4F
            {
                M11 = (float)m.M11, M12 = (float)m.M12, M13 = (float)m.M13, M14 = (float)m.M14,
                M21 = (float)m.M21, M22 = (float)m.M22, M23 = (float)m.M23, M24 = (float)m.M24,
                M31 = (float)m.M31, M32 = (float)m.M32, M33 = (float)m.M33, M34 = (float)m.M34,
                M41 = (float)m.M41, M42 = (float)m.M42, M43 = (float)m.M43, M44 = (float)m.M44
            };
        }

        public static Matrix4D operator *(Matrix4D a, Matrix4D b)
        {
            return new Matrix4D
            {
                M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
                M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
                M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
                M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,
                M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
                M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
                M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
                M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,
                M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
                M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
                M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
                M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,
                M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
                M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
                M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
                M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44
            };
        }
    }
}
