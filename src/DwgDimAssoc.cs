/*
 * Holds an integer id with two geometry and trimmed-curve pairs, all publicly settable.
 */
using SpaceClaim.Geometry;

class DwgDimAssoc
{
    public int id;
    public IGeometry geom1;
    public ITrimmedCurve trimCurve1;
    public IGeometry geom2;
    public ITrimmedCurve trimCurve2;

    public  DwgDimAssoc(int id)
    {
        this.id = id;
    }

    /// <summary>
    /// Leaves id zero and all four references null.
    /// </summary>
    public DwgDimAssoc()
    {
    }
}
