using System.Linq;
using MagicCubeCommon;
using UnityEngine;

/// <summary>
/// The host's part: what the engine would load from the scene and the assets. The skin's art is a
/// blank placeholder: plain colour materials and a prefab of 27 unit blocks.
/// </summary>
public static class ExampleScene
{
    public const string SKIN_ID = "classic";

    // Each sticker colour and the face that it starts on.
    static readonly (string name, char face, Color color)[] s_colors =
    {
        ("W", 'U', Color.white), ("R", 'R', Color.red), ("G", 'F', Color.green),
        ("Y", 'D', Color.yellow), ("O", 'L', new Color(1, 0.5f, 0)), ("B", 'B', Color.blue),
    };

    // The outward direction of each face, in U R F D L B order.
    static readonly Vector3[] s_normals =
    {
        Vector3.up, Vector3.right, -Vector3.forward, -Vector3.up, -Vector3.right, Vector3.forward,
    };

    /// <summary>
    /// Builds the scene and returns its AppManager; the cube is created on the first frame.
    /// </summary>
    public static AppManager Load()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -15);

        var database = ScriptableObject.CreateInstance<Database>();
        database.skins = new[] { CreateSkin() };

        var controller = new GameObject("Cube Rotation");
        var rotation = controller.AddComponent<CubeRotation>();
        rotation.rotationCenter = new GameObject("Rotation Center").transform;
        rotation.rotationCenter.SetParent(controller.transform, false);
        rotation.rightLayerBox = LayerBox(controller, new Vector3(2, 0, 0), new Vector3(1, 7, 7));
        rotation.middleLayerBox = LayerBox(controller, Vector3.zero, new Vector3(1, 7, 7));
        rotation.leftLayerBox = LayerBox(controller, new Vector3(-2, 0, 0), new Vector3(1, 7, 7));
        rotation.upLayerBox = LayerBox(controller, new Vector3(0, 2, 0), new Vector3(7, 1, 7));
        rotation.equatorLayerBox = LayerBox(controller, Vector3.zero, new Vector3(7, 1, 7));
        rotation.downLayerBox = LayerBox(controller, new Vector3(0, -2, 0), new Vector3(7, 1, 7));
        rotation.frontLayerBox = LayerBox(controller, new Vector3(0, 0, -2), new Vector3(7, 7, 1));
        rotation.standingLayerBox = LayerBox(controller, Vector3.zero, new Vector3(7, 7, 1));
        rotation.backLayerBox = LayerBox(controller, new Vector3(0, 0, 2), new Vector3(7, 7, 1));
        controller.AddComponent<CubeTouchInput>();
        controller.AddComponent<DebugManager>();
        var checker = controller.AddComponent<CubeChecker>();
        rotation.onRotationFinish.AddListener(checker.Check);

        var app = new GameObject("App Manager").AddComponent<AppManager>();
        app.database = database;
        app.skinId = SKIN_ID;
        app.cubeRotation = rotation;
        app.cubeChecker = checker;
        return app;
    }

    static BoxCollider LayerBox(GameObject controller, Vector3 center, Vector3 size)
    {
        var box = new GameObject("Layer Box").AddComponent<BoxCollider>();
        box.transform.SetParent(controller.transform, false);
        box.center = center;
        box.size = size;
        return box;
    }

    static CubeSkinData CreateSkin()
    {
        var skin = new CubeSkinData { id = SKIN_ID };
        skin.facetColors = s_colors.Select(c => new CubeColorData { colorName = c.name, colorMaterial = new Material { name = c.name, color = c.color } }).ToArray();
        skin.backgroundColor = new CubeColorData { colorName = "Black", colorMaterial = new Material { name = "Black", color = Color.black } };

        // Each block is named by its stickers' colours, and its materials are the background then
        // those colours in the same order.
        var prefab = new GameObject("Cube");
        for (int x = -1; x <= 1; x++)
        for (int y = -1; y <= 1; y++)
        for (int z = -1; z <= 1; z++)
        {
            var position = new Vector3(x, y, z);
            var stickers = Enumerable.Range(0, 6).Where(f => Vector3.Dot(position, s_normals[f]) > 0.5f).ToList();
            var block = new GameObject(stickers.Count == 0 ? "Core" : string.Concat(stickers.Select(f => s_colors[f].name)));
            block.transform.SetParent(prefab.transform, false);
            block.transform.localPosition = position * 2;
            block.transform.localScale = Vector3.one * 2;
            block.AddComponent<MeshRenderer>().sharedMaterials =
                new[] { skin.backgroundColor.colorMaterial }.Concat(stickers.Select(f => skin.facetColors[f].colorMaterial)).ToArray();
        }
        EngineHost.ToAsset(prefab);
        skin.skinPrefab = prefab;
        return skin;
    }

    /// <summary>
    /// The cube as 54 letters, U1..B9 in the cube's own axes: each the face whose centre has that
    /// sticker's colour, '-' for a colour that no centre has.
    /// </summary>
    public static string ReadCube(Transform cube, CubeSkinData skin)
    {
        var blocks = cube.Cast<Transform>().Where(b => b.name != "Core").ToList();
        var faceOfColor = blocks.Where(b => b.name.Length == 1)
            .ToDictionary(b => b.name, b => "URFDLB"[FaceOf(b.localPosition)]);

        var facelets = new char[54];
        foreach (var block in blocks)
        {
            var materials = block.GetComponent<MeshRenderer>().sharedMaterials;
            for (int k = 0; k < block.name.Length; k++)
            {
                int homeFace = s_colors.ToList().FindIndex(c => c.name == block.name.Substring(k, 1));
                var normal = block.localRotation * s_normals[homeFace];
                var color = skin.facetColors.FirstOrDefault(c => c.colorMaterial == materials[k + 1]);
                facelets[FaceletIndex(block.localPosition / 2, FaceOf(normal))] =
                    color != null && faceOfColor.TryGetValue(color.colorName, out var face) ? face : '-';
            }
        }
        return new string(facelets);
    }

    // The face of the cube that a direction points to, in U R F D L B order.
    static int FaceOf(Vector3 direction)
    {
        return Enumerable.Range(0, 6).OrderByDescending(f => Vector3.Dot(direction, s_normals[f])).First();
    }

    // Rows and columns as the face is seen from outside, as the facelet numbering has them.
    static int FaceletIndex(Vector3 position, int face)
    {
        int x = Mathf.RoundToInt(position.x), y = Mathf.RoundToInt(position.y), z = Mathf.RoundToInt(position.z);
        var (col, row) = new[] { (x, z), (z, y), (x, y), (x, -z), (-z, y), (-x, y) }[face];
        return face * 9 + (1 - row) * 3 + col + 1;
    }
}
