/*
 * Moves a CMesh by Newton-Raphson until the enabled rows reach zero: edge rows keep rest lengths,
 * panel rows keep quads planar, constraint rows come from the Constraint list, and subclasses may
 * append more. Errors and Solve walk the same enabled modes in the same order, so error entries
 * line up with stacked Jacobian rows. Each step solves the linear least-squares system by
 * conjugate gradient, and Move adds the result to the vertices and, on periodic meshes, to angle
 * and shift.
 */
using MathNet.Numerics.LinearAlgebra;
using Rhino.Geometry;

namespace Crane.Core;

/// <summary>
/// Newton-Raphson solver over 3 unknowns per vertex, then the angle and the shift of a periodic
/// mesh; the flags of State choose which modes add their rows.
/// </summary>
public class RigidOrigami
{
    public RigidOrigami() { }

    public RigidOrigami(CMesh cMesh, List<Constraint> constraints)
    {
        CMesh = cMesh;
        Constraints = constraints;
    }

    public CMesh CMesh { get; set; }

    public List<Constraint> Constraints { get; set; }

    public SolverState<RigidOrigamiStateFlags> State { get; } = new SolverState<RigidOrigamiStateFlags>();

    public List<List<Point3d>> RecordedMeshPoints { get; } = new List<List<Point3d>>();

    /// <summary>
    /// The first step starts conjugate gradient at initialMoveVector, later ones at zero; its
    /// length sets the Jacobian's column count, so a periodic mesh needs DOF + 2 entries. With
    /// inner 0 no move is made, and with iterationMax 0 only the first step runs, so NRSolve(v, 0,
    /// 0, 0) just returns the current squared error.
    /// </summary>
    public double NRSolve(Vector<double> initialMoveVector, double threshold, int iterationMax, int inner)
    {
        Move(Solve(initialMoveVector, inner, Errors()));
        var error = Errors();
        for (int i = 0; i < iterationMax && error * error > threshold; i++)
        {
            Move(Solve(Vector<double>.Build.Dense(initialMoveVector.Count), inner, error));
            error = Errors();
        }
        // The new list holds Point3d values, so later moves leave this snapshot unchanged.
        if (State.Has(RigidOrigamiStateFlags.RecordMode))
        {
            RecordedMeshPoints.Add(new List<Point3d>(CMesh.Vertices));
        }
        return error * error;
    }

    protected virtual IEnumerable<double> EnumerateAdditionalErrors()
    {
        yield break;
    }

    protected virtual IEnumerable<SparseMatrixBuilder> EnumerateAdditionalJacobians()
    {
        yield break;
    }

    protected double ResolveConstraintStrength(Constraint constraint)
    {
        return constraint.Strength;
    }

    protected SparseMatrixBuilder ApplyConstraintStrength(SparseMatrixBuilder jacobian, double strength)
    {
        return new SparseMatrixBuilder(jacobian.Rows, jacobian.Elements.Select(e => Tuple.Create(e.Item1, e.Item2, strength * e.Item3)).ToList());
    }

    private IEnumerable<IRigidOrigamiModeAssemblyStrategy> EnabledModes()
    {
        // This order fixes the row order: edges, then quad flatness, then constraints, then
        // subclass rows, which are always enabled.
        var modes = new IRigidOrigamiModeAssemblyStrategy[]
        {
            new DelegateRigidOrigamiModeAssemblyStrategy(() => State.Has(RigidOrigamiStateFlags.RigidMode), EdgeErrors, EdgeJacobians),
            new DelegateRigidOrigamiModeAssemblyStrategy(() => State.Has(RigidOrigamiStateFlags.PanelFlatMode), FlatErrors, FlatJacobians),
            new DelegateRigidOrigamiModeAssemblyStrategy(
                () => State.Has(RigidOrigamiStateFlags.ConstraintMode),
                () => Constraints.SelectMany(c => c.Error(CMesh).Select(value => ResolveConstraintStrength(c) * value)),
                () => Constraints.Select(c => ApplyConstraintStrength(c.Jacobian(CMesh), ResolveConstraintStrength(c)))),
            new DelegateRigidOrigamiModeAssemblyStrategy(() => true, EnumerateAdditionalErrors, EnumerateAdditionalJacobians),
        };
        return modes.Where(mode => mode.IsEnabled);
    }

    private Vector<double> Errors()
    {
        return Vector<double>.Build.DenseOfEnumerable(EnabledModes().SelectMany(mode => mode.GetErrors()));
    }

    /// <summary>
    /// Conjugate gradient on the normal equations of J d = -error, started at start: the
    /// least-squares move nearest to start.
    /// </summary>
    private Vector<double> Solve(Vector<double> start, int steps, Vector<double> error)
    {
        var elements = new List<Tuple<int, int, double>>();
        int rows = 0;
        foreach (var block in EnabledModes().SelectMany(mode => mode.GetJacobians()))
        {
            elements.AddRange(block.Elements.Select(e => Tuple.Create(e.Item1 + rows, e.Item2, e.Item3)));
            rows += block.Rows;
        }
        var jacobian = Matrix<double>.Build.SparseOfIndexed(rows, start.Count, elements);
        var move = start.Clone();
        // Residual of J d = -error at the start move; J transpose times it is the steepest-descent
        // direction of the squared residual.
        var residual = -error - jacobian * move;
        var gradient = jacobian.TransposeThisAndMultiply(residual);
        var direction = gradient.Clone();
        double norm = gradient * gradient;
        // Stops after steps iterations or once the squared gradient is at most 1e-24; steps 0
        // returns start unchanged.
        for (int k = 0; k < steps && norm > 1e-24; k++)
        {
            var step = jacobian * direction;
            double alpha = norm / (step * step);
            move += alpha * direction;
            residual -= alpha * step;
            gradient = jacobian.TransposeThisAndMultiply(residual);
            double next = gradient * gradient;
            // Next direction: the new gradient plus the ratio of successive squared gradient norms
            // times the old direction.
            direction = gradient + next / norm * direction;
            norm = next;
        }
        return move;
    }

    private void Move(Vector<double> move)
    {
        for (int i = 0; i < CMesh.Vertices.Count; i++)
        {
            CMesh.Vertices[i] += new Vector3d(move[3 * i], move[3 * i + 1], move[3 * i + 2]);
        }
        // The angle and shift entries sit at DOF and DOF + 1, the same columns
        // CylindricallyPeriodic writes.
        if (CMesh.IsPeriodic)
        {
            CMesh.RotationAngle += move[CMesh.DOF];
            CMesh.Translation += move[CMesh.DOF + 1];
        }
    }

    /// <summary>
    /// RigidMode: per edge, its squared length less its squared rest length.
    /// </summary>
    private IEnumerable<double> EdgeErrors()
    {
        for (int e = 0; e < CMesh.Edges.Count; e++)
        {
            var (a, b) = CMesh.Edges[e];
            // Squared lengths avoid a square root; a rest length 1 stretched to 1.1 gives 1.21 - 1
            // = 0.21.
            yield return (CMesh.Vertices[a] - CMesh.Vertices[b]).SquareLength - CMesh.EdgeLengths[e] * CMesh.EdgeLengths[e];
        }
    }

    private IEnumerable<SparseMatrixBuilder> EdgeJacobians()
    {
        var elements = new List<Tuple<int, int, double>>();
        for (int e = 0; e < CMesh.Edges.Count; e++)
        {
            var (a, b) = CMesh.Edges[e];
            var d = CMesh.Vertices[a] - CMesh.Vertices[b];
            for (int k = 0; k < 3; k++)
            {
                // The derivative of |a - b|² is 2(a - b) at a and -2(a - b) at b; row e matches
                // the order of EdgeErrors.
                elements.Add(Tuple.Create(e, 3 * a + k, 2 * d[k]));
                elements.Add(Tuple.Create(e, 3 * b + k, -2 * d[k]));
            }
        }
        yield return new SparseMatrixBuilder(CMesh.Edges.Count, elements);
    }

    /// <summary>
    /// PanelFlatMode: per quad face (a, b, c, d), the volume (b - a) . ((c - a) x (d - a)).
    /// </summary>
    private IEnumerable<double> FlatErrors()
    {
        // Triangles are skipped because three points always lie in a plane; the triple product is
        // zero exactly when the four corners are coplanar.
        foreach (var f in CMesh.Faces.Where(face => face.Length == 4))
        {
            var a = CMesh.Vertices[f[0]];
            yield return (CMesh.Vertices[f[1]] - a) * Vector3d.CrossProduct(CMesh.Vertices[f[2]] - a, CMesh.Vertices[f[3]] - a);
        }
    }

    private IEnumerable<SparseMatrixBuilder> FlatJacobians()
    {
        var elements = new List<Tuple<int, int, double>>();
        int row = 0;
        foreach (var f in CMesh.Faces.Where(face => face.Length == 4))
        {
            var a = CMesh.Vertices[f[0]];
            Vector3d u = CMesh.Vertices[f[1]] - a, v = CMesh.Vertices[f[2]] - a, w = CMesh.Vertices[f[3]] - a;
            // For V = u . (v x w), the gradient at corner 1 is v x w, at corner 2 w x u and at
            // corner 3 u x v; moving corner 0 shifts u, v and w together, so its gradient is minus
            // their sum.
            var gradients = new[] { -Vector3d.CrossProduct(v, w) - Vector3d.CrossProduct(w, u) - Vector3d.CrossProduct(u, v), Vector3d.CrossProduct(v, w), Vector3d.CrossProduct(w, u), Vector3d.CrossProduct(u, v) };
            for (int n = 0; n < 4; n++)
            {
                for (int k = 0; k < 3; k++)
                {
                    elements.Add(Tuple.Create(row, 3 * f[n] + k, gradients[n][k]));
                }
            }
            // One row per quad, in the same order FlatErrors yields them.
            row++;
        }
        yield return new SparseMatrixBuilder(row, elements);
    }
}
