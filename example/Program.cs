// The start: plays the native drawing reader's part for one small drawing, in the reader's order,
// then prints what the import made, read back from the host stand-in.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using SpaceClaim;
using SpaceClaim.Annotations;
using SpaceClaim.Geometry;
using SpaceClaim.Sketch;
using SpaceClaimImportUtils;

static unsafe class Program
{
    /// <summary>
    /// A null-terminated wide string in native memory, as the reader passes names.
    /// </summary>
    static char* W(string text)
    {
        // StringToHGlobalUni copies the text into newly allocated unmanaged memory with a trailing
        // null char; the cast gives the pointer form the callbacks take.
        return (char*)Marshal.StringToHGlobalUni(text);
    }

    static void Main()
    {
        var document = new Document("drawing");
        var part = document.MainPart;
        var evaluation = new PlanarEvaluation(part);
        var util = new DwgInsertUtil { sketch = new Sketch(part), planeEvaluation = evaluation, fileName = "drawing.dwg" };
        // A local's address needs no fixed statement, but it stays valid only until Main returns,
        // so every call given t happens here.
        var t = &util;
        Module1.DwgInsertUtilTarget = t;

        var variables = new AcadVariables();
        Module1.AcadVariables_Init(&variables);
        // 1000 is the length of postText, so the copy stays inside the buffer.
        Module1.ConvertStringToWchar(" mm", variables.postText, 1000);
        var scale = 10.0;
        Module1.InitializeLists(t);
        Module1.LoadAutoCadVariables(t, &variables, false, &scale);

        // Four lengths, as the count passed next says; in the drawing format positive values are
        // dashes and negative ones gaps, so one repeat spans 1.25 + 0.25 + 0.25 + 0.25 = 2 units.
        var dashes = stackalloc double[] { 1.25, -0.25, 0.25, -0.25 };
        Module1.AddLineType(W("CENTER"), W("Center ____ _ ____"), 4, dashes);
        var lineType = new lineStyleVariables();
        Module1.ConvertStringToWchar("CENTER", lineType.name, 256);
        lineType.numDashes = 4;
        Module1.AddLayer(false, W("Hidden"), 8, &lineType);
        Module1.AddLayer(true, W("Outline"), 5, &lineType);

        var entity = new AcadEntityProperties();
        // Init runs before the fields are set so it cannot overwrite them; 256 is the drawing
        // format's ByLayer colour index.
        Module1.AcadEntityProperties_Init(&entity);
        Module1.ConvertStringToWchar("CENTER", entity.lineType, 256);
        entity.lineWeight = 35;
        entity.colorIndex = 256;
        var text = new AcadTextProperties();
        Module1.AcadTextProperties_Init(&text);
        Module1.ConvertStringToWchar("Arial", text.fontName, 256);
        text.textHeight = 2.5;

        var knots = stackalloc double[] { 0, 0, 0, 0, 1, 2, 2, 2, 2 };
        var points = stackalloc double[] { 0, 0, 0, 1, 2, 0, 2, 3, 0, 3, 2, 0, 4, 0, 0 };
        // 10 is the handle that entIds names below; order 4 with 5 control points needs 5 + 4 = 9
        // knots, and the four repeated knots at each end clamp the curve to (0,0,0) and (4,0,0).
        // The points come as x, y, z triples, 5 × 3 = 15 doubles.
        Module1.AddNurbsCurve(10, 4, 5, knots, points, null, false, false, &entity);

        // A tetrahedron, as rows of vertex coordinates and of face corners.
        var corners = stackalloc double[] { 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        // Each vertex pointer addresses three doubles and each face holds three indices into
        // vertices, giving the 4 vertices and 4 faces passed.
        var vertices = stackalloc double*[] { corners, corners + 3, corners + 6, corners + 9 };
        var cornerIds = stackalloc int[] { 0, 1, 2, 0, 1, 3, 0, 2, 3, 1, 2, 3 };
        var faces = stackalloc int*[] { cornerIds, cornerIds + 3, cornerIds + 6, cornerIds + 9 };
        Module1.AddPolyFaceMesh(t, 20, 4, 4, vertices, faces, &text, &entity);
        Module1.AddPolyMesh(t, 21, 4, 4, vertices, faces, &text, &entity);
        Module1.Add3dSolid(t, W("drawing-solid-22.sat"), &entity);

        // The constructor adds the dimension to part.Dimensions, which the listing reads back; 40
        // is the distance between its two points.
        var dimension = new DimensionPresentation(evaluation, 40, new[] { new Point3D(0, 0, 0), new Point3D(40, 0, 0) });
        Module1.SetDimText(dimension, W(""), &text, &entity);
        Module1.AddAltNote(t, 30, dimension, new AlternativeTextTuple { altText = "[1.57]", textProps = &text, entProps = &entity });
        // Curve 10 fills the first of the four slots that DimAssoc.EntIds has; the trailing 0 and
        // nulls pass no object snaps.
        var entIds = stackalloc int[] { 10, 0, 0, 0 };
        Module1.AddDimAssoc(t, 30, entIds, 1, true, false, 0, null, null, null);
        // An X-axis ordinate of the point at x = 4, so the measurement is 4; in the drawing format
        // "<>" in dimension text stands for the measured value.
        Module1.AddOrdinateDimData(t, 31, new OrdinateDimensionData
        {
            dimensionParent = evaluation,
            startPt = new Point3D(4, 0, 0),
            endPt = new Point3D(4, -2, 0),
            ptTextCenter = new Point3D(4, -2.5, 0),
            usingXaxis = true,
            measurement = 4,
            text = "X <>",
            alttext = "",
            textProps = &text,
            entProps = &entity,
        });
        Module1.AddDimAssoc(t, 31, entIds, 1, false, true, 0, null, null, null);

        var note = new Note("See detail A");
        // A new Note starts with nothing selected, so all its text is selected before the font is
        // set.
        note.NoteText.SelectAll();
        Module1.SetTextFont(note.NoteText, &text, &entity);
        var leader = new Leader(Module1.GetArrowStyle(W("_DOT")));
        // Note and leader share handle 40; the listing reads leader.Note only after
        // MatchLeadersAndText has run.
        Module1.AddNote(t, 40, note);
        Module1.AddLeader(t, 40, leader);

        // These passes follow every Add call, so entities under any handle, such as curve 10 for
        // dimension 30, are already in place.
        Module1.MatchLeadersAndText(t);
        Module1.CreateOrdinateDimensions(t);
        Module1.MatchDimensionsAndEntities(t);
        Module1.Finalize(t);

        // JournalledLineStyles is static, so it lists the session's line styles, not only this
        // document's.
        foreach (var style in LineStyle.JournalledLineStyles.Values)
        {
            Console.WriteLine($"line style {style.Name}: {style.Description}, {style.Dashes.Length} dashes");
        }
        foreach (var layer in document.Layers)
        {
            Console.WriteLine($"layer {layer.Name}: {layer.Color}, {(layer.IsVisible ? "visible" : "hidden")}, line style {layer.LineStyle?.Name}");
        }
        foreach (var curve in part.Curves)
        {
            // The cast throws InvalidCastException if a sketch curve holds geometry other than a
            // NurbsCurve.
            var nurbs = (NurbsCurve)curve.Shape.Geometry;
            Console.WriteLine($"curve of order {nurbs.Order} from {nurbs.ControlPoints.First()} to {nurbs.ControlPoints.Last()}: line style {curve.LineStyle?.Name}, weight {curve.LineWeight}");
        }
        foreach (var dimensionMade in part.Dimensions)
        {
            // Single throws unless the dimension has exactly one note child.
            var dimensionText = dimensionMade.GetChildren<INote>().Single().NoteText;
            // Each attached curve becomes the index of the sketch curve whose Shape is that same
            // object, or -1 if there is none.
            var attachedTo = dimensionMade.AttachedTo.Select(curve => part.Curves.FindIndex(sketchCurve => sketchCurve.Shape == curve));
            Console.WriteLine($"{dimensionMade.GetType().Name} \"{dimensionText.Value.Replace("\n", " / ")}\" in {string.Join(", ", dimensionText.Runs.Select(run => run.Font.FontName))}, attached to curve {string.Join(", ", attachedTo)}");
        }
        var noteFont = note.NoteText.Runs[0].Font;
        Console.WriteLine($"note \"{note.NoteText.Value}\" in {noteFont.FontName} {noteFont.FontSize}, {noteFont.Color}; leader with arrow {leader.ArrowStyle} to note \"{leader.Note.NoteText.Value}\"");
        foreach (var body in part.Bodies)
        {
            Console.WriteLine($"body {body.Name}");
        }
        foreach (var component in part.Components)
        {
            var external = component.Template;
            Console.WriteLine($"component {external.Name}: bodies {string.Join(", ", external.Bodies.Select(body => body.Name))}; display lists of {string.Join(", ", external.DisplayLists.Select(display => display.Vertices + " vertices in " + display.Color.Name))}");
        }
        Module1.PutMessage1Arg(W("Import"), W("The drawing {0} is imported."), W(util.fileName));
    }
}
