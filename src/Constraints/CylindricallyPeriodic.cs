using Crane.Core;
using Rhino.Geometry;

namespace Crane.Constraints;

/// <summary>
/// Vertex "to" is vertex "from" turned by RotationAngle about the line (CylinderOrigin,
/// CylinderAxis) and shifted by Translation along the axis.
/// </summary>
public class CylindricallyPeriodic : Constraint
{
    private readonly int _from;
    private readonly int _to;

    public CylindricallyPeriodic(int from, int to)
    {
        _from = from;
        _to = to;
    }

    public override double[] Error(CMesh cMesh)
    {
        var rotation = Transform.Rotation(cMesh.RotationAngle, cMesh.CylinderAxis, cMesh.CylinderOrigin);
        var error = rotation * cMesh.Vertices[_from] + cMesh.Translation * cMesh.CylinderAxis - cMesh.Vertices[_to];
        return new[] { error.X, error.Y, error.Z };
    }

    public override SparseMatrixBuilder Jacobian(CMesh cMesh)
    {
        var axis = cMesh.CylinderAxis;
        var rotation = Transform.Rotation(cMesh.RotationAngle, axis, cMesh.CylinderOrigin);
        // d(R x)/d(angle) is the unit axis crossed with the turned point's offset from the origin.
        var turn = Vector3d.CrossProduct(axis / axis.Length, rotation * cMesh.Vertices[_from] - cMesh.CylinderOrigin);
        var elements = new List<Tuple<int, int, double>>();
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                elements.Add(Tuple.Create(i, 3 * _from + j, rotation[i, j]));
            }
            elements.Add(Tuple.Create(i, 3 * _to + i, -1.0));
            elements.Add(Tuple.Create(i, cMesh.DOF, turn[i]));
            elements.Add(Tuple.Create(i, cMesh.DOF + 1, axis[i]));
        }
        return new SparseMatrixBuilder(3, elements);
    }
}
