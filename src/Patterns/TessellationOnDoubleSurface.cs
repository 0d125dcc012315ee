/*
 * Builds the crease mesh of a repeated pattern between two surfaces. Subclasses give one unit's
 * vertex keys (surface, i, j), four face groups indexing those keys, and the unit size M by N.
 * SetCMesh copies the unit U by V times, shifting keys by whole units and merging equal keys into
 * one vertex placed on its surface by normalized grid parameter.
 */
using Crane.Core;
using Rhino.Geometry;

namespace Crane.Patterns
{
    /// <summary>
    /// Lays a unit of M by N grid cells, U times along the first grid index and V times along the
    /// second, between surface S1 (key 0) and surface S2 (key 1).
    /// </summary>
    public abstract class TessellationOnDoubleSurface : Pattern
    {
        private readonly Surface[] _surfaces;
        private readonly int _u;
        private readonly int _v;

        /// <summary>
        /// SetCMesh and SetConstraints run inside this base constructor, so a subclass's overrides
        /// execute before its own constructor body and cannot rely on fields set there.
        /// </summary>
        protected TessellationOnDoubleSurface(Surface S1, Surface S2, int U, int V)
        {
            _surfaces = new[] { S1, S2 };
            _u = U;
            _v = V;
            SetCMesh();
            SetConstraints();
        }

        protected abstract List<Tuple<int, int, int>> CreateVList();
        protected abstract List<int[]> CreateFList1();
        protected abstract List<int[]> CreateFList2();
        protected abstract List<int[]> CreateFList3();
        protected abstract List<int[]> CreateFList4();
        protected abstract int M();
        protected abstract int N();

        protected Tuple<int, int, int> Tup(int surface, int i, int j)
        {
            return Tuple.Create(surface, i, j);
        }

        protected override void SetCMesh()
        {
            var keys = CreateVList();
            var groups = new[] { CreateFList1(), CreateFList2(), CreateFList3(), CreateFList4() };
            int m = M();
            int n = N();
            var index = new Dictionary<Tuple<int, int, int>, int>();
            var vertices = new List<Point3d>();
            var faces = new List<int[]>();
            for (int a = 0; a < _u; a++)
            {
                for (int b = 0; b < _v; b++)
                {
                    for (int g = 0; g < groups.Length; g++)
                    {
                        // FList2 and FList4 skip the last unit along V, FList3 and FList4 the last along U.
                        if ((g % 2 == 1 && b == _v - 1) || (g >= 2 && a == _u - 1))
                        {
                            continue;
                        }
                        foreach (var face in groups[g])
                        {
                            faces.Add(face.Select(k =>
                            {
                                // Shifting by a * m and b * n makes unit boundaries coincide: with
                                // m = 2, local i = 2 of unit 0 and i = 0 of unit 1 both become 2,
                                // and the dictionary merges them.
                                var key = Tup(keys[k].Item1, keys[k].Item2 + a * m, keys[k].Item3 + b * n);
                                if (!index.TryGetValue(key, out int vertex))
                                {
                                    var s = _surfaces[key.Item1];
                                    vertex = vertices.Count;
                                    index[key] = vertex;
                                    // The grid index over the total count is a 0-to-1 fraction of
                                    // each surface domain; with m = 2 and U = 2, i = 1 gives 0.25.
                                    vertices.Add(s.PointAt(s.Domain(0).ParameterAt((double)key.Item2 / (m * _u)), s.Domain(1).ParameterAt((double)key.Item3 / (n * _v))));
                                }
                                return vertex;
                            }).ToArray());
                        }
                    }
                }
            }
            CMesh = new CMesh(vertices, faces);
        }

        protected override void SetConstraints()
        {
            Constraints = new List<Constraint>();
        }
    }
}
