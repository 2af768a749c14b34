/// <summary>
/// The line type of a layer, as the native reader lays it out.
/// </summary>
unsafe struct lineStyleVariables
{
    public fixed char name[256];
    public int numDashes;
}
