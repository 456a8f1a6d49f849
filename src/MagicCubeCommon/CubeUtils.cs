using System;

namespace MagicCubeCommon
{
    public static class CubeUtils
    {
        /// <summary>
        /// Maps a WCA face move such as "R", "R2" or "R'" to its operation.
        /// </summary>
        public static CubeOperation GetOperationWithWcaMoveString(string move)
        {
            CubeOperation operation;
            switch (move[0])
            {
                case 'R': operation = CubeOperation.R; break;
                case 'U': operation = CubeOperation.U; break;
                case 'F': operation = CubeOperation.F; break;
                case 'L': operation = CubeOperation.L; break;
                case 'D': operation = CubeOperation.D; break;
                case 'B': operation = CubeOperation.B; break;
                default: throw new ArgumentException("Not a WCA face move: " + move);
            }

            // The half turn follows the quarter turn, and the inverse quarter turn comes next.
            if (move.Length > 1)
            {
                operation += move[1] == '2' ? 1 : 2;
            }
            return operation;
        }
    }
}
