/*
 * Pairs an integer id with a sketch curve, both public fields with no validation.
 */
using SpaceClaim.Sketch;

class DwgEntityAssoc
{
    public int id;
    public ISketchCurve curve;
}
