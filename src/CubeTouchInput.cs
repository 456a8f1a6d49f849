/*
 * Turns mouse or first-touch swipes on the cube into layer turns. A press whose ray hits the cube
 * mask opens a gesture and records the hit in rotationCenter's local space. Once the pointer has
 * moved more than 10 pixels and a second ray also hits, the difference between the two hits gives
 * the drag direction. The start point's coordinates then choose the touched side (beyond ±2.9) and
 * a row or column band (±0.9), and one CubeOperation goes to the CubeRotation on the same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using MagicCubeCommon;

public class CubeTouchInput : MonoBehaviour {

	#region Touch Related

	/// <summary>
	/// Compared with the squared pixel distance, so a swipe needs more than 10 pixels: a move of
	/// (6, 8) gives exactly 100 and does nothing, while (6, 9) gives 117 and triggers.
	/// </summary>
	public const float TRIGGER_SQR_DISTANCE = 100.0f;
	/// <summary>
	/// Maximum ray length for both the press and the swipe raycasts.
	/// </summary>
	public const float RAYCAST_DISTANCE = 30.0f;
	/// <summary>
	/// Minimum hit-point travel along one local axis of rotationCenter before a drag direction is
	/// accepted.
	/// </summary>
	public const float PAN_DISTANCE = 1.0f;

	/// <summary>
	/// True only between a press that hit the cube and either the swipe that consumes it or the
	/// release.
	/// </summary>
	bool _touchStarted = false;
	Vector2 _touchStartPosition;
	/// <summary>
	/// Press hit point in rotationCenter's local space; it serves for the side and band tests and
	/// as the origin of the drag vector.
	/// </summary>
	Vector3 _startHitPoint = new Vector3();

	#endregion

	Camera _camera;
	CubeRotation _cubeRotation;

	// Use this for initialization
	void Start ()
	{
		_camera = Camera.main;
		// Every turn is sent through the CubeRotation found on this same GameObject.
		_cubeRotation = GetComponent<CubeRotation>();
	}
	
	// Update is called once per frame
	void Update () {
		//touch input
		if (!_touchStarted)
		{
			// Only a fresh press can open a gesture; holding the button from earlier does nothing.
			if (Input.GetMouseButtonDown(0))
			{
				// Button and position both come from mouse input, which follows the first touch
				// on a touch device.
				_touchStartPosition = Input.mousePosition;

				//Cast a ray from camera position to frustum plane
				RaycastHit hit;
				// A press that misses the cube mask within RAYCAST_DISTANCE opens nothing, so no
				// swipe is tracked until the next press.
				if (Physics.Raycast(_camera.ScreenPointToRay(_touchStartPosition), out hit, RAYCAST_DISTANCE, Layers.Masks.CubeHitMask))
				{
					Vector3 hitPoint = hit.point;

					_touchStarted = true;
					// Kept in rotationCenter's local frame so it can be subtracted from the later
					// hit and compared with the fixed ±2.9 and ±0.9 bounds.
					_startHitPoint = _cubeRotation.rotationCenter.InverseTransformPoint(hitPoint);
				}
			}
		} else {
			// Releasing before any swipe triggered closes the gesture with no turn.
			if (Input.GetMouseButtonUp(0))
			{
				_touchStarted = false;
			}
			else
			{
				// Assigning the Vector3 mouse position to a Vector2 drops z, leaving pixel
				// coordinates.
				Vector2 screenPos = Input.mousePosition;
				Vector2 delta = screenPos - _touchStartPosition;

				// Below the threshold, or when the ray below misses, the gesture stays open and is
				// retested next frame against the original press point.
				if (delta.sqrMagnitude > TRIGGER_SQR_DISTANCE)
				{
					RaycastHit hit;
					if (Physics.Raycast(_camera.ScreenPointToRay(screenPos), out hit, RAYCAST_DISTANCE, Layers.Masks.CubeHitMask))
					{
						// Cleared before classification so one press yields at most one turn; only
						// the last fallback, reached when no axis of delta3D passes PAN_DISTANCE,
						// sets it back for another try.
						_touchStarted = false;

						// The six direction tests run in the order +x, -x, +y, -y, +z, -z, and the
						// first past PAN_DISTANCE wins: a delta of (1.5, -2, 0) counts as +x even
						// though its y part is larger.
						Vector3 delta3D = _cubeRotation.rotationCenter.InverseTransformPoint(hit.point) - _startHitPoint;
						// A drag along x can only cross the y and z sides, so those are tested in
						// both signs; if the start point passes 2.9 on neither, the gesture ends
						// with no turn.
						if(delta3D.x > PAN_DISTANCE)	// direction X
						{
                            // Start on the +y side: z picks the layer, with z below -0.9 and above
                            // 0.9 as the outer layers, and the band between, exact ±0.9 included,
                            // as the middle slice.
                            if(_startHitPoint.y > 2.9f)
                            {
                                // Opposite outer layers get inverse-named operations for the same
                                // drag (F here, Bi at the back), and the middle slice S follows F.
                                if (_startHitPoint.z < -0.9f)
                                {
                                    // RotateByOperation returns false while a turn or view tween
                                    // runs; the result is ignored, so such a swipe is simply
                                    // dropped.
                                    _cubeRotation.RotateByOperation(CubeOperation.F);
                                }
                                else if (_startHitPoint.z > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Bi);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.S);
                                }
                                // Leaves Update at once; the gesture is already closed.
                                return;
                            }
                            else if(_startHitPoint.y < -2.9f)
                            {
                                if (_startHitPoint.z < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Fi);
                                }
                                else if (_startHitPoint.z > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.B);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Si);
                                }
                                return;
                            }
                            else if(_startHitPoint.z < -2.9f)
                            {
                                if (_startHitPoint.y > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ui);
                                }
                                else if (_startHitPoint.y < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.D);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.E);
                                }
                                return;
                            }
                            else if(_startHitPoint.z > 2.9f)
                            {
                                if (_startHitPoint.y > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.U);
                                }
                                else if (_startHitPoint.y < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Di);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ei);
                                }
                                return;
                            }
                        }
						else if(delta3D.x < -PAN_DISTANCE)	// direction -X
						{
                            // Top side, -x drag: Fi, B or Si, by z.
                            if (_startHitPoint.y > 2.9f)
                            {
                                if (_startHitPoint.z < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Fi);
                                }
                                else if (_startHitPoint.z > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.B);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Si);
                                }
                                return;
                            }
                            else if (_startHitPoint.y < -2.9f)
                            {
                                if (_startHitPoint.z < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.F);
                                }
                                else if (_startHitPoint.z > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Bi);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.S);
                                }
                                return;
                            }
                            else if (_startHitPoint.z < -2.9f)
                            {
                                if (_startHitPoint.y > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.U);
                                }
                                else if (_startHitPoint.y < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Di);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ei);
                                }
                                return;
                            }
                            else if (_startHitPoint.z > 2.9f)
                            {
                                if (_startHitPoint.y > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ui);
                                }
                                else if (_startHitPoint.y < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.D);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.E);
                                }
                                return;
                            }
                        }
						else if(delta3D.y > PAN_DISTANCE)	// direction Y
						{
                            // +x side, +y drag: Fi, B or Si, by z.
                            if (_startHitPoint.x > 2.9f)
                            {
                                if (_startHitPoint.z < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Fi);
                                }
                                else if (_startHitPoint.z > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.B);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Si);
                                }
                                return;
                            }
                            else if (_startHitPoint.x < -2.9f)
                            {
                                if (_startHitPoint.z < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.F);
                                }
                                else if (_startHitPoint.z > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Bi);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.S);
                                }
                                return;
                            }
                            else if (_startHitPoint.z < -2.9f)
                            {
                                if (_startHitPoint.x > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.R);
                                }
                                else if (_startHitPoint.x < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Li);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Mi);
                                }
                                return;
                            }
                            else if (_startHitPoint.z > 2.9f)
                            {
                                if (_startHitPoint.x > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ri);
                                }
                                else if (_startHitPoint.x < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.L);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.M);
                                }
                                return;
                            }
                        }
						else if(delta3D.y < -PAN_DISTANCE)// direction -Y
						{
                            // +x side, -y drag: F, Bi or S, by z.
                            if (_startHitPoint.x > 2.9f)
                            {
                                if (_startHitPoint.z < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.F);
                                }
                                else if (_startHitPoint.z > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Bi);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.S);
                                }
                                return;
                            }
                            else if (_startHitPoint.x < -2.9f)
                            {
                                if (_startHitPoint.z < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Fi);
                                }
                                else if (_startHitPoint.z > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.B);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Si);
                                }
                                return;
                            }
                            else if (_startHitPoint.z < -2.9f)
                            {
                                if (_startHitPoint.x > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ri);
                                }
                                else if (_startHitPoint.x < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.L);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.M);
                                }
                                return;
                            }
                            else if (_startHitPoint.z > 2.9f)
                            {
                                if (_startHitPoint.x > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.R);
                                }
                                else if (_startHitPoint.x < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Li);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Mi);
                                }
                                return;
                            }
                        }
                        else if (delta3D.z > PAN_DISTANCE)  // direction Z
                        {
                            // +x side, +z drag: Ui, D or E, by y.
                            if (_startHitPoint.x > 2.9f)
                            {
                                if (_startHitPoint.y > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ui);
                                }
                                else if (_startHitPoint.y < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.D);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.E);
                                }
                                return;
                            }
                            else if (_startHitPoint.x < -2.9f)
                            {
                                if (_startHitPoint.y > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.U);
                                }
                                else if (_startHitPoint.y < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Di);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ei);
                                }
                                return;
                            }
                            else if (_startHitPoint.y > 2.9f)
                            {
                                if (_startHitPoint.x > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.R);
                                }
                                else if (_startHitPoint.x < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Li);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Mi);
                                }
                                return;
                            }
                            else if (_startHitPoint.y < -2.9f)
                            {
                                if (_startHitPoint.x > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ri);
                                }
                                else if (_startHitPoint.x < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.L);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.M);
                                }
                                return;
                            }
                        }
                        else if (delta3D.z < -PAN_DISTANCE)// direction -Z
                        {
                            // +x side, -z drag: U, Di or Ei, by y.
                            if (_startHitPoint.x > 2.9f)
                            {
                                if (_startHitPoint.y > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.U);
                                }
                                else if (_startHitPoint.y < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Di);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ei);
                                }
                                return;
                            }
                            else if (_startHitPoint.x < -2.9f)
                            {
                                if (_startHitPoint.y > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ui);
                                }
                                else if (_startHitPoint.y < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.D);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.E);
                                }
                                return;
                            }
                            else if (_startHitPoint.y > 2.9f)
                            {
                                if (_startHitPoint.x > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Ri);
                                }
                                else if (_startHitPoint.x < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.L);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.M);
                                }
                                return;
                            }
                            else if (_startHitPoint.y < -2.9f)
                            {
                                if (_startHitPoint.x > 0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.R);
                                }
                                else if (_startHitPoint.x < -0.9f)
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Li);
                                }
                                else
                                {
                                    _cubeRotation.RotateByOperation(CubeOperation.Mi);
                                }
                                return;
                            }
                        }
                        else
                        {
                            //Reset touch started normally we will not meet here
                            _touchStarted = true;
                        }
                    }
				}
			}
		}
	}
}
