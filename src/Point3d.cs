/// <summary>
/// A native point: three packed doubles.
/// </summary>
struct Point3d
{
    public double x;
    public double y;
    public double z;
}
