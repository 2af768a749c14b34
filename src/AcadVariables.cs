/// <summary>
/// The drawing's dimension variables, as the native reader lays them out.
/// </summary>
unsafe struct AcadVariables
{
    /// <summary>
    /// The 1000 chars sit inline in the struct; callers pass that same length as the capacity, as
    /// Program does when it copies the unit suffix in.
    /// </summary>
    public fixed char postText[1000];
    public fixed char altPostText[1000];
    /// <summary>
    /// A single UTF-16 char, not a string.
    /// </summary>
    public char decimalSeparator;
    public int decimalPlaces;
    public int altDecimalPlaces;
    public int toleranceDecimalPlaces;
    public int altToleranceDecimalPlaces;
    public int zeroSuppression;
    public int altZeroSuppression;
    public int unitFormat;
    public int altUnitFormat;
    public int unitMode;
    public double linearScale;
    public double altLinearScale;
    public int fitMode;
    public double overallScale;
    public int alternateUnitsEnabled;
    public int angularUnitFormat;
    public int textInside;
}
