/*
 * Produces random WCA-style scrambles through one shared instance, which starts on ThreeByThree.
 * Puzzles are created lazily, with one slot per WCAPuzzleType name, and both public methods draw
 * from one shared Random. GetScrambleOperations splits a fresh scramble on spaces and maps each
 * move to a CubeOperation.
 */
using System;
using MagicCubeCommon;
using net.gnehzr.tnoodle.scrambles;

public class WCAScramble {
    public static readonly WCAScramble instance = new WCAScramble();
    private static readonly Random s_random = new Random();

    private Puzzle[] _puzzles;
    private WCAPuzzleType _currentType;

    public string GetScrambleString() {
        return GetCurrentPuzzle().GenerateWcaScramble(s_random);
    }

    public CubeOperation[] GetScrambleOperations() {
        var parts = GetCurrentPuzzle().GenerateWcaScramble(s_random).Split(' ');
        var ops = new CubeOperation[parts.Length];
        for (var i = 0; i < ops.Length; i++) {
            ops[i] = CubeUtils.GetOperationWithWcaMoveString(parts[i]);
        }
        return ops;
    }

    private WCAScramble() {
        _puzzles = new Puzzle[Enum.GetNames(typeof(WCAPuzzleType)).Length];
        _currentType = WCAPuzzleType.ThreeByThree;
    }

    private Puzzle GetCurrentPuzzle() {
        int i = (int)_currentType;
        // Types other than TwoByTwo and ThreeByThree leave their slot null.
        if (_puzzles[i] == null) {
            switch (_currentType) {
                case WCAPuzzleType.TwoByTwo:
                    _puzzles[i] = new puzzle.TwoByTwoCubePuzzle();
                    break;
                case WCAPuzzleType.ThreeByThree:
                    _puzzles[i] = new puzzle.ThreeByThreeCubePuzzle();
                    break;
            }
        }

        return _puzzles[i];
    }
}
