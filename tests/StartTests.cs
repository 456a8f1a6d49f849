/*
 * Loads the example scene and checks the start-up cube, a keyboard turn, a mouse drag turn and the
 * solved callback, reading the cube's facelets after each.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start, a key, a drag and the solved check, on the example's scene.
/// </summary>
public class StartTests : SceneTest
{
    /// <summary>
    /// Facelet strings in the same face order as SOLVED, nine stickers per face, expected after one
    /// R turn and after one U' turn.
    /// </summary>
    const string AFTER_R = "UUFUUFUUFRRRRRRRRRFFDFFDFFDDDBDDBDDBLLLLLLLLLUBBUBBUBB";
    const string AFTER_UI = "UUUUUUUUUFFFRRRRRRLLLFFFFFFDDDDDDDDDBBBLLLLLLRRRBBBBBB";

    [Fact]
    public void StartColoursTheSkinCubeAndHandsItOn()
    {
        LoadExample();

        Assert.Same(_app, AppManager.instance);
        Assert.Equal(27, Cube.childCount);
        // Of the 27 children, 26 carry a block component; every child except Core must sit on the
        // hit layer.
        Assert.Equal(26, Cube.Cast<Transform>().Count(b => b.GetComponent<AbstractBlock>() != null));
        Assert.All(Cube.Cast<Transform>().Where(b => b.name != "Core"), b => Assert.Equal(Layers.CubeHit, b.gameObject.layer));
        Assert.Equal(SOLVED, Cube.GetComponent<CubeColoring>().GetFacelets());
        Assert.True(CubeSolver.IsInited());
        Assert.Equal(SOLVED, ReadCube());
    }

    [Fact]
    public void KeyTurnsItsLayerOverTheAnimationTime()
    {
        LoadExample();

        // The key's frame starts the turn; 0.25 s of frames after it end it.
        EngineHost.PressKey(KeyCode.R);
        RunFrames(1, 0.1f);
        // With 0.1 s frames the turn is still running after 0.2 s and finishes on the frame that
        // reaches 0.3 s.
        RunFrames(2, 0.1f);
        Assert.True(Rotation.IsRotating());
        Assert.NotEqual(SOLVED, ReadCube());
        RunFrames(1, 0.1f);

        Assert.False(Rotation.IsRotating());
        Assert.Equal(AFTER_R, ReadCube());
    }

    [Fact]
    public void DragAlongTheFrontTopRowToTheRightTurnsUInverse()
    {
        LoadExample();

        // The stand-in's pointer is a mouse, with no touch screen.
        Program.Drag(new Vector2(800, 700), new Vector2(1100, 700));
        RunUntilTurned();

        Assert.Equal(AFTER_UI, ReadCube());
    }

    [Fact]
    public void SolvedFiresAfterFourTurnsOfAFaceAndNotAfterOne()
    {
        LoadExample();
        int solved = 0;
        _app.cubeChecker.OnSolved(() => solved++);

        EngineHost.PressKey(KeyCode.R);
        // The key's frame must run first, or RunUntilTurned would see no turn yet and return at
        // once.
        RunFrames(1);
        RunUntilTurned();
        Assert.Equal(0, solved);

        for (int i = 0; i < 3; i++)
        {
            EngineHost.PressKey(KeyCode.R);
            RunFrames(1);
            RunUntilTurned();
        }
        // Four quarter turns of one face return the cube to solved, so the callback has fired
        // exactly once.
        Assert.Equal(1, solved);
        Assert.Equal(SOLVED, ReadCube());
    }
}
