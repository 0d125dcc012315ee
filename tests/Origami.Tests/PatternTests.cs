using Crane.Patterns;
using Rhino.Geometry;

namespace Origami.Tests;

public class PatternTests
{
    private static Surface Plane(double z)
    {
        return new PlaneSurface(new Plane(new Point3d(0, 0, z), Vector3d.ZAxis), new Interval(0, 4), new Interval(0, 8));
    }

    [Fact]
    public void WaterbombLaysVerticesOnBothSurfaces()
    {
        var mesh = new WaterbombOnDoubleSurface(Plane(0), Plane(1), 2, 2).CMesh;

        Assert.Equal(27, mesh.Vertices.Count);
        Assert.Equal(36, mesh.Faces.Count);
        Assert.All(mesh.Vertices, p => Assert.True(p.Z == 0 || p.Z == 1));
        Assert.Contains(mesh.Vertices, p => p.Z == 1);
    }

    [Fact]
    public void ExtrudedWaterbombLaysQuads()
    {
        var mesh = new ExtrudedWaterbombOnDoubleSurface(Plane(0), Plane(1), 2, 2).CMesh;

        Assert.Equal(44, mesh.Vertices.Count);
        Assert.Equal(50, mesh.Faces.Count);
        Assert.Equal(14, mesh.Faces.Count(f => f.Length == 4));
    }
}
