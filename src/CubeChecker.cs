using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// For timer cube (only). Check if all blocks have the same local rotation.
/// </summary>
public class CubeChecker : MonoBehaviour
{
    // Let the View know that the cube is solved.
    public System.Action onCubeSolved;

    private List<Transform> _blocks = new List<Transform>();
    private Transform _targetCube;
    private bool _started;

    /// <summary>
    /// Direct children of solvedCube are the blocks whose rotations are compared.
    /// </summary>
    public void SetSolvedCube(Transform solvedCube)
    {
        _blocks.Clear();
        foreach (Transform t in solvedCube)
        {
            _blocks.Add(t);
        }
    }

    public void OnSolved(Action onSolved)
    {
        onCubeSolved = onSolved;
    }

    /// <summary>
    /// Throws when no blocks are set. Euler angles are compared exactly, so rounding drift counts
    /// as unsolved.
    /// </summary>
    public void Check()
    {
        var prevRot = _blocks[0].localEulerAngles;
        int count = _blocks.Count;
        for (int i = 1; i < count; ++i)
        {
            if (prevRot != _blocks[i].localEulerAngles)
            {
                return;
            }
        }
        onCubeSolved?.Invoke();
    }
}
