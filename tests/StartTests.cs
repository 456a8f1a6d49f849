using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start, a key, a drag and the solved check, on the example's scene.
/// </summary>
public class StartTests : SceneTest
{
    [Fact]
    public void StartColoursTheSkinCubeAndHandsItOn()
    {
        LoadExample();

        Assert.Same(_app, AppManager.instance);
        Assert.Equal(27, Cube.childCount);
        Assert.Equal(26, Cube.Cast<Transform>().Count(b => b.GetComponent<AbstractBlock>() != null));
        Assert.All(Cube.Cast<Transform>().Where(b => b.name != "Core"), b => Assert.Equal(Layers.CubeHit, b.gameObject.layer));
        Assert.NotNull(Cube.GetComponent<CubeColoring>());
        Assert.True(CubeSolver.IsInited());
        Assert.Equal(SOLVED, ReadCube());
    }
}
