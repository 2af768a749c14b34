// Stand-in of the host CAD system's API: sketches and their curves.
using System.Collections.Generic;
using SpaceClaim.Annotations;
using SpaceClaim.Geometry;

namespace SpaceClaim.Sketch
{
    public interface ISketch
    {
        T GetParent<T>() where T : class;
    }

    public class Sketch : ISketch
    {
        readonly object parent;

        public Sketch(object parent)
        {
            this.parent = parent;
        }

        public T GetParent<T>() where T : class
        {
            return parent as T;
        }
    }

    public interface ISketchCurveContainer
    {
        List<ISketchCurve> Curves { get; }
    }

    public interface ISketchCurve
    {
        ITrimmedCurve Shape { get; }
        LineWeight LineWeight { get; set; }
        ILineStyle LineStyle { get; set; }
    }

    public class SketchCurve : ISketchCurve
    {
        SketchCurve(IGeometry geometry)
        {
            Shape = new TrimmedCurve(geometry);
        }

        public ITrimmedCurve Shape { get; }
        public LineWeight LineWeight { get; set; }
        public ILineStyle LineStyle { get; set; }

        public static ISketchCurve Create(ISketchCurveContainer container, IGeometry geometry)
        {
            var curve = new SketchCurve(geometry);
            container.Curves.Add(curve);
            return curve;
        }
    }

    public static class SketchHelper
    {
        /// <summary>
        /// The stand-in's parts hold their sketch curves, so the part is its own container.
        /// </summary>
        public static ISketchCurveContainer DemandSketch(IPart part, IPlane plane, bool create)
        {
            return part;
        }
    }
}
