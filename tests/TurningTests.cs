/*
 * Drives CubeRotation directly through operations, reverses, shuffle and view rotation on the
 * example scene, and checks block layout with Pose, a rounded text snapshot of every block's
 * position and facing. Turns passed false finish at once, so most tests run no frames; the
 * animated ones are stepped with RunFrames. LoadAndCount subscribes _finished to rotation-finish
 * events, and the checker's solved callback is counted separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MagicCubeCommon;
using UnityEngine;
using Xunit;

/// <summary>
/// Turns by operation, shuffle, view rotation and the solved check, on the example's scene.
/// </summary>
public class TurningTests : SceneTest
{
    // Per move: how many blocks it turns, and where a quarter turn takes a block (cube units).
    static readonly Dictionary<CubeOperation, (int count, Vector3 from, Vector3 to)> s_quarterTurns = new Dictionary<CubeOperation, (int, Vector3, Vector3)>
    {
        { CubeOperation.R, (9, new Vector3(2, 0, -2), new Vector3(2, 2, 0)) },     // front to up
        { CubeOperation.U, (9, new Vector3(0, 2, -2), new Vector3(-2, 2, 0)) },    // front to left
        { CubeOperation.F, (9, new Vector3(0, 2, -2), new Vector3(2, 0, -2)) },    // up to right
        { CubeOperation.L, (9, new Vector3(-2, 2, 0), new Vector3(-2, 0, -2)) },   // up to front
        { CubeOperation.D, (9, new Vector3(0, -2, -2), new Vector3(2, -2, 0)) },   // front to right
        { CubeOperation.B, (9, new Vector3(0, 2, 2), new Vector3(-2, 0, 2)) },     // up to left
        { CubeOperation.M, (9, new Vector3(0, 2, 0), new Vector3(0, 0, -2)) },     // as L
        { CubeOperation.E, (9, new Vector3(0, 0, -2), new Vector3(2, 0, 0)) },     // as D
        { CubeOperation.S, (9, new Vector3(0, 2, 0), new Vector3(2, 0, 0)) },      // as F
        { CubeOperation.r, (18, new Vector3(0, 0, -2), new Vector3(0, 2, 0)) },    // R and M'
        { CubeOperation.u, (18, new Vector3(0, 0, -2), new Vector3(-2, 0, 0)) },   // U and E'
        { CubeOperation.f, (18, new Vector3(0, 2, 0), new Vector3(2, 0, 0)) },     // F and S
        { CubeOperation.l, (18, new Vector3(0, 2, 0), new Vector3(0, 0, -2)) },    // L and M
        { CubeOperation.d, (18, new Vector3(0, 0, -2), new Vector3(2, 0, 0)) },    // D and E
        { CubeOperation.b, (18, new Vector3(0, 2, 0), new Vector3(-2, 0, 0)) },    // B and S'
        { CubeOperation.x, (27, new Vector3(-2, 0, -2), new Vector3(-2, 2, 0)) },  // as R
        { CubeOperation.y, (27, new Vector3(0, -2, -2), new Vector3(-2, -2, 0)) }, // as U
        { CubeOperation.z, (27, new Vector3(0, -2, 2), new Vector3(-2, 0, 2)) },   // as F
    };

    /// <summary>
    /// Incremented by each rotation-finish event once LoadAndCount has subscribed; tests that only
    /// call LoadExample leave it at zero.
    /// </summary>
    int _finished;

    void LoadAndCount()
    {
        LoadExample();
        Rotation.onRotationFinish.AddListener(() => _finished++);
    }

    /// <summary>
    /// Uses exact vector equality, so turned blocks must land on exact coordinates; Single throws
    /// when no block or more than one is there.
    /// </summary>
    Transform BlockAt(Vector3 position) => Cube.Cast<Transform>().Single(b => b.localPosition == position);

    // Where every block is and how it is turned.
    string Pose() => string.Join(" ", Cube.Cast<Transform>().OrderBy(b => b.name, StringComparer.Ordinal).Select(b =>
        b.name + Round(b.localPosition) + Round(b.localRotation * Vector3.forward) + Round(b.localRotation * Vector3.up)));

    /// <summary>
    /// Rounding to whole units hides float error from the turns, so a layout restored by a reverse
    /// turn compares equal as text.
    /// </summary>
    static string Round(Vector3 v) => "(" + Mathf.RoundToInt(v.x) + "," + Mathf.RoundToInt(v.y) + "," + Mathf.RoundToInt(v.z) + ")";

    /// <summary>
    /// Comparing where forward and up land, rather than the quaternions themselves, treats q and -q
    /// as the same rotation.
    /// </summary>
    static bool SameRotation(Quaternion a, Quaternion b) =>
        (a * Vector3.forward - b * Vector3.forward).magnitude < 1e-4f && (a * Vector3.up - b * Vector3.up).magnitude < 1e-4f;

    [Fact]
    public void EveryOperationTurnsAndItsReverseUndoesIt()
    {
        LoadAndCount();
        var home = Pose();

        // Each operation fires one finish event and its reverse another, so the 144 asserted below
        // is 72 operations times two.
        foreach (CubeOperation operation in Enum.GetValues(typeof(CubeOperation)))
        {
            Assert.True(Rotation.RotateByOperation(operation, false));
            Assert.NotEqual(home, Pose());
            Assert.True(Rotation.RotateByReverseOperation(operation, false));
            Assert.Equal(home, Pose());
        }
        Assert.Equal(144, _finished);
        Assert.True(Cube.Cast<Transform>().All(b => b.localEulerAngles == Vector3.zero));
    }

    [Fact]
    public void QuarterTurnsTurnTheirLayersTheNamedWay()
    {
        LoadExample();

        foreach (var turn in s_quarterTurns)
        {
            // The block is looked up before the turn, so its position afterwards shows where the
            // quarter turn took it.
            var block = BlockAt(turn.Value.from);
            Rotation.RotateByOperation(turn.Key, false);

            Assert.True(block.localPosition == turn.Value.to, turn.Key + " took the block to " + block.localPosition);
            // The number of blocks now rotated is the size of the turned layer: 9 for a face or
            // slice, 18 for a wide turn, 27 for a whole-cube turn.
            Assert.Equal(turn.Value.count, Cube.Cast<Transform>().Count(b => b.localEulerAngles != Vector3.zero));
            // Undoing restores the home layout, so the next key's block is found at its home
            // position.
            Rotation.RotateByReverseOperation(turn.Key, false);
        }
    }

    [Fact]
    public void HalfTurnsAreTwoQuarterTurns()
    {
        LoadExample();

        foreach (var quarter in s_quarterTurns.Keys)
        {
            Rotation.RotateByOperation(quarter, false);
            Rotation.RotateByOperation(quarter, false);
            var twice = Pose();
            // Adding to the enum picks operations by their declared offset from each quarter turn,
            // so this depends on the order of CubeOperation's values.
            Rotation.RotateByOperation(quarter + 3, false);
            Rotation.RotateByOperation(quarter + 1, false);
            Assert.Equal(twice, Pose());
            Rotation.RotateByOperation(quarter + 3, false);
        }
    }

    [Fact]
    public void AnimatedTurnRefusesOthersUntilItEnds()
    {
        LoadAndCount();

        Assert.True(Rotation.RotateByOperation(CubeOperation.U));
        Assert.True(Rotation.IsRotating());
        // While the animated U runs, another turn is refused and returns false.
        Assert.False(Rotation.RotateByOperation(CubeOperation.R));
        // Ten frames of 1/60 s are too few to end the turn; sixteen in all are enough.
        RunFrames(10);
        Assert.Equal(0, _finished);
        RunFrames(6);

        Assert.False(Rotation.IsRotating());
        Assert.Equal(1, _finished);
        Assert.True(Rotation.RotateByOperation(CubeOperation.R, false));
    }

    [Fact]
    public void ShuffleMakesTwelveInstantFaceTurns()
    {
        LoadAndCount();
        // Centres are the blocks with one-letter names; keeping their positions shows the shuffle
        // turned no slice or whole cube.
        var centres = Cube.Cast<Transform>().Where(b => b.name.Length == 1).ToDictionary(b => b, b => b.localPosition);

        Rotation.Shuffle();

        Assert.Equal(12, _finished);
        Assert.False(Rotation.IsRotating());
        Assert.All(centres, c => Assert.True(c.Key.localPosition == c.Value));
        Assert.NotEqual(SOLVED, ReadCube());
    }

    [Fact]
    public void ViewRotationAppliesYawAlwaysAndPitchOnlyInsideItsBounds()
    {
        LoadExample();

        // The expected rotation applies the yaw first and then the pitch about the world right
        // axis.
        Rotation.RotateWholeCube(30, 50);
        var expected = Quaternion.AngleAxis(50, Vector3.right) * Quaternion.Euler(0, 30, 0);
        Assert.True(SameRotation(expected, Cube.rotation));

        // 50 + 30 reaches the upper bound and -60 the lower one: only the yaw applies.
        Rotation.RotateWholeCube(20, 30);
        expected = expected * Quaternion.Euler(0, 20, 0);
        Assert.True(SameRotation(expected, Cube.rotation));
        // 50 - 60 = -10 hits the lower bound, so the pose stays as it was.
        Rotation.RotateWholeCube(0, -60);
        Assert.True(SameRotation(expected, Cube.rotation));

        // 50 - 59 = -9 is inside the bounds and applies, leaving yaw 30 + 20 = 50 and pitch -9;
        // the same rotation is read on the CubeRotation's own transform.
        Rotation.RotateWholeCube(0, -59);
        Assert.True(SameRotation(Rotation.transform.rotation, Cube.rotation));
        Assert.True(SameRotation(Quaternion.AngleAxis(-9, Vector3.right) * Quaternion.Euler(0, 50, 0), Cube.rotation));
    }

    [Fact]
    public void TopBottomToggleTweensTheViewAndRefusesTurnsUntilItEnds()
    {
        LoadExample();

        // From a pitch of 0 to 80 at 160 degrees a second: half a second.
        Rotation.ToggleTopBottomView(160);
        // 20 frames of 1/60 s are a third of a second, about 53 degrees, so the tween is still
        // running and both turns and view rotation are refused.
        RunFrames(20);
        Assert.False(Rotation.RotateByOperation(CubeOperation.R));
        var during = Cube.rotation;
        Rotation.RotateWholeCube(45, 0);
        Assert.True(SameRotation(during, Cube.rotation));
        Assert.False(SameRotation(Quaternion.AngleAxis(80, Vector3.right), Cube.rotation));
        // 31 frames in all pass half a second, so the pitch has reached 80 and turns are accepted
        // again.
        RunFrames(11);

        Assert.True(SameRotation(Quaternion.AngleAxis(80, Vector3.right), Cube.rotation));
        Assert.True(Rotation.RotateByOperation(CubeOperation.R, false));

        // Above 45 it goes back down to -10.
        Rotation.ToggleTopBottomView(180);
        // From 80 down to -10 is 90 degrees at 180 a second, half a second, again covered by 31
        // frames.
        RunFrames(31);
        Assert.True(SameRotation(Quaternion.AngleAxis(-10, Vector3.right), Cube.rotation));
    }

    [Fact]
    public void CheckerFindsSolvedAfterAScrambleAndItsInverseAndAfterAWholeCubeTurn()
    {
        LoadExample();
        int solved = 0;
        _app.cubeChecker.OnSolved(() => solved++);
        // A fixed seed keeps the 30 random operations, drawn from all 72, the same every run.
        var random = new System.Random(7);
        var scramble = Enumerable.Range(0, 30).Select(_ => (CubeOperation)random.Next(72)).ToList();

        foreach (var operation in scramble)
        {
            Rotation.RotateByOperation(operation, false);
        }
        // A random scramble may pass through solved, so the count is kept as a baseline instead of
        // assumed zero.
        int solvedDuringScramble = solved;
        for (int i = scramble.Count - 1; i >= 0; i--)
        {
            Rotation.RotateByReverseOperation(scramble[i], false);
        }
        Assert.Equal(solvedDuringScramble + 1, solved);

        // A whole-cube turn leaves the cube solved and fires the callback again, while a face turn
        // does not.
        Rotation.RotateByOperation(CubeOperation.x, false);
        Assert.Equal(solvedDuringScramble + 2, solved);
        Rotation.RotateByOperation(CubeOperation.F, false);
        Assert.Equal(solvedDuringScramble + 2, solved);
    }
}
