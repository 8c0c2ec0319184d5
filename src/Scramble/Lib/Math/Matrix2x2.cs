/*
 * A 2x2 float matrix stored by rows (m00 m01 / m10 m11), with a determinant, an inverse, a
 * rotation and multiplication by a column vector; Line2D uses it to solve for a crossing point.
 */
using System;
using UnityEngine;

namespace Scramble.Lib.Math
{
    public struct Matrix2x2
    {
        public float m00;
        public float m01;
        public float m10;
        public float m11;

        public Matrix2x2(float m00, float m01, float m10, float m11)
        {
            this.m00 = m00;
            this.m01 = m01;
            this.m10 = m10;
            this.m11 = m11;
        }

        /// <summary>
        /// v1 and v2 become the columns, so m * (a, b) = a*v1 + b*v2.
        /// </summary>
        public Matrix2x2(Vector2 v1, Vector2 v2)
        {
            this.m00 = v1.x;
            this.m01 = v2.x;
            this.m10 = v1.y;
            this.m11 = v2.y;
        }

        public static Matrix2x2 zero { get { return new Matrix2x2( 0f,  0f,  0f,  0f); } }

        public static Matrix2x2 identity { get { return new Matrix2x2(1f, 0f, 0f, 1f); } }

        public float determinant { get { return ((m00 * m11) - (m01 * m10)); } }

        public static Matrix2x2 Inverse(Matrix2x2 m)
        {
            var det = m.determinant;
            // Only an exact zero determinant is caught here; the zero matrix is returned, so
            // multiplying by it gives a zero vector.
            if (det == 0f)
            {
                return zero;
            }

            return new Matrix2x2(
                 (m.m11 / det), (-m.m01 / det),
                (-m.m10 / det), ( m.m00 / det));
        }

        public Matrix2x2 inverse { get { return Inverse(this); } }
        
        /// <summary>
        /// 回転行列生成
        /// </summary>
        public static Matrix2x2 Rotate(float radian)
        {
            // Counterclockwise rotation with y up: Rotate(pi/2) * (1, 0) gives (0, 1), up to float
            // rounding.
            var cos = Mathf.Cos(radian);
            var sin = Mathf.Sin(radian);
            return new Matrix2x2(
                    cos, -sin,
                    sin,  cos);
        }

        public static Vector2 operator *(Matrix2x2 m, Vector2 v)
        {
            return new Vector2(
                    ((m.m00 * v.x) + (m.m01 * v.y)),
                    ((m.m10 * v.x) + (m.m11 * v.y)));
        }
    }
}
