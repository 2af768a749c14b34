/*
 * Tests solids and meshes. Add3dSolid imports each file into a single external component,
 * AddPolyMesh stores meshes that Finalize loads into that component, and AddPolyFaceMesh adds a
 * body straight to the root part.
 */
using System.Drawing;
using System.Linq;
using SpaceClaimImportUtils;
using Xunit;

public unsafe class SolidTests
{
    [Fact]
    public void Add3dSolidImportsEachSolidIntoOneExternalComponent()
    {
        var util = new DwgInsertUtil();
        var part = Import.Start(&util);
        var entity = Import.Entity(7);
        fixed (char* first = "/tmp/solid1.sat", second = "/tmp/solid2.sat")
        {
            Module1.Add3dSolid(&util, first, &entity);
            Module1.Add3dSolid(&util, second, &entity);
        }
        // The component's name comes from the drawing name "drawing" plus " meshes", and each body
        // is named after its file.
        var target = part.Components.Single().Template;
        Assert.Equal("drawing meshes", target.Name);
        Assert.Equal(new[] { "solid1.sat", "solid2.sat" }, target.Bodies.Select(body => body.Name));
    }

    [Fact]
    public void FinalizeLoadsThePolymeshesIntoTheExternalComponentAndClearsTheStorage()
    {
        var util = new DwgInsertUtil();
        var part = Import.Start(&util);
        var textProperties = Import.Text("");
        var entity = Import.Entity(7);
        // Nothing is shown until Finalize loads the stored mesh.
        Module1.AddPolyMesh(&util, 1, 4, 1, null, null, &textProperties, &entity);
        Module1.Finalize(&util);
        var display = part.Components.Single().Template.DisplayLists.Single();
        Assert.Equal(4, display.Vertices);
        Assert.Equal(Color.Gray, display.Color);
        // Finalize releases the mesh storage once its lists are loaded.
        Assert.Null(util.meshDisplayStorage.backingList);
    }

    [Fact]
    public void FinalizeAfterNoMeshAddsNoComponent()
    {
        var util = new DwgInsertUtil();
        var part = Import.Start(&util);
        Module1.Finalize(&util);
        // With no stored mesh, Finalize adds no component.
        Assert.Empty(part.Components);
    }

    [Fact]
    public void AddPolyFaceMeshPutsASolidIntoTheRootPart()
    {
        var util = new DwgInsertUtil();
        var part = Import.Start(&util);
        var textProperties = Import.Text("");
        var entity = Import.Entity(7);
        // Eight vertices and six faces make one body named after its face count, with no component
        // involved.
        Module1.AddPolyFaceMesh(&util, 1, 8, 6, null, null, &textProperties, &entity);
        Assert.Equal("solid of 6 faces", part.Bodies.Single().Name);
        Assert.Empty(part.Components);
    }
}
