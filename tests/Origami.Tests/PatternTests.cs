/*
 * Checks pattern meshes laid between two parallel planes. The tests cover vertex and face counts,
 * that tiles share boundary vertices instead of duplicating them and stay inside the surface
 * extent, and that PanelFlatMode keeps quads planar under a rigid fold.
 */
using Crane.Core;
using Crane.Patterns;
using MathNet.Numerics.LinearAlgebra;
using Rhino.Geometry;

namespace Origami.Tests;

public class PatternTests
{
    private static Surface Plane(double z)
    {
        // A plane at height z whose domain spans 0 to 4 in x and 0 to 8 in y, so every vertex must
        // satisfy X <= 4 and Y <= 8.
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

    [Theory]
    [InlineData(1, 1, 8)]
    [InlineData(2, 1, 17)]
    [InlineData(1, 2, 23)]
    public void FaceGroupsSkipTheLastUnitTheyReachPast(int u, int v, int faces)
    {
        var mesh = new ExtrudedWaterbombOnDoubleSurface(Plane(0), Plane(1), u, v).CMesh;

        Assert.Equal(faces, mesh.Faces.Count);
        Assert.Equal(mesh.Vertices.Count, mesh.Vertices.Distinct().Count());
        Assert.All(mesh.Vertices, p => Assert.True(p.X <= 4 && p.Y <= 8));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PanelFlatModeKeepsQuadsPlanar(bool flat)
    {
        var mesh = new ExtrudedWaterbombOnDoubleSurface(Plane(0), Plane(1), 1, 1).CMesh;
        var solver = new RigidOrigami(mesh, new List<Constraint>());
        solver.State.Set(RigidOrigamiStateFlags.RigidMode, true);
        solver.State.Set(RigidOrigamiStateFlags.PanelFlatMode, flat);
        var push = Vector<double>.Build.Dense(mesh.DOF);
        // Pushes the x entry of the second corner of face 3 by 0.3 to start the fold.
        push[3 * mesh.Faces[3][1]] = 0.3;

        Assert.True(solver.NRSolve(push, 1e-16, 20, 100) <= 1e-16);

        // Bend is the largest absolute triple product over quads, the value FlatErrors drives to
        // zero; without the flat rows it must stay at 1e-6 or more.
        double bend = mesh.Faces.Where(f => f.Length == 4).Max(f => Math.Abs((mesh.Vertices[f[1]] - mesh.Vertices[f[0]])
            * Vector3d.CrossProduct(mesh.Vertices[f[2]] - mesh.Vertices[f[0]], mesh.Vertices[f[3]] - mesh.Vertices[f[0]])));
        Assert.Equal(flat, bend < 1e-6);
    }
}
