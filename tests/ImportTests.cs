/*
 * Tests how Module1 loads drawing-wide settings: the scale and variables, line types, layers, the
 * index colour palette, and text fonts. Each test starts an import first, because Module1 looks up
 * line types and layers through that shared state.
 */
using System.Drawing;
using System.Linq;
using SpaceClaim.Annotations;
using SpaceClaimImportUtils;
using Xunit;

public unsafe class ImportTests
{
    [Fact]
    public void LoadAutoCadVariablesKeepsTheScaleAndACopyOfTheVariables()
    {
        var util = new DwgInsertUtil();
        Import.Start(&util, 25.4, " mm");
        // The scale factor 25.4 is kept unchanged, and the post text is copied into the util's own
        // variables.
        Assert.Equal(25.4, Module1.DwgInsertUtil_GetScaleFactor(&util));
        Assert.Equal(" mm", new string(util.acadVars.postText));
    }

    [Fact]
    public void GetLineStyleFindsADefinedLineTypeButNoneByLayer()
    {
        var util = new DwgInsertUtil();
        Import.Start(&util);
        fixed (char* name = "CENTER", description = "Center ____ _ ____")
        fixed (double* dashes = new[] { 1.25, -0.25, 0.25, -0.25 })
        {
            // A line type is defined by a name, a description and four dash lengths. Lookup
            // ignores case, so "center" finds "CENTER".
            Module1.AddLineType(name, description, 4, dashes);
        }
        Assert.Equal("CENTER", Module1.GetLineStyle("center").Name);
        // "ByLayer" is not looked up as a line type and gives null.
        Assert.Null(Module1.GetLineStyle("ByLayer"));
    }

    [Fact]
    public void AddLayerMakesAVisibleOrHiddenLayerWithItsColourAndLineStyle()
    {
        var util = new DwgInsertUtil();
        var part = Import.Start(&util);
        fixed (char* name = "HIDDEN2")
        {
            // A line type with no dashes is enough for a layer to find it by name.
            Module1.AddLineType(name, name, 0, null);
        }
        // Colour index 1 gives red and a visible layer with the HIDDEN2 style. Index 250 with
        // "ByLayer" gives a hidden layer with no line style.
        AddLayer(true, "Walls", 1, "HIDDEN2");
        AddLayer(false, "Notes", 250, "ByLayer");
        var layers = part.Context.Document.Layers;
        Assert.Equal(new[] { "Walls", "Notes" }, layers.Select(layer => layer.Name));
        Assert.Equal(new[] { true, false }, layers.Select(layer => layer.IsVisible));
        Assert.Equal(Color.FromArgb(255, 0, 0), layers[0].Color);
        Assert.Equal("HIDDEN2", layers[0].LineStyle.Name);
        Assert.Null(layers[1].LineStyle);
        // After both layers are added, the util's layer colour is the grey 51, 51, 51.
        Assert.Equal(Color.FromArgb(51, 51, 51), Module1.DwgInsertUtil_GetLayerColor(&util));
    }

    static void AddLayer(bool visible, string name, uint color, string lineType)
    {
        // Only the name field of the line style variables is filled, and it is passed by pointer.
        var variables = new lineStyleVariables();
        Module1.ConvertStringToWchar(lineType, variables.name, 256);
        fixed (char* layerName = name)
        {
            Module1.AddLayer(visible, layerName, color, &variables);
        }
    }

    /// <summary>
    /// The cases spot-check the index palette: primaries, a grey, two tinted entries and a dark
    /// entry.
    /// </summary>
    [Theory]
    [InlineData(1, 255, 0, 0)]
    [InlineData(6, 255, 0, 255)]
    [InlineData(8, 128, 128, 128)]
    [InlineData(21, 255, 159, 127)]
    [InlineData(44, 153, 114, 0)]
    [InlineData(249, 76, 38, 47)]
    [InlineData(252, 132, 132, 132)]
    public void GetSpaceClaimColorFollowsTheIndexPalette(uint index, int red, int green, int blue)
    {
        Assert.Equal(Color.FromArgb(red, green, blue), Module1.GetSpaceClaimColor(index));
    }

    [Fact]
    public void SetTextFontGivesATextByLayerTheLayersColour()
    {
        var util = new DwgInsertUtil();
        Import.Start(&util);
        // The layer uses colour index 3, which is green.
        AddLayer(true, "Green", 3, "ByLayer");
        var textProperties = Import.Text("txt");
        textProperties.height = 2.5;
        textProperties.isBold = 1;
        // Entity colour 256 makes the text take its colour from the layer, so the font colour is
        // green.
        var entity = Import.Entity(256);
        var text = new Note("Door").NoteText;
        // Selecting all makes SetTextFont apply to the whole text, leaving a single run.
        text.SelectAll();
        Module1.SetTextFont(text, &textProperties, &entity);
        var font = text.Runs.Single().Font;
        // The font "txt" is mapped to Century Gothic, while the height 2.5 and the bold flag carry
        // over.
        Assert.Equal("Century Gothic", font.FontName);
        Assert.Equal(2.5, font.FontSize);
        Assert.True(font.Bold);
        Assert.Equal(Color.FromArgb(0, 255, 0), font.Color);
    }
}
