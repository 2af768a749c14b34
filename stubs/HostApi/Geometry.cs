// Stand-in of the host CAD system's API: plain in-memory geometry.
using System;

namespace SpaceClaim.Geometry
{
    public interface IPlane
    {
    }

    public interface IGeometry
    {
    }

    public interface ITrimmedCurve
    {
        IGeometry Geometry { get; }
    }

    public class TrimmedCurve : ITrimmedCurve
    {
        public TrimmedCurve(IGeometry geometry)
        {
            Geometry = geometry;
        }

        public IGeometry Geometry { get; }
    }

    public struct Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override string ToString()
        {
            return FormattableString.Invariant($"({X:0.###}, {Y:0.###}, {Z:0.###})");
        }
    }

    /// <summary>
    /// A NURBS curve; weights are null for a non-rational one.
    /// </summary>
    public class NurbsCurve : IGeometry
    {
        public NurbsCurve(int order, double[] knots, Point3D[] controlPoints, double[] weights)
        {
            Order = order;
            Knots = knots;
            ControlPoints = controlPoints;
            Weights = weights;
        }

        public int Order { get; }
        public double[] Knots { get; }
        public Point3D[] ControlPoints { get; }
        public double[] Weights { get; }
    }
}
