/*
 * Implements IPolyFaceMeshDescriptor over unmanaged vertex and face arrays, returning the counts
 * fixed at construction.
 */
using SpaceClaim.TranslatorUtilities;

class PolyFaceMeshDescriptor : IPolyFaceMeshDescriptor
{
    unsafe double** vertices;
    unsafe int** faces;
    int numFaces;
    int numVertices;

    /// <summary>
    /// Keeps the raw pointers without copying, so the arrays must outlive this object; counts are
    /// not checked against them.
    /// </summary>
    public unsafe PolyFaceMeshDescriptor(double** inputVertices, int** inputFaces, int numFaces, int numVertices)
    {
        this.vertices = inputVertices;
        this.faces = inputFaces;
        this.numFaces = numFaces;
        this.numVertices = numVertices;
    }

    #region IPolyFaceMeshDescriptor Members

    public int GetNumFaces()
    {
        return this.numFaces;
    }

    public int GetNumVertices()
    {
        return this.numVertices;
    }

    #endregion
}
