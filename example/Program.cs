/*
 * Builds a waterbomb mesh between cylinder sectors of radius 5 and 5.5, pairs vertices that
 * coincide after an eighth turn about Z, then runs five pushed solves and prints the residual,
 * angle and shift after each.
 */
using Crane.Constraints;
using Crane.Core;
using Crane.Patterns;
using MathNet.Numerics.LinearAlgebra;
using Rhino.Geometry;

// A waterbomb between two cylinder sectors, closed around the Z axis by periodic constraints.
double angle = Math.PI / 4;
Surface Sector(double radius) => RevSurface.Create(new Line(radius, 0, 0, radius, 0, 4), new Line(0, 0, 0, 0, 0, 1), 0, angle);
var pattern = new WaterbombOnDoubleSurface(Sector(5), Sector(5.5), 2, 2);
var mesh = pattern.CMesh;
Console.WriteLine($"vertices {mesh.Vertices.Count}, faces {mesh.Faces.Count}");

var turn = Transform.Rotation(angle, Vector3d.ZAxis, Point3d.Origin);
var periodic = new List<CylindricallyPeriodic>();
for (int i = 0; i < mesh.Vertices.Count; i++)
{
    for (int j = 0; j < mesh.Vertices.Count; j++)
    {
        // The sector spans exactly angle, so the turn carries vertices on its starting edge onto
        // its ending edge; the 1e-9 tolerance absorbs rounding in the surface evaluation.
        if ((turn * mesh.Vertices[i]).DistanceTo(mesh.Vertices[j]) < 1e-9)
        {
            periodic.Add(new CylindricallyPeriodic(i, j));
        }
    }
}

var solver = new PeriodicRigidOrigami(mesh, pattern.Constraints, periodic);
// With the angle at the pairing turn and Translation still 0, every pair's error starts at zero.
mesh.RotationAngle = angle;
solver.State.Set(RigidOrigamiStateFlags.RigidMode | RigidOrigamiStateFlags.PanelFlatMode | RigidOrigamiStateFlags.RecordMode, true);
for (int step = 0; step < 5; step++)
{
    // The two entries past DOF are the angle and shift columns; index 3 * 3 is the x entry of
    // vertex 3.
    var push = Vector<double>.Build.Dense(mesh.DOF + 2);
    push[3 * 3] = 0.05;
    double residual = solver.NRSolve(push, 1e-12, 20);
    Console.WriteLine($"step {step}: residual {residual:E2}, angle {mesh.RotationAngle:F5}, shift {mesh.Translation:F5}");
}
