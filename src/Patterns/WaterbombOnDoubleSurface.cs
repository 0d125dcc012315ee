/*
 * Hands a smaller repeating cell to the TessellationOnDoubleSurface base as fixed integer data: 12
 * integer triples and two lists of six triangles each. The triangle values run from 0 to 11,
 * within the positions of the triple list. The third and fourth face lists are empty, and M and N
 * return fixed counts.
 */
using System;
using System.Collections.Generic;
using Crane.Constraints;

namespace Crane.Patterns
{
    public class WaterbombOnDoubleSurface : TessellationOnDoubleSurface
    {
        /// <summary>
        /// The initializer order sets each triple's index; the three triples whose first value is 1
        /// come last, at indices 9 to 11.
        /// </summary>
        protected override List<Tuple<int, int, int>> CreateVList()
        {
            Tuple<int, int, int> A = Tup(0, 0, 0);
            Tuple<int, int, int> B = Tup(0, 0, 3);
            Tuple<int, int, int> C = Tup(0, 0, 4);
            Tuple<int, int, int> I = Tup(0, 1, 1);
            Tuple<int, int, int> J = Tup(0, 1, 2);
            Tuple<int, int, int> K = Tup(0, 1, 5);
            Tuple<int, int, int> P = Tup(0, 2, 0);
            Tuple<int, int, int> W = Tup(0, 2, 3);
            Tuple<int, int, int> X = Tup(0, 2, 4);
            Tuple<int, int, int> Z = Tup(1, 0, 3);
            Tuple<int, int, int> L = Tup(1, 1, 1);
            Tuple<int, int, int> O = Tup(1, 2, 3);

            List<Tuple<int, int, int>> VList = new List<Tuple<int, int, int>>
            {
                A, B, C, I, J, K, P, W, X, Z, L, O
            };
            return VList;
        }
        /// <summary>
        /// Every triangle here includes index 10, the triple (1, 1, 1), so all six faces meet at
        /// that one entry.
        /// </summary>
        protected override List<int[]> CreateFList1()
        {
            int[] A = new int[3] { 0, 1, 10 };
            int[] F = new int[3] { 7, 6, 10 };
            int[] B = new int[3] { 0, 10, 3 };
            int[] H = new int[3] { 3, 10, 6 };
            int[] C = new int[3] { 4, 10, 1 };
            int[] G = new int[3] { 7, 10, 4 };

            List<int[]> FList1 = new List<int[]>
            {
                A, F, B, H, C, G
            };
            return FList1;
        }
        /// <summary>
        /// Index 4, the triple (0, 1, 2), appears in four of these six triangles; indices 9 and 11
        /// each appear in three.
        /// </summary>
        protected override List<int[]> CreateFList2()
        {
            int[] A = new int[3] { 1, 9, 4 };
            int[] F = new int[3] { 4, 11, 7 };
            int[] B = new int[3] { 4, 9, 5 };
            int[] H = new int[3] { 4, 5, 11 };
            int[] C = new int[3] { 9, 2, 5 };
            int[] G = new int[3] { 5, 8, 11 };

            List<int[]> FList2 = new List<int[]>
            {
                A, F, B, H, C, G
            };
            return FList2;
        }
        /// <summary>
        /// This cell has no faces in the third and fourth groups, so both lists come back empty
        /// rather than null.
        /// </summary>
        protected override List<int[]> CreateFList3()
        {
            return new List<int[]>();
        }
        protected override List<int[]> CreateFList4()
        {
            return new List<int[]>();
        }
        /// <summary>
        /// Returns 2, the largest middle value among the triples in CreateVList.
        /// </summary>
        protected override int M()
        {
            return 2;
        }
        protected override int N()
        {
            return 4;
        }

        /// <summary>
        /// Passes both surfaces and both counts straight to the base constructor.
        /// </summary>
        public WaterbombOnDoubleSurface(Rhino.Geometry.Surface S1, Rhino.Geometry.Surface S2, int U, int V) : base(S1, S2, U, V) { }
    }
}
