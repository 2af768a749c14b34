/*
 * Turns a NURBS curve from the drawing reader into sketch curves, one per nonzero knot span.
 * `AddNurbsCurveCreate` walks the spans and calls `ExtractBezierPiece`, which rewrites each span
 * as a standalone Bezier piece with clamped knots. `BezierIsLine` then tests the piece, and a
 * straight piece is replaced by a two-point line. `CreateNurbsPiece` scales the control points by
 * the import's scale factor and builds the SpaceClaim curve. Each curve gets the entity's line
 * style and weight and is registered under the entity id.
 */
using System.Runtime.InteropServices;
using SpaceClaim.Geometry;
using SpaceClaim.Sketch;

namespace SpaceClaimImportUtils
{
    internal unsafe partial class Module1
    {
        /// <summary>
        /// Adds each span of the NURBS curve to the target's sketch as one Bezier piece, a piece
        /// that is really a line as an order-2 line; the first curve is registered under the id.
        /// </summary>
        internal static void AddNurbsCurveCreate(int id, int K, int N, double* knotsList, double* controlsList, double* weightsList, [MarshalAs(UnmanagedType.U1)] bool closed, [MarshalAs(UnmanagedType.U1)] bool periodic, AcadEntityProperties* entProperties)
        {
            // Reads the current import target, so `DwgInsertUtilTarget` must already be set.
            var t = GetDwgInsertUtilTarget();
            var container = DwgInsertUtil_GetSketchCurveContainer(t);
            var scale = DwgInsertUtil_GetScaleFactor(t);
            // Scratch space sized for one piece of order K: 2K knots, K points of three
            // coordinates each, and K weights. It is reused for every span.
            var pieceKnots = stackalloc double[2 * K];
            var pieceControls = stackalloc double[3 * K];
            var pieceWeights = stackalloc double[K];
            if (weightsList == null)
            {
                // A null weights list makes every piece non-rational, and `ExtractBezierPiece`
                // then skips all its weight steps.
                pieceWeights = null;
            }
            // Room for an order-2 line: knots a, a, b, b and two 3D points.
            var lineKnots = stackalloc double[4];
            var lineControls = stackalloc double[6];
            // The reader hands the whole knot vector, so closed and periodic curves need nothing more.
            for (int i = K - 1; i < N; ++i)
            {
                // Zero-length spans are skipped. They would add no geometry, and in
                // `ExtractBezierPiece` a zero-length span would make the blending denominators
                // zero.
                if (knotsList[i + 1] == knotsList[i])
                {
                    continue;
                }
                // The span's 2K knots and K control points start K-1 places before it.
                var first = i - K + 1;
                // The last span read has i = N-1, so the knot list must hold at least N+K values
                // and the control list N points. Example: K=4 and N=5 give spans [k3,k4] and
                // [k4,k5]; the first reads knots 0..7 and points 0..3.
                ExtractBezierPiece(K, knotsList + first, controlsList + first * 3, weightsList == null ? null : weightsList + first, 3, knotsList + i, pieceKnots, pieceControls, pieceWeights);
                ISketchCurve curve;
                if (BezierIsLine(K, pieceKnots, pieceControls, 3, lineKnots, lineControls))
                {
                    // The line path never passes weights, so the line is built as a non-rational
                    // curve.
                    curve = CreateNurbsPiece(container, 2, lineKnots, lineControls, null, scale);
                }
                else
                {
                    curve = CreateNurbsPiece(container, K, pieceKnots, pieceControls, pieceWeights, scale);
                }
                SetLineStyleAndLineWeight(curve, entProperties->lineType, entProperties->lineWeight);
                // `AddItemCurves` keeps only the first curve given for an id. Later pieces of the
                // same curve are created but are not in the handle map.
                AddItemCurves(t, id, curve);
            }
        }

        /// <summary>
        /// Creates the sketch curve of one Bezier piece of the given order, scaled.
        /// </summary>
        static ISketchCurve CreateNurbsPiece(ISketchCurveContainer container, int order, double* knots, double* controls, double* weights, double scale)
        {
            // Knots and weights are copied unchanged; only the coordinates are multiplied by
            // `scale`.
            var knotValues = new double[2 * order];
            var points = new Point3D[order];
            var weightValues = weights == null ? null : new double[order];
            for (int i = 0; i < order; ++i)
            {
                knotValues[i] = knots[i];
                knotValues[order + i] = knots[order + i];
                points[i] = new Point3D(controls[3 * i] * scale, controls[3 * i + 1] * scale, controls[3 * i + 2] * scale);
                if (weights != null)
                {
                    weightValues[i] = weights[i];
                }
            }
            // A null weight array is passed through as-is.
            return SketchCurve.Create(container, new NurbsCurve(order, knotValues, points, weightValues));
        }

        /// <summary>
        /// Extracts the Bezier piece of a NURBS curve over the specified knot interval.
        /// </summary>
        internal static void ExtractBezierPiece(int K, double* KNOTS, double* CONTROLS, double* WEIGHTS, int DIMENSION, double* INTERVAL, double* OUTPUT_KNOTS, double* OUTPUT_CONTROLS, double* OUTPUT_WEIGHTS)
        {
            int i, j;
            // Copies the 2K knots and the K control points around the span into the output
            // buffers; all later work happens in those buffers.
            double* knots = KNOTS;
            double* outputKnots = OUTPUT_KNOTS;
            for (i = 0; i < K; i++)
            {
                *outputKnots = *knots++;
                outputKnots++;
                *outputKnots = *knots++;
                outputKnots++;
            }
            double* controls = CONTROLS;
            double* outputControls = OUTPUT_CONTROLS;
            for (i = 0; i < K * DIMENSION; ++i)
            {
                *outputControls = *controls++;
                outputControls++;
            }
            double a, b, alpha, notAlpha, weight;
            // Rational points are moved into homogeneous form (point times weight) so they can be
            // blended linearly; the last loop divides the weights back out.
            if (WEIGHTS != null)
            {
                for (i = 0; i < K; ++i)
                {
                    weight = WEIGHTS[i];
                    OUTPUT_WEIGHTS[i] = weight;
                    for (j = 0; j < DIMENSION; ++j)
                    {
                        OUTPUT_CONTROLS[i * DIMENSION + j] *= weight;
                    }
                }
            }
            // INTERVAL points at the span's own knots, so a equals output knot K-1 and b equals
            // output knot K.
            a = *INTERVAL;

            // Each pass blends neighbouring points by alpha, a's position between two knots. After
            // K-1 passes the piece starts at a, so the first K knots can all be set to a. The knot
            // at j+i is at most a and the one at j+K at least b, so the denominator is at least
            // b-a, which is positive for the spans the caller keeps.
            for (i = 1; i < K; ++i)
            {
                for (j = 0; j < K - i; ++j)
                {
                    // Example with K=2: the only step has i=1, j=0, and output knot 1 equals a, so
                    // alpha is 0 and a linear piece comes through unchanged.
                    alpha = (a - OUTPUT_KNOTS[j + i]) / (OUTPUT_KNOTS[j + K] - OUTPUT_KNOTS[j + i]);
                    notAlpha = 1.0 - alpha;
                    for (int dim = 0; dim < DIMENSION; ++dim)
                    {
                        OUTPUT_CONTROLS[j * DIMENSION + dim] = notAlpha * OUTPUT_CONTROLS[j * DIMENSION + dim] + alpha * OUTPUT_CONTROLS[(j + 1) * DIMENSION + dim];
                    }
                    if (WEIGHTS != null)
                    {
                        OUTPUT_WEIGHTS[j] = notAlpha * OUTPUT_WEIGHTS[j] + alpha * OUTPUT_WEIGHTS[j + 1];
                    }
                }
            }
            for (i = 0; i < K; ++i)
            {
                OUTPUT_KNOTS[i] = a;
            }
            // The same blending from the right end, walking j downward so each point still reads
            // its unblended left neighbour. The last K knots then become b, which gives knots
            // a..a, b..b.
            b = INTERVAL[1];
            for (i = 1; i < K; ++i)
            {
                for (j = K - 1; j >= i; --j)
                {
                    alpha = (b - OUTPUT_KNOTS[j]) / (OUTPUT_KNOTS[j + K - i] - OUTPUT_KNOTS[j]);
                    notAlpha = 1.0 - alpha;
                    for (int dim = 0; dim < DIMENSION; ++dim)
                    {
                        OUTPUT_CONTROLS[j * DIMENSION + dim] = notAlpha * OUTPUT_CONTROLS[(j - 1) * DIMENSION + dim] + alpha * OUTPUT_CONTROLS[j * DIMENSION + dim];
                    }
                    if (WEIGHTS != null)
                    {
                        OUTPUT_WEIGHTS[j] = notAlpha * OUTPUT_WEIGHTS[j - 1] + alpha * OUTPUT_WEIGHTS[j];
                    }
                }
            }
            for (i = K; i < K + K; ++i)
            {
                OUTPUT_KNOTS[i] = b;
            }
            if (WEIGHTS != null)
            {
                for (i = 0; i < K; ++i)
                {
                    // A zero blended weight would divide by zero here, so the weights must stay
                    // nonzero.
                    weight = 1.0 / OUTPUT_WEIGHTS[i];
                    for (j = 0; j < DIMENSION; ++j)
                    {
                        OUTPUT_CONTROLS[i * DIMENSION + j] *= weight;
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the specified Bezier is really just a line.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool BezierIsLine(int K, double* KNOTS, double* CONTROLS, int DIMENSION, double* OUTPUT_KNOTS, double* OUTPUT_CONTROLS)
        {
            int i, j;
            // Squared lengths are compared to 1e-12, so in distance terms the test is about 1e-6
            // in the drawing's own units, before scaling.
            var tol = 1E-12;
            double v1, v2, v1sum, v2sum, along, chordSum;
            bool IsLine;
            v2sum = 0.0;
            v1sum = 0.0;
            IsLine = false;
            for (i = 0; i < DIMENSION; ++i)
            {
                // The first and last legs of the control polygon are measured: if either one has
                // zero length within 1e-12, squared, and the inner points lie on the chord (below),
                // the piece is replaced by a two-point line.
                v1 = CONTROLS[DIMENSION + i] - CONTROLS[DIMENSION * 0 + i];
                v1sum = v1sum + v1 * v1;
                // The last leg is read from point K-2, so K must be at least 2. With K=2 both legs
                // are the same segment.
                v2 = CONTROLS[(K - 1) * DIMENSION + i] - CONTROLS[(K - 2) * DIMENSION + i];
                v2sum = v2sum + v2 * v2;
            }
            if (v1sum < tol || v2sum <= tol)
            {
                IsLine = true;
            }
            // A collapsed leg alone doesn't make a line: each inner control point must be within
            // 1e-6 of the chord from the first control point to the last.
            for (j = 1; IsLine && j < K - 1; ++j)
            {
                along = 0.0;
                chordSum = 0.0;
                for (i = 0; i < DIMENSION; ++i)
                {
                    v1 = CONTROLS[j * DIMENSION + i] - CONTROLS[i];
                    v2 = CONTROLS[(K - 1) * DIMENSION + i] - CONTROLS[i];
                    along = along + v1 * v2;
                    chordSum = chordSum + v2 * v2;
                }
                // `along` is the inner point's projection parameter on the chord. For a chord of
                // near-zero length (first and last points coincide), it is 0, so the distance is
                // measured from the first point.
                along = chordSum > tol ? along / chordSum : 0.0;
                v1sum = 0.0;
                for (i = 0; i < DIMENSION; ++i)
                {
                    v1 = CONTROLS[j * DIMENSION + i] - CONTROLS[i] - along * (CONTROLS[(K - 1) * DIMENSION + i] - CONTROLS[i]);
                    v1sum = v1sum + v1 * v1;
                }
                // The loop stops at the first inner point off the chord, and the result is then
                // `false`.
                IsLine = v1sum <= tol;
            }
            if (IsLine)
            {
                // Knots K-1 and K of the piece are its span ends a and b, so the line has knots a,
                // a, b, b and the piece's first and last points.
                OUTPUT_KNOTS[0] = KNOTS[K - 1];
                OUTPUT_KNOTS[1] = KNOTS[K - 1];
                OUTPUT_KNOTS[2] = KNOTS[K];
                OUTPUT_KNOTS[3] = KNOTS[K];
                for (i = 0; i < DIMENSION; ++i)
                {
                    OUTPUT_CONTROLS[DIMENSION * 0 + i] = CONTROLS[DIMENSION * 0 + i];
                    OUTPUT_CONTROLS[DIMENSION + i] = CONTROLS[(K - 1) * DIMENSION + i];
                }
                return true;
            }
            return false;
        }
    }
}
