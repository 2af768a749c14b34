/*
 * Carries one ordinate dimension's points, strings, measurement and flags as public fields, plus
 * unmanaged pointers that this class neither allocates nor frees.
 */
using SpaceClaim.Geometry;

class OrdinateDimensionData
{
    public int dimId;
    public SpaceClaim.IFramedEvaluation dimensionParent;
    public Point3D startPt;
    public Point3D endPt;
    public Point3D ptOnDimLine;
    public Point3D ptTextCenter;
    public unsafe AcadTextProperties* textProps;
    public unsafe AcadEntityProperties* entProps;
    public unsafe DwgDimensionTolerance* tolerance;
    /// <summary>
    /// These flags are independent, so nothing here stops both or neither being set.
    /// </summary>
    public bool usingXaxis;
    public bool usingYaxis;
    public double rotation;
    public string text;
    public string alttext;
    public double measurement;
    public bool isbase;
}
