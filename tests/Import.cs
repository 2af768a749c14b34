using SpaceClaim;
using SpaceClaim.Sketch;
using SpaceClaimImportUtils;
using Xunit;

// The import target is one static of Module1, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Sets up an import as the start does.
/// </summary>
static unsafe class Import
{
    /// <summary>
    /// The host's document and one insert util as the target, with its lists, variables and scale.
    /// </summary>
    public static IPart Start(DwgInsertUtil* t, double scale = 1, string postText = "")
    {
        var part = new Document("drawing").MainPart;
        t->sketch = new Sketch(part);
        t->planeEvaluation = new PlanarEvaluation(part);
        t->fileName = "drawing.dwg";
        Module1.DwgInsertUtilTarget = t;
        Module1.InitializeLists(t);
        var variables = new AcadVariables();
        Module1.AcadVariables_Init(&variables);
        Module1.ConvertStringToWchar(postText, variables.postText, 1000);
        Module1.LoadAutoCadVariables(t, &variables, false, &scale);
        return part;
    }

    public static AcadEntityProperties Entity(int colorIndex, string lineType = "", int lineWeight = -1)
    {
        var entity = new AcadEntityProperties();
        Module1.AcadEntityProperties_Init(&entity);
        entity.colorIndex = colorIndex;
        entity.lineWeight = lineWeight;
        Module1.ConvertStringToWchar(lineType, entity.lineType, 256);
        return entity;
    }

    public static AcadTextProperties Text(string fontName)
    {
        var text = new AcadTextProperties();
        Module1.AcadTextProperties_Init(&text);
        Module1.ConvertStringToWchar(fontName, text.fontName, 256);
        return text;
    }
}
