/*
 * Tests the record helpers: defaults set by the Init functions, getters that choose between normal
 * and alternate values, copying with a bounded post text, writing strings into char buffers, and
 * message formatting.
 */
using System;
using SpaceClaimImportUtils;
using Xunit;

public unsafe class RecordTests
{
    [Fact]
    public void AcadVariablesInitSetsTheDefaultsThatTheGettersReadWithAlt()
    {
        var variables = new AcadVariables();
        Module1.AcadVariables_Init(&variables);
        // Only the alternate fields are changed after Init, so calls with alt false still return
        // the defaults of 3 places and format 2.
        variables.altDecimalPlaces = 1;
        variables.altUnitFormat = 5;
        Assert.Equal(3, Module1.AcadVariables_GetDecimalPlaces(&variables, false));
        Assert.Equal(1, Module1.AcadVariables_GetDecimalPlaces(&variables, true));
        Assert.Equal(2, Module1.AcadVariables_GetUnitFormat(&variables, false));
        Assert.Equal(5, Module1.AcadVariables_GetUnitFormat(&variables, true));
        Assert.Equal(1.0, Module1.AcadVariables_GetLinearScale(&variables, true));
        Assert.Equal("", new string(Module1.AcadVariables_GetPostText(&variables, true)));
        Assert.True(Module1.AcadVariables_HasAutomaticFit(&variables));
    }

    [Fact]
    public void CopyToCutsAPostTextThatFillsTheBuffer()
    {
        var source = new AcadVariables();
        var copy = new AcadVariables();
        Module1.AcadVariables_Init(&source);
        // The loop fills all 1000 chars, leaving no terminator. The copy keeps 999 of them and
        // ends the buffer with a terminator.
        for (int i = 0; i < 1000; ++i)
        {
            source.postText[i] = 'x';
        }
        source.decimalPlaces = 5;
        Module1.AcadVariables_CopyTo(&source, &copy);
        Assert.Equal(new string('x', 999), new string(copy.postText));
        Assert.Equal(5, copy.decimalPlaces);
    }

    [Fact]
    public void AcadEntityPropertiesInitPutsTheEntityOnLayerZero()
    {
        var entity = new AcadEntityProperties();
        Module1.AcadEntityProperties_Init(&entity);
        Assert.Equal("0", new string(entity.layerName));
        Assert.Equal(-1, entity.lineWeight);
        Assert.Equal(3, entity.acadVars.decimalPlaces);
    }

    [Fact]
    public void ConvertStringToWcharWritesTheTextAndItsTerminator()
    {
        var buffer = stackalloc char[8];
        // A 'z' placed where the terminator belongs proves that the conversion writes the '\0'
        // after "Layer".
        buffer[5] = 'z';
        Module1.ConvertStringToWchar("Layer", buffer, 8);
        Assert.Equal("Layer", new string(buffer));
        Assert.Equal('\0', buffer[5]);
    }

    [Fact]
    public void PutMessage1ArgThrowsOnABraceThatIsNoFormatItemBeforeAnyBoxIsShown()
    {
        // "{x}" is not a valid format item, so formatting throws FormatException before any
        // message box is shown.
        Assert.Throws<FormatException>(() => Message("Line type {x} is missing"));
    }

    static void Message(string text)
    {
        fixed (char* header = "Import", message = text, arg = "CENTER")
        {
            Module1.PutMessage1Arg(header, message, arg);
        }
    }
}
