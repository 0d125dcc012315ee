/*
 * Holds the mesh the solver moves. The constructor derives each undirected edge and its rest
 * length from the faces, and the periodic fields hold the turn and axial shift behind the solver's
 * last two unknowns.
 */
using Rhino.Geometry;

namespace Crane.Core;

/// <summary>
/// The crease mesh: vertices, faces, their edges with the lengths they were built with, and the
/// unknowns of a cylindrically periodic mesh.
/// </summary>
public class CMesh
{
    public CMesh(List<Point3d> vertices, List<int[]> faces)
    {
        Vertices = vertices;
        Faces = faces;
        // Each face is walked as a closed loop, so {0,1,2} gives (0,1), (1,2) and (0,2); min/max
        // ordering and Tuple's value equality keep an edge shared by two faces to one entry.
        foreach (var face in faces)
        {
            for (int k = 0; k < face.Length; k++)
            {
                int a = face[k];
                int b = face[(k + 1) % face.Length];
                var edge = Tuple.Create(Math.Min(a, b), Math.Max(a, b));
                if (!Edges.Contains(edge))
                {
                    Edges.Add(edge);
                    // EdgeLengths stays index-aligned with Edges, and the rigid rows read both by
                    // the same index.
                    EdgeLengths.Add(vertices[a].DistanceTo(vertices[b]));
                }
            }
        }
    }

    public List<Point3d> Vertices { get; }

    public List<int[]> Faces { get; }

    public List<Tuple<int, int>> Edges { get; } = new List<Tuple<int, int>>();

    public List<double> EdgeLengths { get; } = new List<double>();

    public int DOF => 3 * Vertices.Count;

    public bool IsPeriodic { get; set; }

    public Vector3d CylinderAxis { get; set; } = Vector3d.ZAxis;

    public Point3d CylinderOrigin { get; set; } = Point3d.Origin;

    public double RotationAngle { get; set; }

    public double Translation { get; set; }
}
