/*
 * Checks the cube's colouring and solving in a loaded example scene. Stickers are found by casting
 * rays against the cube's box colliders, painted with skin colours and read back as a 54-character
 * facelet string, and the solver turns that string into a clip of operations that is replayed on
 * the cube. The same tests cover move notation parsing, the mapping of WCA move strings to
 * operation values, and scrambles. Each test that touches the cube calls LoadExample before
 * anything else.
 */
using System.Linq;
using MagicCubeCommon;
using UnityEngine;
using Xunit;

/// <summary>
/// Colouring a cube, solving it, move notation and scrambles.
/// </summary>
public class ColoringSolvingTests : SceneTest
{
    CubeColoring Coloring => Cube.GetComponent<CubeColoring>();

    // The first sticker that a ray from origin along direction hits, with its block.
    static (Sticker sticker, AbstractBlock block) HitSticker(Vector3 origin, Vector3 direction)
    {
        // The cast reaches at most 30 units and only sees the cube's hit mask, so a miss gives
        // (null, null).
        if (!Physics.Raycast(new Ray(origin, direction), out var hit, 30, Layers.Masks.CubeHitMask))
            return (null, null);
        var block = hit.transform.GetComponent<AbstractBlock>();
        // The hit point picks the sticker on that block, so a null sticker can mean a miss or a
        // block with no sticker there.
        return (block.GetHitSticker(hit.point), block);
    }

    // The skin's colours start on the faces in U R F D L B order.
    CubeColorData ColorOfFace(char face) => Skin.facetColors["URFDLB".IndexOf(face)];

    // Paints every edge and corner sticker with the colour of the face that facelets name.
    void Paint(string facelets)
    {
        // Only direct children of the cube that carry a MultipleStickerBlock are painted, and
        // other blocks keep their colours.
        foreach (var block in Cube.Cast<Transform>().Select(b => b.GetComponent<MultipleStickerBlock>()).Where(b => b != null))
        {
            foreach (var sticker in block.Stickers)
            {
                // The sticker's facet value indexes the string: for F1, facelets[(int)F1] gives a
                // face letter, and its skin colour is used.
                sticker.FillColor(ColorOfFace(facelets[(int)sticker.facetPosition]), block.GetMeshRenderer());
            }
        }
    }

    [Fact]
    public void PaintedStickersShowInTheFacelets()
    {
        LoadExample();
        Coloring.FillBackgroundColor();
        var background = Coloring.GetFacelets();
        // After only the background fill, just the six centre facelets have letters, read in U R F
        // D L B order.
        Assert.Equal("URFDLB", string.Concat(background.Where(c => c != '\0')));
        // Each centre is the middle of its face's nine facelets: 0×9+4 = 4, 1×9+4 = 13, up to
        // 5×9+4 = 49.
        Assert.Equal(new[] { 4, 13, 22, 31, 40, 49 }, Enumerable.Range(0, 54).Where(i => background[i] != '\0'));

        // The top left corner of the front face, hit from the front and from above.
        var (front, block) = HitSticker(new Vector3(-2, 2, -10), Vector3.forward);
        // Taken before painting, as a copy, so the later comparison sees the renderer's new
        // materials.
        var materials = block.GetMeshRenderer().sharedMaterials;
        front.FillColor(ColorOfFace('R'), block.GetMeshRenderer());
        // A ray straight down at x = z = -2.5 meets the top of the same corner, which is painted
        // through the first block's renderer.
        var (top, _) = HitSticker(new Vector3(-2.5f, 10, -2.5f), -Vector3.up);
        top.FillColor(ColorOfFace('D'), block.GetMeshRenderer());

        var facelets = Coloring.GetFacelets();
        Assert.Equal('R', facelets[(int)CubeFacet.F1]);
        Assert.Equal('D', facelets[(int)CubeFacet.U7]);
        // The third sticker of that corner was never painted and stays empty.
        Assert.Equal('\0', facelets[(int)CubeFacet.L3]);
        // One material changes per painted sticker.
        Assert.Equal(2, materials.Zip(block.GetMeshRenderer().sharedMaterials, (a, b) => a != b).Count(changed => changed));
    }

    [Fact]
    public void CentresKeepTheirColourAndFinishingTurnsHitChecksOff()
    {
        LoadExample();
        var (centre, block) = HitSticker(new Vector3(0, 0, -10), Vector3.forward);
        Assert.IsType<CenterBlock>(block);

        // A centre painted with the background colour still reads as its own face.
        centre.FillColor(Skin.backgroundColor, block.GetMeshRenderer());
        Assert.Equal('F', Coloring.GetFacelets()[(int)CubeFacet.F5]);

        Coloring.FinishColoring();
        // After FinishColoring the same ray finds no sticker.
        Assert.Null(HitSticker(new Vector3(0, 0, -10), Vector3.forward).sticker);
    }

    [Fact]
    public void SolverSolvesAPaintedCube()
    {
        LoadExample();
        foreach (var operation in new[] { CubeOperation.R, CubeOperation.U2, CubeOperation.Fi, CubeOperation.L })
        {
            Rotation.RotateByOperation(operation, false);
        }
        // The turned cube's facelets are read, then the scene is rebuilt so that only painting
        // gives the fresh cube this state.
        var scrambled = ReadCube();
        EngineHost.ResetScene();
        LoadExample();
        Paint(scrambled);
        Assert.Equal(scrambled, Coloring.GetFacelets());
        // The colouring's reading and the cube's own reading agree on the painted state.
        Assert.Equal(scrambled, ReadCube());

        CubeClip solution = null;
        // The solution is read right after this call, so the test needs the callback to run before
        // SolveCube returns.
        CubeSolver.SolveCube(Coloring.GetFacelets(), (clip, status) =>
        {
            Assert.Equal(CubeSolutionStatus.SolutionFound, status);
            solution = clip;
        });
        foreach (var operation in solution.Operations)
        {
            // Face moves go in steps of four (R 0, R2 1, R' 2), so an even value rules out the
            // half turn "2".
            Assert.Equal(0, (int)operation % 2);
            Rotation.RotateByOperation(operation, false);
        }

        Assert.Equal(SOLVED, ReadCube());
    }

    [Fact]
    public void SolverAnswersSolvedAndErrorAndNothingForNoFacelets()
    {
        LoadExample();
        var answers = new System.Collections.Generic.List<CubeSolutionStatus>();
        CubeSolver.CubeSolutionDelegate onComplete = (clip, status) =>
        {
            // A clip comes back exactly when a solution is found.
            Assert.Equal(status == CubeSolutionStatus.SolutionFound, clip != null);
            answers.Add(status);
        };

        CubeSolver.SolveCube(SOLVED, onComplete);
        // Empty and null facelets give no callback at all, so five calls yield three answers.
        CubeSolver.SolveCube("", onComplete);
        CubeSolver.SolveCube(null, onComplete);
        // Not nine of each face, then a cube further from solved than the solver reaches.
        CubeSolver.SolveCube(SOLVED.Replace('B', 'U'), onComplete);
        // Fourteen face turns given as WCA letters.
        foreach (var operation in "RUFDLBRUFDLBRU".Select(c => CubeUtils.GetOperationWithWcaMoveString(c.ToString())))
        {
            Rotation.RotateByOperation(operation, false);
        }
        CubeSolver.SolveCube(ReadCube(), onComplete);

        Assert.Equal(new[] { CubeSolutionStatus.AlreadySolved, CubeSolutionStatus.SolutionError, CubeSolutionStatus.SolutionError }, answers);
    }

    [Fact]
    public void ClipParsesMovesAndHalfTurnsBecomeQuarterTurns()
    {
        var clip = new CubeClip();
        // Extra spaces are skipped, and R2' becomes R2i.
        clip.Init("R U2  F' R2' x");

        Assert.Equal(new[] { CubeOperation.R, CubeOperation.U2, CubeOperation.Fi, CubeOperation.R2i, CubeOperation.x }, clip.Operations);
        // Each half turn becomes two quarter turns, and U' and F pass through unchanged.
        Assert.Equal("R R U' F", CubeClip.ConvertHtmStringToQtmString("R2 U' F"));
    }

    [Fact]
    public void WcaMovesMapToTheirOperations()
    {
        int face = 0;
        foreach (var move in new[] { "R", "U", "F", "L", "D", "B" })
        {
            // Each face takes four values from face upward: plain, then "2", then "'", and the
            // fourth value is not checked here.
            Assert.Equal((CubeOperation)face, CubeUtils.GetOperationWithWcaMoveString(move));
            Assert.Equal((CubeOperation)face + 1, CubeUtils.GetOperationWithWcaMoveString(move + "2"));
            Assert.Equal((CubeOperation)face + 2, CubeUtils.GetOperationWithWcaMoveString(move + "'"));
            face += 4;
        }
    }

    [Fact]
    public void ScramblesAreFreshFaceTurnsThatLeaveTheCubeUnsolved()
    {
        LoadExample();
        var first = WCAScramble.instance.GetScrambleString();
        // Two scrambles in a row differ.
        Assert.NotEqual(first, WCAScramble.instance.GetScrambleString());
        Assert.Equal(first.Split(' ').Length, first.Split(' ').Select(CubeUtils.GetOperationWithWcaMoveString).Count());

        var operations = WCAScramble.instance.GetScrambleOperations();
        // Six faces × 4 = 24, so each scramble operation is a face move.
        Assert.All(operations, o => Assert.True((int)o < 24));
        foreach (var operation in operations)
        {
            Rotation.RotateByOperation(operation, false);
        }
        Assert.NotEqual(SOLVED, ReadCube());
    }
}
