/// <summary>
/// Pairs a string with unmanaged pointers to text and entity property structures.
/// </summary>
class AlternativeTextTuple
{
    public string altText;
    public unsafe AcadTextProperties* textProps;
    public unsafe AcadEntityProperties* entProps;
}
