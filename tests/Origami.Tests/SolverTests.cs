using Crane.Constraints;
using Crane.Core;
using Crane.Patterns;
using MathNet.Numerics.LinearAlgebra;
using Rhino.Geometry;

namespace Origami.Tests;

public class SolverTests
{
    [Fact]
    public void PeriodicSolveKeepsEdgesAndPeriodicPairs()
    {
        double angle = Math.PI / 4;
        Surface Sector(double radius) => RevSurface.Create(new Line(radius, 0, 0, radius, 0, 4), new Line(0, 0, 0, 0, 0, 1), 0, angle);
        var mesh = new WaterbombOnDoubleSurface(Sector(5), Sector(5.5), 2, 2).CMesh;
        var turn = Transform.Rotation(angle, Vector3d.ZAxis, Point3d.Origin);
        var pairs = (from i in Enumerable.Range(0, mesh.Vertices.Count)
                     from j in Enumerable.Range(0, mesh.Vertices.Count)
                     where (turn * mesh.Vertices[i]).DistanceTo(mesh.Vertices[j]) < 1e-9
                     select (i, j)).ToList();
        var solver = new PeriodicRigidOrigami(mesh, new List<Constraint>(), pairs.Select(p => new CylindricallyPeriodic(p.i, p.j)).ToList());
        mesh.RotationAngle = angle;
        solver.State.Set(RigidOrigamiStateFlags.RigidMode, true);
        var push = Vector<double>.Build.Dense(mesh.DOF + 2);
        push[9] = 0.05;

        double residual = solver.NRSolve(push, 1e-12, 20);

        Assert.True(residual <= 1e-12);
        Assert.NotEqual(angle, mesh.RotationAngle, 4);
        for (int e = 0; e < mesh.Edges.Count; e++)
        {
            Assert.Equal(mesh.EdgeLengths[e], mesh.Vertices[mesh.Edges[e].Item1].DistanceTo(mesh.Vertices[mesh.Edges[e].Item2]), 6);
        }
        var solved = Transform.Rotation(mesh.RotationAngle, Vector3d.ZAxis, Point3d.Origin);
        Assert.NotEmpty(pairs);
        Assert.All(pairs, p => Assert.True((solved * mesh.Vertices[p.i] + mesh.Translation * Vector3d.ZAxis).DistanceTo(mesh.Vertices[p.j]) < 1e-6));
    }

    [Fact]
    public void SolverStateFlagRules()
    {
        var state = new SolverState<RigidOrigamiStateFlags>(RigidOrigamiStateFlags.Fold);

        Assert.False(state.Has(RigidOrigamiStateFlags.None));
        Assert.False(state.Has(RigidOrigamiStateFlags.Fold | RigidOrigamiStateFlags.UnFold));
        state.Toggle(RigidOrigamiStateFlags.Fold | RigidOrigamiStateFlags.UnFold);
        Assert.Equal(RigidOrigamiStateFlags.UnFold, state.Flags);
        state.SetExclusive(RigidOrigamiStateFlags.RigidMode, RigidOrigamiStateFlags.Fold | RigidOrigamiStateFlags.UnFold);
        Assert.Equal(RigidOrigamiStateFlags.None, state.Flags);
    }
}
