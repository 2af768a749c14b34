// Stand-in of the host CAD system's API: file import and meshes. It reads no files.
using System.IO;

namespace SpaceClaim.TranslatorUtilities
{
    public interface IPolyFaceMeshDescriptor
    {
        int GetNumFaces();
        int GetNumVertices();
    }

    /// <summary>
    /// The descriptor gives only counts, so the stand-in's reader keeps the vertex count.
    /// </summary>
    public class PolyFaceMeshReader
    {
        public PolyFaceMeshReader(IPolyFaceMeshDescriptor descriptor)
        {
            Vertices = descriptor.GetNumVertices();
        }

        public int Vertices { get; }
    }

    public static class PolyFaceMeshImporter
    {
        public static void ImportAsSolid(IPart target, IPolyFaceMeshDescriptor descriptor)
        {
            target.Bodies.Add(new Body("solid of " + descriptor.GetNumFaces() + " faces"));
        }
    }

    public static class TranUtil
    {
        /// <summary>
        /// The main part of a new document, kept apart from the one being imported into.
        /// </summary>
        public static IPart CreateExternalPart(string name, string fileName, string options)
        {
            return new Document(name).MainPart;
        }

        /// <summary>
        /// The stand-in reads no solid files: it adds a body named after the file.
        /// </summary>
        public static void ImportFile(IPart target, string fileName)
        {
            target.Bodies.Add(new Body(Path.GetFileName(fileName)));
        }
    }

    public static class PathHelper
    {
        public static string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }
    }
}
