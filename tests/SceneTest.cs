using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene.
/// </summary>
public abstract class SceneTest
{
    public const string SOLVED = "UUUUUUUUURRRRRRRRRFFFFFFFFFDDDDDDDDDLLLLLLLLLBBBBBBBBB";

    protected AppManager _app;

    protected SceneTest()
    {
        EngineHost.ResetScene();
    }

    protected CubeRotation Rotation => _app.cubeRotation;
    protected Transform Cube => _app.cubeRotation.targetCube;
    protected CubeSkinData Skin => _app.database.GetSkinData(ExampleScene.SKIN_ID);

    /// <summary>
    /// Loads the example's scene and runs its first frame, which creates the cube.
    /// </summary>
    protected void LoadExample()
    {
        _app = ExampleScene.Load();
        EngineHost.RunFrame();
    }

    protected string ReadCube() => ExampleScene.ReadCube(Cube, Skin);

    protected static void RunFrames(int count, float deltaTime = 1f / 60)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.RunFrame(deltaTime);
        }
    }

    protected void RunUntilTurned()
    {
        while (Rotation.IsRotating())
        {
            EngineHost.RunFrame();
        }
    }
}
