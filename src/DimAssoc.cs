/// <summary>
/// An association of a dimension with up to four drawing entities and its object snaps.
/// </summary>
class DimAssoc
{
    /// <summary>
    /// The capacity of the osnap arrays; larger counts are clamped to it.
    /// </summary>
    const int MaxOsnaps = 4;

    public int DimId;
    public int[] EntIds = new int[4];
    public int AssocFlag;
    public bool IsAligned;
    public bool IsOrdinate;
    public int OsnapRefCount;
    public int[] OsnapModes = new int[MaxOsnaps];
    public double[] NearOsnaps = new double[MaxOsnaps];
    public double[,] OsnapPoints = new double[MaxOsnaps, 3];
}
