using System.Collections.Generic;
using SpaceClaim;
using SpaceClaim.Collections;

/// <summary>
/// The display lists of the polymeshes, kept until DwgInsertUtil_Finalize loads them.
/// </summary>
struct MeshDisplayStorage
{
    public List<Pair<IBodyDisplay, ObjectId>> backingList;
}
