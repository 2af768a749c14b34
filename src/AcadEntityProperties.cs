/// <summary>
/// The common properties of a drawing entity, with the dimension variables in force for it.
/// </summary>
unsafe struct AcadEntityProperties
{
    public AcadVariables acadVars;
    public fixed char lineType[256];
    public fixed char textStyleName[256];
    public fixed char blockName[256];
    public fixed char layerName[256];
    public int colorIndex;
    public int trueColor;
    public int handle;
    public int ownerHandle;
    public int lineWeight;
    public double lineTypeScale;
    public double transparency;
    public double thickness;
    public double elevation;
    public fixed char colorName[256];
    public int isBlock;
    public int isPaperSpace;
    public int isHidden;
}
