/*
 * Hands a repeating cell of a tessellation, as fixed integer data, to the
 * TessellationOnDoubleSurface base. The constructor's two surfaces and two counts go to that base.
 * CreateVList gives 21 integer triples. The four face lists hold triangles and quadrilaterals (8,
 * 7, 1 and 2 faces) whose values run from 0 to 20, within the positions of that triple list.
 */
using System;
using System.Collections.Generic;
using Crane.Core;
using Crane.Constraints;
using Rhino.Geometry;

namespace Crane.Patterns
{
    public class ExtrudedWaterbombOnDoubleSurface : TessellationOnDoubleSurface
    {
        /// <summary>
        /// Passes all four arguments to the base unchanged; this class keeps no state of its own.
        /// </summary>
        public ExtrudedWaterbombOnDoubleSurface(Surface S1, Surface S2, int U, int V) : base(S1, S2, U, V) { }

        /// <summary>
        /// The initializer order, not the variable names, sets each triple's index: (1, 1, 1) is at
        /// index 13 and (1, 3, 1) at index 14.
        /// </summary>
        protected override List<Tuple<int, int, int>> CreateVList()
        {
            Tuple<int, int, int> A = Tup(0, 0, 0);
            Tuple<int, int, int> B = Tup(0, 0, 3);
            Tuple<int, int, int> C = Tup(0, 1, 1);
            Tuple<int, int, int> I = Tup(0, 1, 2);
            Tuple<int, int, int> J = Tup(0, 1, 5);
            Tuple<int, int, int> K = Tup(0, 3, 1);
            Tuple<int, int, int> P = Tup(0, 3, 2);
            Tuple<int, int, int> V1 = Tup(0, 3, 5);
            Tuple<int, int, int> Y = Tup(0, 4, 0);
            Tuple<int, int, int> U = Tup(0, 4, 3);
            Tuple<int, int, int> X = Tup(0, 6, 0);
            Tuple<int, int, int> W = Tup(0, 6, 3);
            Tuple<int, int, int> Z = Tup(1, 0, 3);
            Tuple<int, int, int> L = Tup(1, 1, 1);
            Tuple<int, int, int> M = Tup(1, 3, 1);
            Tuple<int, int, int> N = Tup(1, 4, 3);
            Tuple<int, int, int> O = Tup(1, 6, 3);
            Tuple<int, int, int> A1 = Tup(0, 0, 4);
            Tuple<int, int, int> Z1 = Tup(0, 4, 4);
            Tuple<int, int, int> Y2 = Tup(0, 4, 4);
            Tuple<int, int, int> X2 = Tup(0, 6, 4);
            List<Tuple<int, int, int>> VList = new List<Tuple<int, int, int>>
            {
                A, B, C, I, J, K, P, V1, Y, U, X, W, Z, L, M, N, O, A1, Z1, Y2, X2
            };
            return VList;
        }
        protected override List<int[]> CreateFList1()
        {
            int[] A = new int[3] { 0, 1, 13 };
            int[] B = new int[3] { 0, 13, 2 };
            int[] C = new int[3] { 1, 3, 13 };
            int[] I = new int[4] { 2, 13, 14, 5 };
            int[] J = new int[4] { 13, 3, 6, 14 };
            int[] K = new int[3] { 5, 14, 8 };
            int[] P = new int[3] { 14, 9, 8 };
            int[] V1 = new int[3] { 14, 6, 9 };
            List<int[]> FList1 = new List<int[]>
            {
                A, B, C, I, J, K, P, V1
            };
            return FList1;
        }
        /// <summary>
        /// Index 12, the triple (1, 0, 3), is shared by A, B and K; indices 17 and 18 appear in no
        /// other face list.
        /// </summary>
        protected override List<int[]> CreateFList2()
        {
            int[] A = new int[3] { 1, 12, 3 };
            int[] B = new int[3] { 3, 12, 4 };
            int[] C = new int[4] { 3, 4, 7, 6 };
            int[] I = new int[3] { 6, 7, 15 };
            int[] J = new int[3] { 6, 15, 9 };
            int[] K = new int[3] { 12, 17, 4 };
            int[] P = new int[3] { 7, 18, 15 };

            List<int[]> FList2 = new List<int[]>
            {
                A, B, C, I, J, K, P
            };
            return FList2;
        }
        /// <summary>
        /// One quadrilateral over indices 8, 9, 11 and 10, that is the triples (0, 4, 0), (0, 4,
        /// 3), (0, 6, 3) and (0, 6, 0).
        /// </summary>
        protected override List<int[]> CreateFList3()
        {
            int[] A = new int[4] { 8, 9, 11, 10 };
            List<int[]> FList3 = new List<int[]>
            {
                A
            };
            return FList3;
        }
        /// <summary>
        /// The two quadrilaterals share indices 15 and 16; indices 19 and 20 appear only in B.
        /// </summary>
        protected override List<int[]> CreateFList4()
        {
            int[] A = new int[4] { 9, 15, 16, 11 };
            int[] B = new int[4] { 15, 19, 20, 16 };

            List<int[]> FList4 = new List<int[]>
            {
                A, B
            };
            return FList4;
        }
        /// <summary>
        /// Returns 6, the largest middle value among the triples in CreateVList.
        /// </summary>
        protected override int M()
        {
            return 6;
        }
        protected override int N()
        {
            return 4;
        }
    }
}
