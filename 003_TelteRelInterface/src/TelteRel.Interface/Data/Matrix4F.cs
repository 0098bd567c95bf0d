using System;
using System.Runtime.InteropServices;

namespace TelteRel.Interface.Data
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix4F
    {
        public static readonly Matrix4F Identity = new Matrix4F { M11 = 1f, M22 = 1f, M33 = 1f, M44 = 1f };

        public float M11;
        public float M12;
        public float M13;
        public float M14;

        public float M21;
        public float M22;
        public float M23;
        public float M24;

        public float M31;
        public float M32;
        public float M33;
        public float M34;

        public float M41;
        public float M42;
        public float M43;
        public float M44;

        public unsafe float this[int row, int column]
        {
            get
            {
                if (row < 0 || row > 3 || column < 0 || column > 3)
                    throw new ArgumentOutOfRangeException();
                fixed (float* m = &M11)
                {
                    return m[row * 4 + column];
                }
            }
            set
            {
                if (row < 0 || row > 3 || column < 0 || column > 3)
                    throw new ArgumentOutOfRangeException();
                fixed (float* m = &M11)
                {
                    m[row * 4 + column] = value;
                }
            }
        }

        public Vector3F GetTranslation()
        {
            return new Vector3F(M41, M42, M43);
        }

        public Matrix4F GetWithNewTranslation(Vector3F translation)
        {
            Matrix4F result = this;
            result.M41 = translation.X;
            result.M42 = translation.Y;
            result.M43 = translation.Z;
            return result;
        }

        public static Matrix4F Translation(float x, float y, float z)
        {
            Matrix4F result = Identity;
            result.M41 = x;
            result.M42 = y;
            result.M43 = z;
            return result;
        }

        public static Matrix4F Translation(Vector3F translation)
        {
            return Translation(translation.X, translation.Y, translation.Z);
        }

        public static Matrix4F Scaling(float scale)
        {
            return Scaling(scale, scale, scale);
        }

        public static Matrix4F Scaling(float x, float y, float z)
        {
            return new Matrix4F { M11 = x, M22 = y, M33 = z, M44 = 1f };
        }

        public static Matrix4F Scaling(Vector3F scale)
        {
            return Scaling(scale.X, scale.Y, scale.Z);
        }

        public static Matrix4F RotationAxis(Vector3F axis, double angle)
        {
            Vector3F n = axis.GetNormalized();
            double x = n.X;
            double y = n.Y;
            double z = n.Z;
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            double t = 1.0 - cos;
            Matrix4F result = Identity;
            result.M11 = (float)(x * x * t + cos);
            result.M12 = (float)(x * y * t + z * sin);
            result.M13 = (float)(x * z * t - y * sin);
            result.M21 = (float)(x * y * t - z * sin);
            result.M22 = (float)(y * y * t + cos);
            result.M23 = (float)(y * z * t + x * sin);
            result.M31 = (float)(x * z * t + y * sin);
            result.M32 = (float)(y * z * t - x * sin);
            result.M33 = (float)(z * z * t + cos);
            return result;
        }

        public static Matrix4F RotationAlign(Vector3F from, Vector3F to)
        {
            Vector3F f = from.GetNormalized();
            Vector3F t = to.GetNormalized();
            if (Vector3F.IsCollinear(f, t))
            {
                if (Vector3F.Dot(f, t) > 0f)
                    return Identity;
                Vector3F perpendicular = Vector3F.IsCollinear(f, Vector3F.UnitX) ? Vector3F.Cross(f, Vector3F.UnitY) : Vector3F.Cross(f, Vector3F.UnitX);
                return RotationAxis(perpendicular, Math.PI);
            }
            double cos = Math.Max(-1.0, Math.Min(1.0, Vector3F.Dot(f, t)));
            return RotationAxis(Vector3F.Cross(f, t), Math.Acos(cos));
        }

        public static Matrix4F RotationBetweanAxes(int fromAxisIndex, int toAxisIndex)
        {
            return RotationAlign(new Vector3F { [fromAxisIndex] = 1f }, new Vector3F { [toAxisIndex] = 1f });
        }

        public static Matrix4F LookAtRightHanded(Vector3F eye, Vector3F target, Vector3F up)
        {
            Vector3F zAxis = (eye - target).GetNormalized();
            Vector3F xAxis = Vector3F.Cross(up, zAxis).GetNormalized();
            Vector3F yAxis = Vector3F.Cross(zAxis, xAxis);
            return new Matrix4F
            {
                M11 = xAxis.X, M12 = yAxis.X, M13 = zAxis.X,
                M21 = xAxis.Y, M22 = yAxis.Y, M23 = zAxis.Y,
                M31 = xAxis.Z, M32 = yAxis.Z, M33 = zAxis.Z,
                M41 = -Vector3F.Dot(xAxis, eye), M42 = -Vector3F.Dot(yAxis, eye), M43 = -Vector3F.Dot(zAxis, eye),
                M44 = 1f
            };
        }

        public static Matrix4F Invert(Matrix4F matrix)
        {
            InvertRef(ref matrix, out Matrix4F result);
            return result;
        }

        public static unsafe void InvertRef(ref Matrix4F matrix, out Matrix4F result)
        {
            double* a = stackalloc double[32];
            fixed (float* m = &matrix.M11)
            {
                for (int row = 0; row < 4; row++)
                {
                    for (int column = 0; column < 4; column++)
                    {
                        a[row * 8 + column] = m[row * 4 + column];
                        a[row * 8 + 4 + column] = row == column ? 1.0 : 0.0;
                    }
                }
            }

            result = default(Matrix4F);
            for (int column = 0; column < 4; column++)
            {
                int pivot = column;
                for (int row = column + 1; row < 4; row++)
                {
                    if (Math.Abs(a[row * 8 + column]) > Math.Abs(a[pivot * 8 + column]))
                        pivot = row;
                }
                if (a[pivot * 8 + column] == 0.0)
                    return;
                if (pivot != column)
                {
                    for (int k = 0; k < 8; k++)
                    {
                        double swap = a[column * 8 + k];
                        a[column * 8 + k] = a[pivot * 8 + k];
                        a[pivot * 8 + k] = swap;
                    }
                }
                double inversePivot = 1.0 / a[column * 8 + column];
                for (int k = 0; k < 8; k++)
                    a[column * 8 + k] *= inversePivot;
                for (int row = 0; row < 4; row++)
                {
                    if (row == column)
                        continue;
                    double factor = a[row * 8 + column];
                    if (factor == 0.0)
                        continue;
                    for (int k = 0; k < 8; k++)
                        a[row * 8 + k] -= factor * a[column * 8 + k];
                }
            }

            fixed (float* r = &result.M11)
            {
                for (int row = 0; row < 4; row++)
                {
                    for (int column = 0; column < 4; column++)
                        r[row * 4 + column] = (float)a[row * 8 + 4 + column];
                }
            }
        }

        public static Matrix4F Transpose(Matrix4F m)
        {
            return new Matrix4F
            {
                M11 = m.M11, M12 = m.M21, M13 = m.M31, M14 = m.M41,
                M21 = m.M12, M22 = m.M22, M23 = m.M32, M24 = m.M42,
                M31 = m.M13, M32 = m.M23, M33 = m.M33, M34 = m.M43,
                M41 = m.M14, M42 = m.M24, M43 = m.M34, M44 = m.M44
            };
        }

        public static Vector3F TransformVector(ref Vector3F v, ref Matrix4F m)
        {
            return new Vector3F(
                v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31,
                v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32,
                v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33);
        }

        public static void MultiplyTo(ref Matrix4F a, ref Matrix4F b, out Matrix4F result)
        {
            result = new Matrix4F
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

        public bool Equals(Matrix4F m)
        {
            return M11 == m.M11 && M12 == m.M12 && M13 == m.M13 && M14 == m.M14 &&
                   M21 == m.M21 && M22 == m.M22 && M23 == m.M23 && M24 == m.M24 &&
                   M31 == m.M31 && M32 == m.M32 && M33 == m.M33 && M34 == m.M34 &&
                   M41 == m.M41 && M42 == m.M42 && M43 == m.M43 && M44 == m.M44;
        }

        public override bool Equals(object obj)
        {
            return obj is Matrix4F m && Equals(m);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                    hash = hash * 31 + this[row, column].GetHashCode();
            }
            return hash;
        }

        public static bool operator ==(Matrix4F m1, Matrix4F m2)
        {
            return m1.Equals(m2);
        }

        public static bool operator !=(Matrix4F m1, Matrix4F m2)
        {
            return !m1.Equals(m2);
        }

        public static Matrix4F operator *(Matrix4F m1, Matrix4F m2)
        {
            MultiplyTo(ref m1, ref m2, out Matrix4F result);
            return result;
        }

        public static Matrix4F operator *(float val, Matrix4F m)
        {
            return new Matrix4F
            {
                M11 = val * m.M11, M12 = val * m.M12, M13 = val * m.M13, M14 = val * m.M14,
                M21 = val * m.M21, M22 = val * m.M22, M23 = val * m.M23, M24 = val * m.M24,
                M31 = val * m.M31, M32 = val * m.M32, M33 = val * m.M33, M34 = val * m.M34,
                M41 = val * m.M41, M42 = val * m.M42, M43 = val * m.M43, M44 = val * m.M44
            };
        }
    }
}
