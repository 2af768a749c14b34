/// <summary>
/// The text properties of a drawing entity, as the native reader lays them out.
/// </summary>
unsafe struct AcadTextProperties
{
    public double rotation;
    public double textHeight;
    public double height;
    public int isBold;
    public int isItalic;
    public int isUnderlined;
    public int isOverlined;
    public fixed char fontName[256];
    public double obliqueAngle;
    public double widthFactor;
    public double lineSpacing;
    public double insertionX;
    public double insertionY;
    public double insertionZ;
    public double directionX;
    public double directionY;
}
