/// <summary>
/// The tolerance of a dimension, as the native reader lays it out.
/// </summary>
unsafe struct DwgDimensionTolerance
{
    public int type;
    public fixed char text[256];
    public double upper;
    public double lower;
}
