/*
 * Tests Module1's dimension import: the text a dimension shows, its unit settings, alternate
 * texts, attaching dimensions to curves, creating ordinate dimensions, and pairing leaders with
 * notes. Each test makes a fresh DwgInsertUtil and passes it to Import.Start, which makes it
 * Module1's target. The test then registers items by handle with Add calls and runs a Match or
 * Create step that reads those registrations. The class is unsafe because Module1 takes pointers
 * to the util and to property records that live in the test's locals.
 */
using System.Linq;
using SpaceClaim;
using SpaceClaim.Annotations;
using SpaceClaim.Geometry;
using SpaceClaim.Numeric;
using SpaceClaim.Sketch;
using SpaceClaimImportUtils;
using Xunit;

public unsafe class DimensionTests
{
    /// <summary>
    /// The dimension has a planar evaluation of the part, the given measurement and no points, so
    /// the text tests depend only on the measurement.
    /// </summary>
    static IDimensionPresentation Dimension(IPart part, double measurement)
    {
        return new DimensionPresentation(new PlanarEvaluation(part), measurement, new Point3D[0]);
    }

    /// <summary>
    /// The cases trace the "&lt;&gt;" marker with measurement 12.5. An empty text shows "12.500".
    /// "&lt;&gt; max" puts the value in place of the marker. "R5" has no marker, so the value is
    /// not shown. A post text " mm" follows the value. A post text "~&lt;&gt;" wraps the value
    /// inside the dimension text, so "&lt;&gt; max" gives "~12.500 max".
    /// </summary>
    [Theory]
    [InlineData("", "", "12.500")]
    [InlineData("<> max", "", "12.500 max")]
    [InlineData("R5", "", "R5")]
    [InlineData("", " mm", "12.500 mm")]
    [InlineData("<> max", "~<>", "~12.500 max")]
    public void SetDimTextShowsTheMeasuredValueWithThePostTextWhereTheTextAsksForIt(string dimText, string postText, string shown)
    {
        var util = new DwgInsertUtil();
        // The post text reaches SetDimText only through Import.Start, which loads it into the
        // target's variables.
        var dimension = Dimension(Import.Start(&util, 1, postText), 12.5);
        var textProperties = Import.Text("Arial");
        var entity = Import.Entity(7);
        // Pinning an empty string still gives a non-null pointer to its terminator, unlike the
        // null text passed in the fractional test.
        fixed (char* text = dimText)
        {
            Module1.SetDimText(dimension, text, &textProperties, &entity);
        }
        var note = dimension.GetChildren<INote>().Single();
        Assert.Equal(shown, note.NoteText.Value);
        Assert.Equal("Arial", note.NoteText.Runs.Single().Font.FontName);
        // The note must allow updates from the original, so the test checks this flag as well as
        // the text.
        Assert.True(((IImplicitNote)note).EnableUpdateByOriginal);
    }

    [Fact]
    public void SetDimTextGivesFractionalEnglishUnitsTheirDenominator()
    {
        var util = new DwgInsertUtil();
        var dimension = Dimension(Import.Start(&util), 1.5);
        var textProperties = Import.Text("Arial");
        var entity = Import.Entity(7);
        // The entity's own variables choose the format, so with English display units this unit
        // format yields a largest denominator of 16, and its four decimal places are kept.
        entity.acadVars.unitFormat = 5;
        entity.acadVars.decimalPlaces = 4;
        // Units.Display is shared state. The finally block restores the default even if SetDimText
        // throws, so later tests do not see English units.
        Units.Display = new Units { UnitsType = UnitsType.English };
        try
        {
            Module1.SetDimText(dimension, null, &textProperties, &entity);
        }
        finally
        {
            Units.Display = new Units();
        }
        Assert.Equal(16, dimension.LargestDenominator);
        Assert.Equal(4, dimension.DecimalPlaces);
    }

    [Fact]
    public void AnAlternateTextIsCopiedThenShownOnANewLineInItsFont()
    {
        var util = new DwgInsertUtil();
        var dimension = Dimension(Import.Start(&util), 12.5);
        var textProperties = Import.Text("Arial");
        var entity = Import.Entity(7);
        // The alternate text is registered under dimension handle 5. Nothing is shown yet; the
        // text is applied only when the match step runs.
        Module1.AddAltNote(&util, 5, dimension, new AlternativeTextTuple { altText = "[0.49]", textProps = &textProperties, entProps = &entity });
        // Changing the font after registration proves that AddAltNote copied the text properties,
        // because the shown run is still Arial.
        textProperties.fontName[0] = 'X';
        Module1.MatchDimensionsAndEntities(&util);
        // The measured text keeps a null font in the first run, and the alternate text follows it
        // on a new line in a second run.
        var text = dimension.GetChildren<INote>().Single().NoteText;
        Assert.Equal("12.500\n[0.49]", text.Value);
        Assert.Null(text.Runs[0].Font);
        Assert.Equal("Arial", text.Runs[1].Font.FontName);
    }

    [Fact]
    public void MatchDimensionsAndEntitiesAttachesADimensionToItsRegisteredCurves()
    {
        var util = new DwgInsertUtil();
        var part = Import.Start(&util);
        var dimension = Dimension(part, 12.5);
        var textProperties = Import.Text("Arial");
        var entity = Import.Entity(7);
        // Even an empty alternate text registers handle 5, which the match step needs in order to
        // find the dimension.
        Module1.AddAltNote(&util, 5, dimension, new AlternativeTextTuple { altText = "", textProps = &textProperties, entProps = &entity });
        var first = SketchCurve.Create(part, null);
        var second = SketchCurve.Create(part, null);
        Module1.AddItemCurves(&util, 11, first);
        Module1.AddItemCurves(&util, 12, second);
        // Of the ids 11, 99, 12 and 0, only 11 and 12 have registered curves, so the dimension
        // attaches to exactly those two, in that order.
        AddDimAssoc(&util, 5, false, 11, 99, 12, 0);
        Module1.MatchDimensionsAndEntities(&util);
        Assert.Equal(new[] { first.Shape, second.Shape }, dimension.AttachedTo);
    }

    /// <summary>
    /// Passes no osnap count and null mode, near and point arrays, so that only the entity ids
    /// affect the association.
    /// </summary>
    static void AddDimAssoc(DwgInsertUtil* t, int dimId, bool isOrdinate, params int[] entIds)
    {
        fixed (int* ids = entIds)
        {
            Module1.AddDimAssoc(t, dimId, ids, 0, false, isOrdinate, 0, null, null, null);
        }
    }

    [Fact]
    public void AddDimAssocKeepsEveryAssociationButTheFirstForADimensionAndClampsTheOsnaps()
    {
        var util = new DwgInsertUtil();
        Import.Start(&util);
        // The arrays are sized for the six osnaps requested in the first call. The 18 doubles make
        // six Point3d values, the point at index i holding 3i, 3i+1 and 3i+2.
        var modes = new int[6];
        var near = new double[6];
        var points = Enumerable.Range(0, 18).Select(i => (double)i).ToArray();
        fixed (int* ids = new[] { 1, 2, 3, 4 }, m = modes)
        fixed (double* n = near, p = points)
        {
            Module1.AddDimAssoc(&util, 5, ids, 1, true, false, 6, m, n, (Point3d*)p);
            // A second association for the same handle goes into the list but not into the map.
            // Its negative osnap count is clamped to 0.
            Module1.AddDimAssoc(&util, 5, ids, 2, true, false, -1, m, n, (Point3d*)p);
        }
        Assert.Equal(2, util.dimAssocList.Count);
        var kept = util.dimHandleToDimAssocMap[5].Single();
        Assert.Equal(1, kept.AssocFlag);
        // The requested count of 6 is clamped to 4. OsnapPoints[3, 2] is the z of the point at
        // index 3, which is 3·3+2 = 11.
        Assert.Equal(4, kept.OsnapRefCount);
        Assert.Equal(11.0, kept.OsnapPoints[3, 2]);
        Assert.Equal(0, util.dimAssocList[1].OsnapRefCount);
    }

    [Fact]
    public void CreateOrdinateDimensionsCreatesTextsAndAttachesEachDimension()
    {
        var util = new DwgInsertUtil();
        var part = Import.Start(&util, 2);
        var textProperties = Import.Text("Arial");
        var entity = Import.Entity(7);
        var curve = SketchCurve.Create(part, null);
        Module1.AddItemCurves(&util, 21, curve);
        // The ordinate association lists curve handle 21 followed by zeros, and only the
        // registered curve is attached.
        AddDimAssoc(&util, 8, true, 21, 0, 0, 0);
        Module1.AddOrdinateDimData(&util, 8, new OrdinateDimensionData
        {
            dimensionParent = util.planeEvaluation,
            startPt = new Point3D(1, 2, 0),
            usingXaxis = true,
            measurement = 1,
            text = "",
            alttext = "[0.04]",
            textProps = &textProperties,
            entProps = &entity,
        });
        // Dimensions are built only here, from the data that AddOrdinateDimData queued.
        Module1.CreateOrdinateDimensions(&util);
        var dimension = (OrdinateDimension)part.Dimensions.Single();
        // The import scale of 2 doubles the start point (1, 2, 0) to (2, 4, 0). The measurement 1
        // is shown unscaled as "1.000".
        Assert.Equal(new Point3D(2, 4, 0), dimension.Points[0]);
        Assert.True(dimension.UsingXAxis);
        Assert.Equal("1.000", dimension.GetChildren<INote>().Single().NoteText.Value);
        Assert.Equal(new[] { curve.Shape }, dimension.AttachedTo);
        // The alternate text is not shown yet; it is stored against the new dimension for the
        // later match step.
        Assert.Equal("[0.04]", util.dimensionAltTextMap[dimension].altText);
    }

    [Fact]
    public void MatchLeadersAndTextConnectsTheLeaderAndNoteOfOneHandle()
    {
        var util = new DwgInsertUtil();
        Import.Start(&util);
        var note = new Note("See detail");
        var leader = new Leader(LeaderTerminatorStyle.Dot);
        var alone = new Leader(LeaderTerminatorStyle.Dot);
        Module1.AddNote(&util, 3, note);
        Module1.AddLeader(&util, 3, leader);
        Module1.AddLeader(&util, 4, alone);
        // Handle 0 registrations are dropped, so the maps hold one note and the leaders of handles
        // 3 and 4.
        Module1.AddNote(&util, 0, new Note("ignored"));
        Module1.AddLeader(&util, 0, new Leader(LeaderTerminatorStyle.Dot));
        Module1.MatchLeadersAndText(&util);
        Assert.Same(note, leader.Note);
        // A leader with no note of the same handle keeps a null note.
        Assert.Null(alone.Note);
        Assert.Single(util.handleNoteMap);
        Assert.Equal(2, util.handleLeaderMap.Count);
    }
}
