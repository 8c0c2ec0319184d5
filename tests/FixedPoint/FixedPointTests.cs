/*
 * Checks the fixed-point number, vector and collision types against ordinary float math. Results
 * are compared through Near, within a few 1/65536 steps by default, or with a looser tolerance
 * where lookup tables limit precision. FFloat64 angles are built in raw units by Angle.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Collision;
using Xunit;

namespace Tests.FixedPoint
{
    public class FixedPointTests
    {
        const float Step = 1f / 65536;

        /// <summary>
        /// The default tolerance is 4/65536, about 0.000061, and both ends of the range are
        /// inclusive.
        /// </summary>
        static void Near(float expected, float actual, float tolerance = 4 * Step)
        {
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }

        // Angle unit of Sin/Atan2: raw 32768 is a full turn.
        static FFloat64 Angle(int degree)
        {
            FFloat64 a = new FFloat64();
            // Integer division truncates: 90° gives 8192, 180° 16384 and 270° 24576, while 1°
            // would give 91 rather than 91.02.
            a.Set32Value(degree * 32768L / 360);
            return a;
        }

        [Fact]
        public void FFloat32ArithmeticFollowsFloatMath()
        {
            FFloat32 a = new FFloat32(123.25f);
            FFloat32 b = new FFloat32(-7.5f);
            Near(115.75f, (a + b).FloatValue);
            Near(130.75f, (a - b).FloatValue);
            // the raw product needs more than 32 bits before the shift
            Near(-924.375f, (a * b).FloatValue);
            Near(123.25f / -7.5f, (a / b).FloatValue);
            Near(2465f, (a * 20).FloatValue);
            Near(1.41421356f, Math.Sqrt(new FFloat32(2)).FloatValue);
            Assert.Equal(123, a.Round());
            // -7.5 rounds to -8, so a halfway value does not round up toward +∞, which would give
            // -7.
            Assert.Equal(-8, Math.RoundToInt(b));
            Assert.True(b < 0 && a > b && a == new FFloat32(123.25f));
        }

        [Fact]
        public void F32Vector2DistanceNormaliseAndAngleFollowFloatMath()
        {
            F32Vector2 a = new F32Vector2(1.5f, -2f);
            F32Vector2 b = new F32Vector2(-1.5f, 2f);
            // The difference is (3, -4), so the distance is 5.
            Near(5f, F32Vector2.Distance(a, b).FloatValue);

            F32Vector2 n = new F32Vector2(3f, 4f).Normalize();
            Near(0.6f, n.x.FloatValue);
            Near(0.8f, n.y.FloatValue);
            // A zero vector normalises to zero instead of dividing by its zero length.
            Assert.Equal(F32Vector2.kZero, F32Vector2.kZero.Normalize());

            // angles in degrees, within the tables' step
            Near(53.1301f, new F32Vector2(3f, 4f).Angle().FloatValue, 0.05f);
            Near(135f, new F32Vector2(-2f, 2f).Angle().FloatValue, 0.05f);
            // (-1, -2) gives 243.43°, that is 180° + 63.43°, so angles come out between 0 and 360
            // rather than negative.
            Near(243.4349f, new F32Vector2(-1f, -2f).Angle().FloatValue, 0.05f);
            Near(-0.5f, FFloat32.CosDeg(new FFloat32(120)).FloatValue, 0.001f);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(90)]
        [InlineData(180)]
        [InlineData(270)]
        public void FFloat64SinAndAtan2ReadTheTables(int degree)
        {
            double rad = degree * System.Math.PI / 180;
            Near((float)System.Math.Sin(rad), FFloat64.Sin(Angle(degree)).FloatValue, 0.001f);

            FFloat64 atan = FFloat64.Atan2(new FFloat64((float)System.Math.Sin(rad)), new FFloat64((float)System.Math.Cos(rad)));
            // For 270° the raw result must lie within 2 of 24576, so Atan2 gives the positive
            // angle rather than -90°.
            Assert.InRange(atan.To32Value(), Angle(degree).To32Value() - 2, Angle(degree).To32Value() + 2);
        }

        [Fact]
        public void MathCollisionHitsAndMisses()
        {
            Circle2D circle = new Circle2D(new F32Vector2(0f, 0f), new FFloat32(1));
            Rect2D rect = new Rect2D(new F32Vector2(2f, 0f), new FFloat32(2), new FFloat32(1));
            // clockwise triangle
            PolyRect2D poly = new PolyRect2D(new[] { new F32Vector2(0f, 3f), new F32Vector2(2f, 0f), new F32Vector2(-2f, 0f) });

            // Centres 1.5 apart equal the radii's sum of 1 + 0.5, so circles that only touch count
            // as a hit; raising the second circle by 1 puts it √3.25 ≈ 1.80 away, a miss.
            Assert.True(MathCollision.IsHit(circle, new Circle2D(new F32Vector2(1.5f, 0f), new FFloat32(0.5f))));
            Assert.False(MathCollision.IsHit(circle, new Circle2D(new F32Vector2(1.5f, 1f), new FFloat32(0.5f))));

            Assert.True(MathCollision.IsHit(circle, rect));
            Assert.False(MathCollision.IsHit(new Circle2D(new F32Vector2(0.5f, 1.2f), new FFloat32(0.5f)), rect));
            Assert.True(MathCollision.IsHit(rect, new Rect2D(new F32Vector2(3.5f, 0.5f), new FFloat32(1), new FFloat32(1))));
            Assert.False(MathCollision.IsHit(rect, new Rect2D(new F32Vector2(4.5f, 0f), new FFloat32(1), new FFloat32(1))));

            Assert.True(poly.IsHit(new F32Vector2(0f, 1f)));
            // (1.5, 2) lies outside the edge from (0, 3) to (2, 0), which at y = 2 is at x ≈ 0.67.
            Assert.False(poly.IsHit(new F32Vector2(1.5f, 2f)));
            // The circle at (0, -0.5) with radius 1 reaches y = 0.5, past the base at y = 0; the
            // one at (2, 2) stays about 1.11 from the nearest edge, more than its 0.5 radius.
            Assert.True(MathCollision.IsHit(poly, new Circle2D(new F32Vector2(0f, -0.5f), new FFloat32(1))));
            Assert.False(MathCollision.IsHit(poly, new Circle2D(new F32Vector2(2f, 2f), new FFloat32(0.5f))));
            Assert.True(MathCollision.IsHit(poly, rect));
            Assert.False(MathCollision.IsHit(poly, new Rect2D(new F32Vector2(3f, 3f), new FFloat32(1), new FFloat32(1))));
        }
    }
}
