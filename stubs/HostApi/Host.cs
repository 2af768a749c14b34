// Stand-in of the host CAD system's API: plain in-memory objects that keep what they are given.
using System.Collections.Generic;
using System.Drawing;
using SpaceClaim.Annotations;
using SpaceClaim.Sketch;

namespace SpaceClaim
{
    public interface IDocument
    {
        IPart MainPart { get; }
        List<ILayer> Layers { get; }
        bool IsLightweight { get; }
        void ConvertToLightweight(bool lightweight);
    }

    public class Document : IDocument
    {
        public Document(string mainPartName)
        {
            MainPart = new Part(mainPartName, this);
        }

        public IPart MainPart { get; }
        public List<ILayer> Layers { get; } = new List<ILayer>();
        public bool IsLightweight { get; private set; }

        public void ConvertToLightweight(bool lightweight)
        {
            IsLightweight = lightweight;
        }
    }

    /// <summary>
    /// Where a part lives.
    /// </summary>
    public class PartContext
    {
        public PartContext(IDocument document)
        {
            Document = document;
        }

        public IDocument Document { get; }
    }

    /// <summary>
    /// A part holds its sketch curves itself.
    /// </summary>
    public interface IPart : ISketchCurveContainer
    {
        string Name { get; }
        PartContext Context { get; }
        List<Body> Bodies { get; }
        List<IComponent> Components { get; }
        List<IBodyDisplay> DisplayLists { get; }
        List<IDimensionPresentation> Dimensions { get; }
    }

    public class Part : IPart
    {
        public Part(string name, IDocument document)
        {
            Name = name;
            Context = new PartContext(document);
        }

        public string Name { get; }
        public PartContext Context { get; }
        public List<ISketchCurve> Curves { get; } = new List<ISketchCurve>();
        public List<Body> Bodies { get; } = new List<Body>();
        public List<IComponent> Components { get; } = new List<IComponent>();
        public List<IBodyDisplay> DisplayLists { get; } = new List<IBodyDisplay>();
        public List<IDimensionPresentation> Dimensions { get; } = new List<IDimensionPresentation>();

        /// <summary>
        /// The main part of the document that the evaluation lies in.
        /// </summary>
        public static IPart GetRootPartMaster(IPlanarEvaluation evaluation)
        {
            return evaluation.Part.Context.Document.MainPart;
        }
    }

    public class Body
    {
        public Body(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public interface IComponent
    {
        IPart Template { get; }
    }

    public class Component : IComponent
    {
        Component(IPart template)
        {
            Template = template;
        }

        public IPart Template { get; }

        /// <summary>
        /// Places the template part as a component under the parent part.
        /// </summary>
        public static IComponent Create(IPart parent, IPart template)
        {
            var component = new Component(template);
            parent.Components.Add(component);
            return component;
        }
    }

    public interface IFramedEvaluation
    {
        IPart Part { get; }
    }

    public interface IPlanarEvaluation : IFramedEvaluation
    {
    }

    public class PlanarEvaluation : IPlanarEvaluation
    {
        public PlanarEvaluation(IPart part)
        {
            Part = part;
        }

        public IPart Part { get; }
    }

    public interface ILayer
    {
        string Name { get; }
        Color Color { get; }
        bool IsVisible { get; set; }
        ILineStyle LineStyle { get; set; }
    }

    public class Layer : ILayer
    {
        Layer(string name, Color color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; }
        public Color Color { get; }
        public bool IsVisible { get; set; } = true;
        public ILineStyle LineStyle { get; set; }

        public static ILayer Create(IDocument document, string name, Color color)
        {
            var layer = new Layer(name, color);
            document.Layers.Add(layer);
            return layer;
        }
    }

    public interface IBodyDisplay
    {
        int Vertices { get; }
        Color Color { get; set; }
    }

    public class BodyDisplay : IBodyDisplay
    {
        public BodyDisplay(int vertices)
        {
            Vertices = vertices;
        }

        public int Vertices { get; }
        public Color Color { get; set; }
    }

    public class ObjectId
    {
    }

    public static class Debug
    {
        [System.Diagnostics.Conditional("DEBUG")]
        public static void Assert(bool condition)
        {
            System.Diagnostics.Debug.Assert(condition);
        }
    }
}
