// Stand-in for the scrambler (net.gnehzr.tnoodle): random face turns, no face twice in a row.
using System;

namespace net.gnehzr.tnoodle.scrambles
{
    public abstract class Puzzle
    {
        protected abstract string Faces { get; }
        protected abstract int Length { get; }

        /// <summary>
        /// Moves separated by single spaces, each a face with "", "'" or "2".
        /// </summary>
        public string GenerateWcaScramble(Random r)
        {
            var moves = new string[Length];
            int last = -1;
            for (int i = 0; i < moves.Length; i++)
            {
                int face;
                do
                {
                    face = r.Next(Faces.Length);
                } while (face == last);
                last = face;
                moves[i] = Faces[face] + new[] { "", "'", "2" }[r.Next(3)];
            }
            return string.Join(" ", moves);
        }
    }
}

namespace puzzle
{
    public class ThreeByThreeCubePuzzle : net.gnehzr.tnoodle.scrambles.Puzzle
    {
        protected override string Faces => "RUFLDB";
        protected override int Length => 20;
    }

    public class TwoByTwoCubePuzzle : net.gnehzr.tnoodle.scrambles.Puzzle
    {
        protected override string Faces => "RUF";
        protected override int Length => 10;
    }
}
