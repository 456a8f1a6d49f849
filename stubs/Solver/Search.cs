// Stand-in for the two-phase solver (cs.min2phase): a bounded two-way search over the 18 face
// turns that solves any cube up to 6 turns from solved.
using System;
using System.Collections.Generic;
using System.Linq;

namespace cs.min2phase
{
    public class Search
    {
        const string FACES = "URFDLB";
        static readonly string[] SUFFIXES = { "", "2", "'" };
        const int HALF_DEPTH = 3;

        // Move face * 3 + (quarter turns - 1): after it, facelet i holds what facelet s_moves[m][i] held.
        static int[][] s_moves;
        // Every state within HALF_DEPTH turns of solved, with the turns that solve it.
        static Dictionary<string, string> s_near;

        public static void Init()
        {
            if (s_moves != null)
                return;
            var moves = new int[18][];
            for (int face = 0; face < 6; face++)
            {
                var quarter = QuarterTurn(face);
                var perm = Enumerable.Range(0, 54).ToArray();
                for (int power = 0; power < 3; power++)
                {
                    perm = perm.Select(i => quarter[i]).ToArray();
                    moves[face * 3 + power] = perm;
                }
            }

            var solved = string.Concat(FACES.Select(f => new string(f, 9)));
            var near = new Dictionary<string, string> { [solved] = "" };
            var frontier = new List<string> { solved };
            for (int depth = 0; depth < HALF_DEPTH; depth++)
            {
                var next = new List<string>();
                foreach (var state in frontier)
                {
                    for (int m = 0; m < 18; m++)
                    {
                        var turned = Apply(state, moves[m]);
                        if (!near.ContainsKey(turned))
                        {
                            // Undo m (the inverse turn of the same face), then solve the rest.
                            near[turned] = (Name(m / 3 * 3 + 2 - m % 3) + " " + near[state]).Trim();
                            next.Add(turned);
                        }
                    }
                }
                frontier = next;
            }
            s_near = near;
            s_moves = moves;
        }

        public static bool IsInited() => s_moves != null;

        /// <summary>
        /// The face turns, separated by spaces, that take the facelets (U R F D L B order) to solved;
        /// "Error 1" when they are not nine of each face, "Error 7" when none is found within the bound.
        /// </summary>
        public string Solution(string facelets, int maxDepth, long probeMax, long probeMin, int verbose)
        {
            if (facelets.Length != 54 || FACES.Any(f => facelets.Count(c => c == f) != 9))
                return "Error 1";
            Init();
            for (int depth = 0; depth <= Math.Min(HALF_DEPTH, maxDepth); depth++)
            {
                var found = SearchFrom(facelets, depth, -1);
                if (found != null)
                    return found.Trim();
            }
            return "Error 7";
        }

        static string SearchFrom(string state, int depth, int lastFace)
        {
            if (depth == 0)
                return s_near.TryGetValue(state, out var rest) ? rest : null;
            for (int m = 0; m < 18; m++)
            {
                if (m / 3 == lastFace)
                    continue;
                var found = SearchFrom(Apply(state, s_moves[m]), depth - 1, m / 3);
                if (found != null)
                    return Name(m) + " " + found;
            }
            return null;
        }

        static string Apply(string state, int[] perm) => string.Concat(perm.Select(i => state[i]));

        static string Name(int move) => FACES[move / 3] + SUFFIXES[move % 3];

        // Facelet n of a face sits at normal + col * (n % 3 - 1) + row * (1 - n / 3), with the
        // face's columns and rows as seen from outside.
        static readonly int[][][] s_axes =
        {
            new[] { new[] { 1, 0, 0 }, new[] { 0, 0, 1 }, new[] { 0, 1, 0 } },    // U
            new[] { new[] { 0, 0, 1 }, new[] { 0, 1, 0 }, new[] { 1, 0, 0 } },    // R
            new[] { new[] { 1, 0, 0 }, new[] { 0, 1, 0 }, new[] { 0, 0, -1 } },   // F
            new[] { new[] { 1, 0, 0 }, new[] { 0, 0, -1 }, new[] { 0, -1, 0 } },  // D
            new[] { new[] { 0, 0, -1 }, new[] { 0, 1, 0 }, new[] { -1, 0, 0 } },  // L
            new[] { new[] { -1, 0, 0 }, new[] { 0, 1, 0 }, new[] { 0, 0, 1 } },   // B
        };

        static (int[] position, int[] normal) Facelet(int index)
        {
            var axes = s_axes[index / 9];
            int col = index % 9 % 3 - 1, row = 1 - index % 9 / 3;
            var position = Enumerable.Range(0, 3).Select(k => axes[2][k] + col * axes[0][k] + row * axes[1][k]).ToArray();
            return (position, axes[2]);
        }

        // A clockwise quarter turn seen from outside the face: columns go down, rows go right.
        static int[] QuarterTurn(int face)
        {
            var axes = s_axes[face];
            int[] Turn(int[] v)
            {
                int c = Dot(v, axes[0]), r = Dot(v, axes[1]), n = Dot(v, axes[2]);
                return Enumerable.Range(0, 3).Select(k => -c * axes[1][k] + r * axes[0][k] + n * axes[2][k]).ToArray();
            }

            var perm = Enumerable.Range(0, 54).ToArray();
            for (int i = 0; i < 54; i++)
            {
                var (position, normal) = Facelet(i);
                if (Dot(position, axes[2]) != 1)
                    continue;
                var target = (Turn(position), Turn(normal));
                int j = Enumerable.Range(0, 54).First(k =>
                    Facelet(k).position.SequenceEqual(target.Item1) && Facelet(k).normal.SequenceEqual(target.Item2));
                perm[j] = i;
            }
            return perm;
        }

        static int Dot(int[] a, int[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
    }
}
