using UnityEngine;

/// <summary>
/// The start: loads the skins, creates the skin's cube, colours it and hands it to the rotation
/// controller and the solved checker, then starts the solver's init.
/// </summary>
public class AppManager : MonoBehaviour
{
    public static AppManager instance;

    public Database database;
    public string skinId;
    public CubeRotation cubeRotation;
    public CubeChecker cubeChecker;

    public CubeRotation GetCubeRotation()
    {
        return cubeRotation;
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        database.LoadAllData();
        var skinData = database.GetSkinData(skinId);

        var cube = Instantiate(skinData.skinPrefab);
        cube.AddComponent<CubeColoring>().Init(skinData);

        cubeRotation.ControlMagicCube(cube);
        cubeChecker.SetSolvedCube(cube.transform);

        StartCoroutine(CubeSolver.Init());
    }
}
