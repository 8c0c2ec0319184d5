/*
 * Represents an infinite line, a ray or a segment in 2D by a start point p1, a second point p2 and
 * dir = p2 - p1, and answers point-on-line, parallel, collinear, crossing and distance queries.
 * Only the static factories build instances, and each sets the type and then calls
 * InitWith2Points; the ray and segment factories also set which endpoints count. Point tests
 * combine a near-zero cross product for collinearity with per-axis bound checks in IsInLineBox.
 * IsCross either tests the crossing point that CrossingPoint solves for with Matrix2x2, or, for
 * collinear pieces, runs an overlap check chosen by the pair of types.
 */
using System;
using UnityEngine;

namespace Scramble.Lib.Math
{
    public class Line2D
    {
        /// <summary>
        /// Selects which bounds IsInLineBox applies: none for LINE, p1 only for RAY, and p1 and p2
        /// for SEGMENT.
        /// </summary>
        public enum LineType
        {
            LINE,
            RAY,
            SEGMENT,
        }

        private LineType m_lineType;

        private Vector2 m_p1;

        private Vector2 m_p2;

        /// <summary>
        /// Kept equal to p2 - p1 by both Init methods, and the queries read it instead of
        /// recomputing it, so p1, p2 and dir must change together.
        /// </summary>
        private Vector2 m_dir;

        /// <summary>
        /// m_includeP1 and m_includeP2 say whether each endpoint itself counts as on the piece;
        /// when one is false, IsValidSide uses a strict comparison at that end, and LINE ignores
        /// both.
        /// </summary>
        private bool m_includeP1;

        private bool m_includeP2;

        /// <summary>
        /// Endpoints default to included, and the factories follow this call with InitWith2Points.
        /// </summary>
        private Line2D(LineType lineType)
        {
            this.m_lineType = lineType;

            this.m_includeP1 = true;
            this.m_includeP2 = true;
        }

        // line //

        public static Line2D GetLineWith2Points(Vector2 p1, Vector2 p2)
        {
            var l = new Line2D(LineType.LINE);
            l.InitWith2Points(p1, p2);
            return l;
        }

        /// <summary>
        /// Builds y = a*x + b from its points at x = 0 and x = 1; for a = 2 and b = 1 these are (0,
        /// 1) and (1, 3).
        /// </summary>
        public static Line2D GetLineWithLinierFunction(float a, float b)
        {
            var l = new Line2D(LineType.LINE);
            l.InitWith2Points(
                new Vector2(0, b),
                new Vector2(1, a + b));
            return l;
        }

        /// <summary>
        /// This builds a*x + b*y + c = 0 through its two axis intercepts, or through the origin and
        /// (b, -a) when c is zero. For example a = 1, b = 2,
        /// c = -4 gives (0, 2) and (4, 0). A zero a or b divides by zero and gives infinite or NaN
        /// points.
        /// </summary>
        public static Line2D GetLineWithLinierFunction(float a, float b, float c)
        {
            var l = new Line2D(LineType.LINE);
            l.InitWith2Points(
                new Vector2(0, -c / b),
                c == 0f ? new Vector2(b, -a) : new Vector2(-c / a, 0));
            return l;
        }

        // ray //

        public static Line2D GetRayWith2Points(Vector2 pBorder, Vector2 pAnother, bool includeBorder = true)
        {
            // pBorder becomes p1, the start of the ray, and pAnother only fixes the direction,
            // because IsInLineBox bounds a ray by p1 alone; includeP2 stays true and has no effect
            // for a ray.
            var l = new Line2D(LineType.RAY);
            l.InitWith2Points(pBorder, pAnother);
            l.m_includeP1 = includeBorder;
            return l;
        }

        // segment //

        public static Line2D GetSegmentWith2Points(Vector2 p1, Vector2 p2, bool includeP1 = true, bool includeP2 = true)
        {
            var l = new Line2D(LineType.SEGMENT);
            l.InitWith2Points(p1, p2);
            l.m_includeP1 = includeP1;
            l.m_includeP2 = includeP2;
            return l;
        }

        //

        public LineType lineType { get { return m_lineType; } }

        public Vector2 p1 { get { return m_p1; } }

        public Vector2 p2 { get { return m_p2; } }

        public Vector2 dir { get { return m_dir; } }

        public bool includeP1 { get { return m_includeP1; } }

        public bool includeP2 { get { return m_includeP2; } }

        /// <summary>
        /// 指定した座標が線に乗っているかのチェック
        /// </summary>
        public bool IsIn(Vector2 pos)
        {
            // 直線上か
            if (!IsParallelVector(this.dir, pos - p1))
            {
                // pos - p1 must be parallel to dir; pos equal to p1 gives a zero vector, which
                // passes this test, and the box check then decides.
                return false;
            }
            // 線の箱の中にあるか
            return IsInLineBox(pos);
        }

        /// <summary>
        /// 指定した線と平行か
        /// </summary>
        public bool IsParallel(Line2D l)
        {
            // Compares directions only, so any collinear piece also counts as parallel, and a
            // zero-length dir counts as parallel to everything because its cross product is zero.
            return IsParallelVector(this.dir, l.dir);
        }

        /// <summary>
        /// 指定した線と同一直線上にあるか
        /// </summary>
        public bool IsOnSameLine(Line2D l)
        {
            if (!IsParallel(l))
            {
                return false;
            }
            // Parallel directions, plus the offset from this.p1 to l.p1 lying along dir, mean that
            // both pieces lie on one infinite line, whatever their types and bounds.
            return IsParallelVector(this.dir, l.p1 - this.p1);
        }

        /// <summary>
        /// 指定した線との交点
        /// </summary>
        /// <param name="l"></param>
        /// <returns></returns>
        public Vector2 CrossingPoint(Line2D l)
        {
            if (IsParallel(l))
            {
                // Parallel pieces have no single crossing point, so a NaN vector is returned.
                return new Vector2(float.NaN, float.NaN);
            }

            var shirt = l.p1 - this.p1;
            // The two directions are the columns, so m * (a, b) = a*dir + b*l.dir, and solving
            // this for the offset l.p1 - p1 gives a, the position along this line in units of dir.
            // Example: p1 (0,0), dir (1,0), l.p1 (2,-1) and l.dir (0,2) give shirt (2,-1), ab
            // (2,-0.5) and the point (2,0).
            var m = new Matrix2x2(this.dir, l.dir);
            var ab = m.inverse * shirt;
            // Only ab.x is used; the point lies on the infinite line and is not clamped to either
            // piece's bounds, so IsCross checks it with IsIn on both pieces.
            return p1 + (ab.x) * dir;
        }

        /// <summary>
        /// 指定した線と交差するかのチェック
        /// </summary>
        public bool IsCross(Line2D l)
        {
            // まずは平行チェック
            if (IsParallel(l))
            {
                if (IsOnSameLine(l))
                {
                    // 完全に被っている場合
                    if (lineType == LineType.LINE || l.lineType == LineType.LINE)
                    {
                        // ひとつでも直線だとかならず交差する
                        return true;
                    }
                    // Two collinear rays overlap over a length when they point the same way, which
                    // shows as a positive product of direction components on either axis. When
                    // they point opposite ways, they overlap only if l's start lies on this ray.
                    // Example: this from (0,0) along (1,0) and l from (3,0) along (-1,0) share the
                    // stretch from x = 0 to x = 3.
                    if (lineType == LineType.RAY && l.lineType == LineType.RAY)
                    {
                        // （両線が半直線の場合）
                        if (0f < dir.x * l.dir.x)
                        {
                            return true;
                        }
                        if (0f < dir.y * l.dir.y)
                        {
                            return true;
                        }
                        if (IsIn(l.p1))
                        {
                            if (l.includeP1)
                            {
                                return true;
                            }
                            else
                            {
                                // Opposite rays whose starts coincide touch only at that one
                                // point, which l excludes here, so they cross only if the starts
                                // differ.
                                return p1 != l.p1;
                            }
                        }
                        return false;
                    }
                    // IsCrossSub1 takes the ray first, so the arguments are ordered by type here
                    // and in the mirrored case below.
                    if (lineType == LineType.RAY && l.lineType == LineType.SEGMENT)
                    {
                        // （一方が半直線、もう一方が線分）
                        return IsCrossSub1(this, l);
                    }
                    if (lineType == LineType.SEGMENT && l.lineType == LineType.RAY)
                    {
                        // （一方が半直線、もう一方が線分）
                        return IsCrossSub1(l, this);
                    }
                    // （両線が線分の場合）
                    return IsCrossSub2(this, l);
                }
                // Parallel pieces on different lines share no point.
                return false;
            }

            // 交点が線上かのチェック
            var p = CrossingPoint(l);
            // For non-parallel pieces, the crossing point of the infinite lines must lie within
            // both pieces' bounds, with the endpoint flags applied.
            return (IsIn(p) && l.IsIn(p));
        }

        /// <summary>
        /// 点との距離
        /// </summary>
        public float Distance(Vector2 pos)
        {
            // Rewrites the line as a*x + b*y + c = 0 with normal (dir.y, -dir.x) through p1, takes
            // the signed distance and then drops its sign; the distance is measured to the
            // infinite line, whatever the type. Example: p1 (0,0) and dir (1,0) give a = 0, b = -1
            // and c = 0, so pos (3,2) gives -2, which is returned as 2. A zero dir makes the
            // division 0/0, so the result is NaN.
            var a = dir.y;
            var b = -dir.x;
            var c = -(dir.y * p1.x - dir.x * p1.y);
            var d = (a * pos.x + b * pos.y + c) / Mathf.Sqrt(a * a + b * b);
            if (d < 0f)
            {
                d *= -1;
            }
            return d;
        }

        //

        private void InitWith2Points(Vector2 p1, Vector2 p2)
        {
            m_p1 = p1;
            m_p2 = p2;
            m_dir = p2 - p1;
        }

        /// <summary>
        /// Derives p2 as p + dir, so the fields keep the same relation as after InitWith2Points.
        /// </summary>
        private void InitWithPointAndDir(Vector2 p, Vector2 dir)
        {
            m_p1 = p;
            m_dir = dir;
            m_p2 = p + dir;
        }

        /// <summary>
        /// Tests whether the 2D cross product v1.x*v2.y - v1.y*v2.x is near zero, using the
        /// relative tolerance of NearlyEquals; a zero vector on either side always passes.
        /// </summary>
        private static bool IsParallelVector(Vector2 v1, Vector2 v2)
        {
            return NearlyEquals(v1.x * v2.y, v1.y * v2.x);
        }

        private bool IsInLineBox(Vector2 pos)
        {
            switch (lineType)
            {
                case LineType.LINE:
                    // 直線なら箱が無限大なので絶対にIN
                    return true;
                // A ray is bounded by p1 alone, one axis at a time; an axis where dir is zero adds
                // no bound, since IsIn has already checked collinearity.
                case LineType.RAY:
                    return (
                        IsValidSide(p1.x, pos.x, dir.x, includeP1) &&
                        IsValidSide(p1.y, pos.y, dir.y, includeP1)
                        );
                // A segment point must be on the dir side of p1 and on the -dir side of p2 on each
                // axis. Example: with p1 (0,0) and p2 (2,0) and p2 excluded, pos (2,0) fails 2 < 2
                // on x, while (1,0) passes.
                case LineType.SEGMENT:
                    return (
                        IsValidSide(p1.x, pos.x, dir.x, includeP1) &&
                        IsValidSide(p1.y, pos.y, dir.y, includeP1) &&
                        IsValidSide(p2.x, pos.x, -dir.x, includeP2) &&
                        IsValidSide(p2.y, pos.y, -dir.y, includeP2)
                        );
            }
            // Reached only for a LineType value outside the three named ones.
            return false;
        }

        /// <summary>
        /// Collinear pieces: a ray and a segment overlap when either segment endpoint lies on the
        /// ray. An excluded endpoint inside the ray still counts, because the segment points next
        /// to it are also on the ray. An excluded endpoint at the ray's start does not count, since
        /// the overlap might be that one point; a segment reaching past the start then has its
        /// other endpoint on the ray.
        /// </summary>
        private static bool IsCrossSub1(Line2D ray, Line2D segment)
        {
            if (ray.IsIn(segment.p1))
            {
                if (segment.includeP1)
                {
                    return true;
                }
                else
                {
                    if (!NearlyEquals(ray.p1, segment.p1))
                    {
                        return true;
                    }
                }
            }
            if (ray.IsIn(segment.p2))
            {
                if (segment.includeP2)
                {
                    return true;
                }
                else
                {
                    if (!NearlyEquals(ray.p1, segment.p2))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks l2's endpoints against l1, then calls itself once with the roles swapped, so the
        /// endpoints of both segments get tested; switched stops a second swap. An excluded
        /// endpoint strictly inside the other segment still counts. One that coincides with an
        /// endpoint of the other counts only when the segments extend toward each other from it,
        /// which the direction sign tests decide.
        /// </summary>
        private static bool IsCrossSub2(Line2D l1, Line2D l2, bool switched = false)
        {
            // 端点が相手線分の中にあるか
            if (l1.IsIn(l2.p1))
            {
                if (l2.includeP1)
                {
                    return true;
                }
                else
                {
                    if (NearlyEquals(l1.p1, l2.p1))
                    {
                        // l2のp1がl1のp1と一致している場合
                        // l2のp1が有効になる（＝有効な交差がある）のは
                        // l1.dirとl2.dirの伸びる方向が逆になっているとき
                        if (0f < l1.dir.x * l2.dir.x)
                        {
                            return true;
                        }
                        if (0f < l1.dir.y * l2.dir.y)
                        {
                            return true;
                        }
                    }
                    else if (NearlyEquals(l1.p2, l2.p1))
                    {
                        // l2のp1がl1のp2と一致している場合
                        // l2のp1が有効になる（＝有効な交差がある）のは
                        // l1.dirとl2.dirの伸びる方向が同じ（＝逆にならない）ときのみ
                        if (Mathf.Sign(l1.dir.x) * Mathf.Sign(l2.dir.x) < 0f)
                        {
                            return true;
                        }
                        if (Mathf.Sign(l1.dir.y) * Mathf.Sign(l2.dir.y) < 0f)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            if (l1.IsIn(l2.p2))
            {
                if (l2.includeP2)
                {
                    return true;
                }
                else
                {
                    // （１つ目の if で既に判定済みだが見えやすいので一緒に書いておく）
                    if (NearlyEquals(l1.p1, l2.p2))
                    {
                        // Here l2.p2 sits at l1.p1, and l2 arrives there along l2.dir, so the
                        // segments overlap only if l1 heads back the opposite way. Mathf.Sign
                        // gives 1 for zero, so an axis where both directions are zero never reads
                        // as opposite.
                        if (Mathf.Sign(l1.dir.x) * Mathf.Sign(l2.dir.x) < 0f)
                        {
                            return true;
                        }
                        if (Mathf.Sign(l1.dir.y) * Mathf.Sign(l2.dir.y) < 0f)
                        {
                            return true;
                        }
                    }
                    else if (NearlyEquals(l1.p2, l2.p2))
                    {
                        // Here both segments end at the same point, so they overlap when their
                        // directions agree on an axis.
                        if (0f < l1.dir.x * l2.dir.x)
                        {
                            return true;
                        }
                        if (0f < l1.dir.y * l2.dir.y)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            if (!switched)
            {
                return IsCrossSub2(l2, l1, true);
            }
            return false;
        }

        /// <summary>
        /// Returns whether target lies on the dir side of origin along one axis. If dir is zero,
        /// this axis gives no bound, so the result is true.
        /// </summary>
        private static bool IsValidSide(float origin, float target, float dir, bool eq)
        {
            // A zero direction on this axis means the piece never moves along it, so this axis
            // puts no bound on the target.
            if (dir == 0f)
            {
                return true;
            }
            float smaller, bigger;
            if (0f < dir)
            {
                smaller = origin;
                bigger = target;
            }
            else
            {
                smaller = target;
                bigger = origin;
            }
            // When eq is false the bound is strict, which leaves an excluded endpoint out.
            // Example: origin 1, target 1 and dir 1 give 1 <= 1, true, when the endpoint is
            // included, and 1 < 1, false, when it is excluded.
            if (eq)
            {
                return (smaller <= bigger);
            }
            else
            {
                return (smaller < bigger);
            }
        }

        /// <summary>
        /// Relative comparison: the tolerance is toleranceRate times the absolute value of the
        /// larger of f1 and f2 by signed order. When either value is exactly zero, both are shifted
        /// by 1 and compared again at the default rate, which gives an absolute tolerance of about
        /// 1e-6 near zero; for example, 0 and 5e-7 compare as equal.
        /// </summary>
        private static bool NearlyEquals(float f1, float f2, float toleranceRate = 1e-06f)
        {
            if (f1 == 0f || f2 == 0f)
            {
                return NearlyEquals(f1 + 1f, f2 + 1f, 1e-06f);
            }
            var upper = (f1 < f2) ? f2 : f1;
            if (upper < 0) upper *= -1;
            upper *= toleranceRate;
            var absDif = f2 - f1;
            return (-upper <= absDif && absDif <= upper);
        }

        /// <summary>
        /// Each component must pass on its own, at the same rate.
        /// </summary>
        private static bool NearlyEquals(Vector2 v1, Vector2 v2, float toleranceRate = 1e-06f)
        {
            return (NearlyEquals(v1.x, v2.x, toleranceRate) && NearlyEquals(v1.y, v2.y, toleranceRate));
        }
    }
}
