/*
 * Tests spline import: ExtractBezierPiece cuts one span of a B-spline into a Bezier segment,
 * BezierIsLine detects segments whose control polygon has a collapsed leg, and AddNurbsCurve uses
 * both to add one scaled sketch curve per span.
 */
using System.Linq;
using SpaceClaim.Annotations;
using SpaceClaim.Geometry;
using SpaceClaimImportUtils;
using Xunit;

public unsafe class SplineTests
{
    // A uniform cubic over knots 0 to 7: its span [3, 4] has the Bezier points
    // (P0 + 4 P1 + P2) / 6, (2 P1 + P2) / 3, (P1 + 2 P2) / 3 and (P1 + 4 P2 + P3) / 6.
    static readonly double[] UniformKnots = { 0, 1, 2, 3, 4, 5, 6, 7 };

    [Fact]
    public void ExtractBezierPieceGivesTheSpansBezierPoints()
    {
        // The Bezier points are (0+24+12)/6 = 6, (12+12)/3 = 8, (6+24)/3 = 10 and (6+48+30)/6 =
        // 14, on knots 3 and 4, each repeated four times.
        var piece = Extract(new double[] { 0, 6, 12, 30 }, null);
        Assert.Equal(new double[] { 3, 3, 3, 3, 4, 4, 4, 4 }, piece.knots);
        Assert.Equal(new double[] { 6, 8, 10, 14 }, piece.controls);
    }

    [Fact]
    public void ExtractBezierPieceOfARationalCurveBlendsThePointsWithTheirWeights()
    {
        // Weighted points 0, 12, 24, 30 and weights 1, 2, 2, 1 give Bezier weights 11/6, 2, 2, 11/6
        // and weighted Bezier points 12, 16, 20, 23.
        var piece = Extract(new double[] { 0, 6, 12, 30 }, new double[] { 1, 2, 2, 1 });
        // The Bezier weights are (1+8+2)/6 = 11/6, (4+2)/3 = 2, 2 and 11/6. Dividing the weighted
        // points gives 12/(11/6) = 72/11, 8, 10 and 23/(11/6) = 138/11.
        Assert.Equal(Round(new[] { 11 / 6.0, 2, 2, 11 / 6.0 }), Round(piece.weights));
        Assert.Equal(Round(new[] { 72 / 11.0, 8, 10, 138 / 11.0 }), Round(piece.controls));
    }

    static double[] Round(double[] values)
    {
        // Rounding to 12 places absorbs the floating error of these divisions.
        return values.Select(value => System.Math.Round(value, 12)).ToArray();
    }

    static (double[] knots, double[] controls, double[] weights) Extract(double[] controls, double[] weights)
    {
        // The buffers are sized for one cubic piece: eight knots, four control values and four
        // weights. A null weights array is pinned as a null pointer.
        var outKnots = new double[8];
        var outControls = new double[4];
        var outWeights = new double[4];
        fixed (double* knots = UniformKnots, points = controls, w = weights, k = outKnots, c = outControls, ow = outWeights)
        {
            // The arguments are order 4 and dimension 1, and knots + 3 points at the span's start
            // knot, 3.
            Module1.ExtractBezierPiece(4, knots, points, w, 1, knots + 3, k, c, ow);
        }
        return (outKnots, outControls, outWeights);
    }

    [Fact]
    public void BezierIsLineWhenALegOfTheControlPolygonCollapses()
    {
        // In the line case the first two points coincide, so the segment reduces to the chord from
        // (0, 0) to (4, 2). In the curve case (1, 1) lies off that chord.
        var knots = new double[] { 0, 0, 0, 1, 1, 1 };
        var lineKnots = new double[4];
        var linePoints = new double[4];
        fixed (double* k = knots, line = new double[] { 0, 0, 0, 0, 4, 2 }, curve = new double[] { 0, 0, 1, 1, 4, 2 }, lk = lineKnots, lp = linePoints)
        {
            Assert.False(Module1.BezierIsLine(3, k, curve, 2, lk, lp));
            Assert.True(Module1.BezierIsLine(3, k, line, 2, lk, lp));
        }
        // A cubic whose first leg collapses but whose inner points lie off the chord is curved.
        fixed (double* k = new double[] { 0, 0, 0, 0, 1, 1, 1, 1 }, curve = new double[] { 0, 0, 0, 0, 1, 3, 4, 2 }, lk = new double[4], lp = new double[4])
        {
            Assert.False(Module1.BezierIsLine(4, k, curve, 2, lk, lp));
        }
        // The line call writes a linear segment: knots 0, 0, 1, 1 and the end points (0, 0) and
        // (4, 2).
        Assert.Equal(new double[] { 0, 0, 1, 1 }, lineKnots);
        Assert.Equal(new double[] { 0, 0, 4, 2 }, linePoints);
    }

    [Fact]
    public void AddNurbsCurveAddsOneScaledCurveASpanWithTheEntitysStyle()
    {
        var util = new DwgInsertUtil();
        var part = Import.Start(&util, 2);
        fixed (char* name = "DASHED")
        {
            Module1.AddLineType(name, name, 0, null);
        }
        var entity = Import.Entity(1, "dashed", 50);
        // Order 4 with five points and the interior knot 1 gives two spans, [0, 1] and [1, 2], and
        // so two curves.
        var knots = new double[] { 0, 0, 0, 0, 1, 2, 2, 2, 2 };
        var points = new double[] { 0, 0, 0, 1, 2, 0, 2, 3, 0, 3, 2, 0, 4, 0, 0 };
        fixed (double* k = knots, p = points)
        {
            // The lowercase "dashed" finds the DASHED type, and a line weight of 50 maps to
            // Medium.
            Module1.AddNurbsCurve(7, 4, 5, k, p, null, false, false, &entity);
        }
        var curves = part.Curves.Select(curve => (NurbsCurve)curve.Shape.Geometry).ToArray();
        Assert.Equal(2, curves.Length);
        Assert.Equal(new Point3D(0, 0, 0), curves[0].ControlPoints[0]);
        // The pieces join: the first curve's last point is the second curve's first point.
        Assert.Equal(curves[0].ControlPoints[3], curves[1].ControlPoints[0]);
        // The import scale of 2 doubles the last point (4, 0, 0) to (8, 0, 0).
        Assert.Equal(new Point3D(8, 0, 0), curves[1].ControlPoints[3]);
        // Handle 7 maps to the first piece.
        Assert.Same(part.Curves[0], util.handleSketchCurveMap[7]);
        Assert.All(part.Curves, curve => Assert.Equal("DASHED", curve.LineStyle.Name));
        Assert.All(part.Curves, curve => Assert.Equal(LineWeight.Medium, curve.LineWeight));
    }

    [Fact]
    public void AddNurbsCurveMakesAPieceWithACollapsedLegALine()
    {
        var util = new DwgInsertUtil();
        var part = Import.Start(&util, 2);
        var entity = Import.Entity(1);
        fixed (double* k = new double[] { 0, 0, 0, 1, 1, 1 }, p = new double[] { 0, 0, 0, 0, 0, 0, 3, 4, 0 })
        {
            Module1.AddNurbsCurve(7, 3, 3, k, p, null, false, false, &entity);
        }
        var line = (NurbsCurve)part.Curves.Single().Shape.Geometry;
        Assert.Equal(2, line.Order);
        // The quadratic collapses to an order-2 line, and the scale of 2 takes its end (3, 4, 0)
        // to (6, 8, 0).
        Assert.Equal(new[] { new Point3D(0, 0, 0), new Point3D(6, 8, 0) }, line.ControlPoints);
    }
}
