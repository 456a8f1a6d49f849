/*
 * Maps keyboard keys to cube moves each frame by passing an operation to the rotation component
 * that AppManager returns. Keys U, D, F, B, L, R, M, E and S send the move with the same letter,
 * and X, Y and Z send the lowercase whole-cube rotations. When several keys are pressed in one
 * frame, each one is sent, in the order they are checked here.
 */
using UnityEngine;

// The debug input on the PCs.
public class DebugManager : MonoBehaviour
{
    void Update()
    {
        // GetKeyDown is true only in the frame the key goes down, so holding a key sends just one
        // move.
        if (Input.GetKeyDown(KeyCode.U))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.U, true);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.D, true);
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.F, true);
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.B, true);
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.L, true);
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.R, true);
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.M, true);
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.E, true);
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.S, true);
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            // These are the lowercase x, y and z operations; lowercase slice moves such as r have
            // no key here.
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.x, true);
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.y, true);
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            AppManager.instance.GetCubeRotation().RotateByOperation(MagicCubeCommon.CubeOperation.z, true);
        }
    }
}
