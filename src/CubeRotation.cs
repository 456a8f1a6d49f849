/*
 * Animates layer turns of a block cube and orbits the whole cube for viewing. A turn starts in
 * RotateByOperation, where SetupRotation picks blocks inside one or two layer boxes (or every
 * child), reparents them under rotationCenter and reads the end angle and axis from a static
 * table. Update then lerps rotationCenter until FinishRotation snaps it, returns the blocks to
 * targetCube and resets the center. RotateWholeCube and ToggleTopBottomView rotate this object as
 * a proxy and copy or tween its rotation onto targetCube. The _rotating and _rotatingWholeCube
 * flags keep a layer turn and a view change from overlapping.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MagicCubeCommon;
using UnityEngine.Events;

public class CubeRotation : MonoBehaviour
{
    /// <summary>
    /// Exclusive bounds on the accumulated pitch in RotateWholeCube; ToggleTopBottomView sets the
    /// pitch to exactly one of them.
    /// </summary>
    public const float MIN_VERTICAL_ANGLE = -10;
    public const float MAX_VERTICAL_ANGLE = 80;

    /// <summary>
    /// Target angle per operation value: 72 entries in groups of four, built in the first Awake and
    /// shared by every instance.
    /// </summary>
    private static float[] s_angleLookUp;

    public Transform targetCube;
    public Transform rotationCenter;

    /// <summary>
    /// Each box is tested against block world positions with IsPointInOBB, so a block turns only if
    /// its center lies strictly inside.
    /// </summary>
    [Space(10)]
    public BoxCollider upLayerBox;
    public BoxCollider equatorLayerBox;
    public BoxCollider downLayerBox;
    public BoxCollider frontLayerBox;
    public BoxCollider standingLayerBox;
    public BoxCollider backLayerBox;
    public BoxCollider leftLayerBox;
    public BoxCollider middleLayerBox;
    public BoxCollider rightLayerBox;

    /// <summary>
    /// Raised by FinishRotation after every layer turn, animated or instant, including each Shuffle
    /// move; the view toggle does not raise it.
    /// </summary>
    public UnityEvent onRotationFinish;

    #region Swipe and Pan related members

    /// <summary>
    /// Only y is ever written, so passing this to Rotate gives a pure yaw about the local up axis.
    /// </summary>
    private Vector3 _horizontalAngles;

    /// <summary>
    /// Camera right vector and pivot captured in Start; every pitch change rotates around this axis
    /// through this point.
    /// </summary>
    private Vector3 _rightAxis;
    private Vector3 _rightAxisPoint;
    /// <summary>
    /// Pitch accumulated by RotateWholeCube and overwritten by ToggleTopBottomView.
    /// </summary>
    private float _verticalAngle;
    #endregion

    #region Related to Rotation

    /// <summary>
    /// The time cost of a block rotate 90 degree.
    /// </summary>
    public float animationTime = 0.25f;

    /// <summary>
    /// whether is performing rotation animation
    /// </summary>
    private bool _rotating = false;

    /// <summary>
    /// End angle, elapsed seconds and Euler component index (0 = x, 1 = y, 2 = z) of the current
    /// layer turn, read each frame by Update.
    /// </summary>
    private float _rotationEndAngle;
    private float _rotationElapseTime;
    private int _rotatingAngleIndex;

    #endregion

    #region Rotation buffer
    /// <summary>
    /// True while the toggle tween runs; it blocks layer turns, further toggles and RotateWholeCube
    /// until OnRotateWholeCubeFinish clears it.
    /// </summary>
    private bool _rotatingWholeCube = false;

    // this must be 27
    private List<Transform> _allBlocks = new List<Transform>(27);
    /// <summary>
    /// Blocks moved under rotationCenter for the current turn; ClearRotatingBlocks returns them to
    /// targetCube and empties the list.
    /// </summary>
    private List<Transform> _rotatingBlocks = new List<Transform>(27);
    /// <summary>
    /// SetupRotationEulerValues zeroes this, so only the current turn's axis is ever nonzero.
    /// </summary>
    private Vector3 _eulerAngles = Vector3.zero;
    #endregion

    /// <summary>
    /// init control information and corresponding magic cube
    /// </summary>
    public void ControlMagicCube(GameObject magicCube, float animationTime = 0.25f)
    {
        //reset old variables
        targetCube = magicCube.transform;

        _allBlocks.Clear();

        // Enumerating a Transform yields only its direct children.
        foreach (Transform cube in targetCube)
        {
            _allBlocks.Add(cube);
        }

        // reset new variables
        this.transform.position = targetCube.position;

        // Every later animated turn lasts this long, whether it is a quarter or a half turn.
        this.animationTime = animationTime;
    }

    public void Shuffle()
    {
        // Each of the twelve face operations is added with an argument of 2, then twelve
        // operations are drawn.
        var queue = new ShuffleQueue<CubeOperation>();
        queue.Add(CubeOperation.R, 2);
        queue.Add(CubeOperation.Ri, 2);
        queue.Add(CubeOperation.U, 2);
        queue.Add(CubeOperation.Ui, 2);
        queue.Add(CubeOperation.F, 2);
        queue.Add(CubeOperation.Fi, 2);
        queue.Add(CubeOperation.L, 2);
        queue.Add(CubeOperation.Li, 2);
        queue.Add(CubeOperation.D, 2);
        queue.Add(CubeOperation.Di, 2);
        queue.Add(CubeOperation.B, 2);
        queue.Add(CubeOperation.Bi, 2);

        for (int i = 0; i < 12; i++)
        {
            // Passing false applies each move at once through FinishRotation; a move attempted
            // while a turn or view tween is running is refused and skipped.
            RotateByOperation(queue.GetNext(), false);
        }
    }

    #region Rotation Related API

    /// <summary>
    /// Rotate the whole cube.
    /// </summary>
    /// <param name="horizontalAngle"></param>
    /// <param name="verticalAngle"></param>
    public void RotateWholeCube(float horizontalAngle, float verticalAngle)
    {
        // The toggle tween is driving targetCube.rotation, so dragging is ignored until it ends.
        if (_rotatingWholeCube)
            return;

        _horizontalAngles.y = horizontalAngle;
        transform.Rotate(_horizontalAngles, Space.Self);

        // Pitch applies only if the new total stays strictly inside the bounds: at 75, a step of
        // +10 gives 85, so pitch is dropped while yaw still applies.
        float nextVerticalAngle = _verticalAngle + verticalAngle;
        if (nextVerticalAngle < MAX_VERTICAL_ANGLE && nextVerticalAngle > MIN_VERTICAL_ANGLE)
        {
            _verticalAngle = nextVerticalAngle;
            transform.RotateAround(_rightAxisPoint, _rightAxis, verticalAngle);
        }

        // Copies the proxy's world rotation on every call, so the cube follows the drag without
        // lag.
        targetCube.rotation = transform.rotation;
    }

    /// <summary>
    /// Whether is at the top and bottom state, if not we animate the transition state.
    /// If it is, we animate to the horizontal state.
    /// </summary>
    public void ToggleTopBottomView(float speed)
    {
        if (_rotating || _rotatingWholeCube)
            return;

        _rotatingWholeCube = true;

        float targetVerticalAngle = 0;
        // Above 45 counts as the top view and goes to MIN_VERTICAL_ANGLE, else to
        // MAX_VERTICAL_ANGLE; at 20 with speed 120, the delta is 60 and the tween lasts 0.5
        // seconds.
        if (_verticalAngle > 45)
            targetVerticalAngle = MIN_VERTICAL_ANGLE;
        else
            targetVerticalAngle = MAX_VERTICAL_ANGLE;

        float angleDelta = targetVerticalAngle - _verticalAngle;
        float animationTime = Mathf.Abs(angleDelta) / speed;
        // The proxy jumps straight to the end orientation; that rotation becomes the tween target.
        transform.RotateAround(_rightAxisPoint, _rightAxis, angleDelta);

        Quaternion targetRotation = transform.rotation;
        targetCube.DORotateQuaternion(targetRotation, animationTime).SetEase(Ease.InOutCubic).OnComplete(OnRotateWholeCubeFinish);

        // Stored before the tween completes, so the next toggle decides from the target angle.
        _verticalAngle = targetVerticalAngle;
    }

    void OnRotateWholeCubeFinish()
    {
        // Re-enables the calls guarded by _rotatingWholeCube.
        _rotatingWholeCube = false;
    }

    /// <summary>
    /// rotating State Checker
    /// </summary>
    /// <returns></returns>
    public bool IsRotating()
    {
        return _rotating;
    }

    /// <summary>
    /// Rotate magic cube by Operation filled in parameter.
    /// </summary>
    /// <param name="operation"></param>
    public bool RotateByOperation(CubeOperation operation, bool animated = true)
    {
        // While busy, returns false without changing anything; callers that ignore the result lose
        // the move.
        if (_rotating || _rotatingWholeCube)
            return false;

        SetupRotation(operation);

        // Animated turns only start the clock and Update advances them; instant turns complete
        // here.
        if (animated)
            BeginRotation();
        else
            FinishRotation();
        return true;
    }

    /// <summary>
    /// Rotate it inversely.
    /// </summary>
    /// <param name="operation"></param>
    /// <param name="animated"></param>
    /// <returns></returns>
    public bool RotateByReverseOperation(CubeOperation operation, bool animated=true)
    {
        int operationValue = (int)operation;

        // Within a group of four, offsets 0 and 2 swap, and so do 1 and 3: 5 becomes 7 and 6
        // becomes 4, which the table maps to opposite-signed angles.
        int reverseOperationValue = (operationValue % 4 <= 1) ? operationValue + 2 : operationValue - 2;
        return RotateByOperation((CubeOperation)reverseOperationValue, animated);
    }

    public void FinishRotation()
    {
        // Writes the exact end angle, so the turn finishes precisely even if Update's last lerp
        // fell short or no frame ran.
        _eulerAngles[_rotatingAngleIndex] = _rotationEndAngle;

        // The final rotation must be on rotationCenter before reparenting; assigning
        // Transform.parent keeps world pose, so the blocks keep their turned position.
        rotationCenter.localRotation = Quaternion.Euler(_eulerAngles);
        ClearRotatingBlocks();
        // Reset so the next turn starts from zero on its own axis.
        rotationCenter.localRotation = Quaternion.identity;
        _rotating = false;

        if (onRotationFinish!=null)
        {
            onRotationFinish.Invoke();
        }
    }

    /// <summary>
    /// Get rotation animation time.
    /// </summary>
    /// <returns></returns>
    public float GetRotationTime() {
        return animationTime;
    }

    private void BeginRotation()
    {
        _rotating = true;
        _rotationElapseTime = 0;
    }

    /// <summary>
    /// Do initialization before real rotation begin.
    /// </summary>
    /// <param name="operation"></param>
    private void SetupRotation(CubeOperation operation)
    {
        // Values below 36 turn one layer, 36 to 59 turn an outer layer plus its middle slice, and
        // 60 and up turn every child block.
        if ((int)operation < 36)   // one layer
        {
            var layerBox = GetOneLayerBox(operation);
            if (layerBox != null)
                PrepareRotatingFaceBlocksInBox(layerBox);
            else
            {
                Debug.LogError("Failed to get one layer box.");
                return;
            }
        }
        else if ((int)operation < 60) //two layer
        {
            BoxCollider box0, box1;
            if (GetTwoLayerBoxes(operation, out box0, out box1))
            {
                PrepareRotatingFaceBlocksInBox(box0);
                PrepareRotatingFaceBlocksInBox(box1);
            }
            else
            {
                Debug.LogError("Failed to get two layer boxes.");
                return;
            }
        }
        else    // whole cube
        {
            PrepareRotatingAllBlocks();
        }

        // all transformed blocks should set parent to the rotation center
        foreach (var block in _rotatingBlocks)
        {
            // Reparenting keeps world pose, so rotating rotationCenter afterwards carries these
            // blocks with it.
            block.parent = rotationCenter;
        }

        SetupRotationEulerValues(operation);
    }

    private void PrepareRotatingFaceBlocksInBox(BoxCollider box)
    {
        // Membership is found from current world positions on each turn, so it reflects all
        // earlier turns.
        foreach (Transform block in targetCube)
        {
            if (IsPointInOBB(block.position, box))
            {
                _rotatingBlocks.Add(block);
            }
        }
    }

    private void PrepareRotatingAllBlocks()
    {
        foreach (Transform block in targetCube)
        {
            _rotatingBlocks.Add(block);
        }
    }

    private void ClearRotatingBlocks()
    {
        // Runs only after the final angle is applied, so the blocks rest under targetCube in their
        // turned pose.
        foreach (var block in _rotatingBlocks)
        {
            block.parent = targetCube;
        }

        _rotatingBlocks.Clear();
    }


    #endregion

    //Mode filter

    #region Get box filter result

    private BoxCollider GetOneLayerBox(CubeOperation operation)
    {
        // Four consecutive values share one layer; the offset within the group only changes the
        // angle.
        int operationValue = (int)operation;

        if (operationValue <= 3)
            return rightLayerBox;   // R
        else if (operationValue <= 7)
            return upLayerBox;      // U
        else if (operationValue <= 11)
            return frontLayerBox;  // F
        else if (operationValue <= 15)
            return leftLayerBox;   // L
        else if (operationValue <= 19)
            return downLayerBox;   // D
        else if (operationValue <= 23)
            return backLayerBox;      // B
        else if (operationValue <= 27)
            return middleLayerBox;    // M
        else if (operationValue <= 31)
            return equatorLayerBox;    // E
        else if (operationValue <= 35)
            return standingLayerBox;     // S

        return null;
    }

    private bool GetTwoLayerBoxes(CubeOperation operation, out BoxCollider box0, out BoxCollider box1)
    {
        // Six groups of four, each pairing an outer layer box with the middle slice on the same
        // axis; any other value yields two nulls and false.
        if ((int)operation >= 36 && (int)operation <= 59)
        {
            if ((int)operation <= 39)
            {
                box0 = rightLayerBox;        //x
                box1 = middleLayerBox;
                return true;
            }
            else if ((int)operation <= 43)
            {
                box0 = upLayerBox;       //y
                box1 = equatorLayerBox;
                return true;
            }
            else if ((int)operation <= 47)
            {
                box0 = frontLayerBox;        //z
                box1 = standingLayerBox;
                return true;
            }
            else if ((int)operation <= 51)
            {
                box0 = leftLayerBox;       //-x
                box1 = middleLayerBox;
                return true;
            }
            else if ((int)operation <= 55)
            {
                box0 = downLayerBox;       //-y
                box1 = equatorLayerBox;
                return true;
            }
            else if ((int)operation <= 59)
            {
                box0 = backLayerBox;       //-z
                box1 = standingLayerBox;
                return true;
            }
        }

        box0 = null;
        box1 = null;
        return false;
    }

    #endregion

    private void SetupRotationEulerValues(CubeOperation operation)
    {
        // Value 10 gives axis (10 / 4) % 3 = 2, the z component, and end angle s_angleLookUp[10],
        // the third entry of its group.
        _eulerAngles = Vector3.zero;

        int operationValue = (int)operation;
        _rotationEndAngle = s_angleLookUp[operationValue];

        int i = operationValue / 4;
        _rotatingAngleIndex = i % 3;
    }

    void BuildAngleLookUpTable() // for speed
    {
        // Group entries are +90, +180, -90 and -180, each multiplied by the group's sign.
        s_angleLookUp = new float[72];
        for (CubeOperation i = CubeOperation.R; (int)i < 72; i += 4)
        {
            float rotationAngleSign;
            // Listed groups get sign -1 and read -90, -180, 90, 180; M, E and S share the sign of
            // L, D and F.
            switch (i)
            {
                case CubeOperation.F:
                case CubeOperation.L:
                case CubeOperation.D:
                case CubeOperation.f:
                case CubeOperation.l:
                case CubeOperation.d:
                case CubeOperation.M:
                case CubeOperation.E:
                case CubeOperation.S:
                case CubeOperation.z:
                    rotationAngleSign = -1;
                    break;
                default:
                    rotationAngleSign = 1;
                    break;
            }
            int startIndex = (int)i;
            s_angleLookUp[startIndex] = 90 * rotationAngleSign;
            s_angleLookUp[startIndex + 1] = 180 * rotationAngleSign;
            s_angleLookUp[startIndex + 2] = -90 * rotationAngleSign;
            s_angleLookUp[startIndex + 3] = -180 * rotationAngleSign;
        }
    }

    void Awake()
    {
        // Built only while the static table is still null, so later instances reuse it.
        if (s_angleLookUp == null)
        {
            BuildAngleLookUpTable();
        }
    }

    // Use this for initialization
    void Start ()
    {
        _horizontalAngles = Vector3.zero;
        // Captured once here; nothing else in this class updates the axis or pivot.
        _rightAxis = Camera.main.transform.right;
        _rightAxisPoint = transform.position;
    }
	
	// Update is called once per frame
	void Update () {
        if (_rotating && rotationCenter != null)
        {
            _rotationElapseTime += Time.deltaTime;

            // When the time is up, FinishRotation completes the turn instead of lerping further,
            // so the angle never overshoots.
            if (_rotationElapseTime >= animationTime)
            {
                FinishRotation();
            }
            else
            {
                // Linear from 0; with end 90, animationTime 0.25 and 0.1 seconds elapsed, the
                // layer sits at 36 degrees.
                var currentAngle = Mathf.Lerp(0.0f, _rotationEndAngle, _rotationElapseTime / animationTime);

                _eulerAngles[_rotatingAngleIndex] = currentAngle;
                rotationCenter.localRotation = Quaternion.Euler(_eulerAngles);
            }
        }
    }

    /// <summary>
    /// To detect whether a point is in the OBB described by Oriented Box Collider or not.
    /// </summary>
    /// <param name="point"></param>
    /// <param name="box"></param>
    /// <returns></returns>
    static bool IsPointInOBB(Vector3 point, BoxCollider box)
    {
        // Moving into the box's local space and subtracting its center allows a plain comparison
        // against half sizes.
        point = box.transform.InverseTransformPoint(point) - box.center;

        float halfX = box.size.x * 0.5f;
        float halfY = box.size.y * 0.5f;
        float halfZ = box.size.z * 0.5f;
        // Comparisons are strict, so a point on a face is outside: with size.y 1, a local y of 0.5
        // fails.
        if (point.x < halfX && point.x > -halfX &&
           point.y < halfY && point.y > -halfY &&
           point.z < halfZ && point.z > -halfZ)
            return true;
        else
            return false;
    }
}
