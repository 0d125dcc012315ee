/*
 * Checks the solver: a periodic rigid fold that keeps edge lengths and periodic pairs, the flag
 * rules of SolverState, strength scaling of constraint rows, that a null periodic entry adds no
 * rows, and that RecordMode stores one independent snapshot per solve.
 */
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
        // Setting the angle to the pairing turn before solving starts every pair at zero error;
        // left at 0, each pair's error would be the gap between its two vertices.
        mesh.RotationAngle = angle;
        solver.State.Set(RigidOrigamiStateFlags.RigidMode, true);
        var push = Vector<double>.Build.Dense(mesh.DOF + 2);
        // Index 9 is the x entry of vertex 3.
        push[9] = 0.05;

        double residual = solver.NRSolve(push, 1e-12, 20);

        Assert.True(residual <= 1e-12);
        // The solved angle must differ from the start at 4 decimal places, so the fold has to
        // change the turn unknown.
        Assert.NotEqual(angle, mesh.RotationAngle, 4);
        for (int e = 0; e < mesh.Edges.Count; e++)
        {
            Assert.Equal(mesh.EdgeLengths[e], mesh.Vertices[mesh.Edges[e].Item1].DistanceTo(mesh.Vertices[mesh.Edges[e].Item2]), 6);
        }
        var solved = Transform.Rotation(mesh.RotationAngle, Vector3d.ZAxis, Point3d.Origin);
        // Without this, Assert.All on an empty list would pass with nothing checked.
        Assert.NotEmpty(pairs);
        Assert.All(pairs, p => Assert.True((solved * mesh.Vertices[p.i] + mesh.Translation * Vector3d.ZAxis).DistanceTo(mesh.Vertices[p.j]) < 1e-6));
    }

    [Fact]
    public void SolverStateFlagRules()
    {
        var state = new SolverState<RigidOrigamiStateFlags>(RigidOrigamiStateFlags.Fold);

        // The test expects Has(None) to be false and Has of a combination to need every bit, so
        // Fold | UnFold fails while only Fold is set.
        Assert.False(state.Has(RigidOrigamiStateFlags.None));
        Assert.False(state.Has(RigidOrigamiStateFlags.Fold | RigidOrigamiStateFlags.UnFold));
        // Toggling both flips each, so Fold turns off and UnFold turns on.
        state.Toggle(RigidOrigamiStateFlags.Fold | RigidOrigamiStateFlags.UnFold);
        Assert.Equal(RigidOrigamiStateFlags.UnFold, state.Flags);
        state.SetExclusive(RigidOrigamiStateFlags.RigidMode, RigidOrigamiStateFlags.Fold | RigidOrigamiStateFlags.UnFold);
        Assert.Equal(RigidOrigamiStateFlags.None, state.Flags);
    }

    private static CMesh Triangle()
    {
        // One triangle gives three edges and no quads, so flat rows add nothing.
        return new CMesh(new List<Point3d> { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0) }, new List<int[]> { new[] { 0, 1, 2 } });
    }

    [Fact]
    public void ConstraintModeAddsRowsScaledByStrength()
    {
        var mesh = Triangle();
        var constraint = new CylindricallyPeriodic(0, 1);
        var solver = new PeriodicRigidOrigami(mesh, new List<Constraint> { constraint }, new List<CylindricallyPeriodic>());
        var none = Vector<double>.Build.Dense(mesh.DOF + 2);

        // NRSolve with inner and iterationMax 0 makes no move and returns the current squared
        // error, expected 0 before ConstraintMode is on.
        Assert.Equal(0, solver.NRSolve(none, 0, 0, 0));
        solver.State.Set(RigidOrigamiStateFlags.ConstraintMode, true);
        // At angle 0 and shift 0 the constraint error is (0,0,0) - (1,0,0) = (-1,0,0), squared 1;
        // strength 3 scales it to (-3,0,0), squared 9.
        double unit = solver.NRSolve(none, 0, 0, 0);
        constraint.Strength = 3;
        Assert.Equal(9 * unit, solver.NRSolve(none, 0, 0, 0), 9);
        Assert.True(unit > 0);
        Assert.True(solver.NRSolve(none, 1e-20, 20, 100) <= 1e-20);
    }

    [Fact]
    public void NullPeriodicConstraintAddsNoRows()
    {
        var mesh = Triangle();
        var periodic = new List<CylindricallyPeriodic> { new CylindricallyPeriodic(0, 1) };
        var none = Vector<double>.Build.Dense(mesh.DOF + 2);
        double without = new PeriodicRigidOrigami(mesh, new List<Constraint>(), periodic).NRSolve(none, 0, 0, 0);
        // A null entry ahead of the real pair is expected to leave the squared error unchanged.
        periodic.Insert(0, null);
        var solver = new PeriodicRigidOrigami(mesh, new List<Constraint>(), periodic);

        Assert.Equal(without, solver.NRSolve(none, 0, 0, 0));
        Assert.True(solver.NRSolve(none, 1e-20, 20) <= 1e-20);
    }

    [Fact]
    public void RecordModeKeepsACopyPerSolve()
    {
        var mesh = Triangle();
        var solver = new RigidOrigami(mesh, new List<Constraint>());
        solver.State.Set(RigidOrigamiStateFlags.RigidMode, true);
        var push = Vector<double>.Build.Dense(mesh.DOF);
        push[0] = 0.1;

        solver.NRSolve(push, 1e-16, 20, 10);
        Assert.Empty(solver.RecordedMeshPoints);
        solver.State.Set(RigidOrigamiStateFlags.RecordMode, true);
        solver.NRSolve(push, 1e-16, 20, 10);
        // Vertex 0 after the first recorded solve; the next solve moves it, but the first snapshot
        // must keep this value.
        var first = mesh.Vertices[0];
        solver.NRSolve(push, 1e-16, 20, 10);

        Assert.Equal(2, solver.RecordedMeshPoints.Count);
        Assert.Equal(first, solver.RecordedMeshPoints[0][0]);
        Assert.NotEqual(first, mesh.Vertices[0]);
    }
}
