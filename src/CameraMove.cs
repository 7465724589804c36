/*
 * Drives the main orthographic camera from pointer input each frame. A two-finger pinch or the
 * scroll wheel changes orthographicSize within zoomMin..zoomMax. Dragging with the primary button
 * pans the camera, and releasing it leaves an inertial glide that fades out. Every pan goes
 * through setClampedPosition, which uses the bounds that GetExtents computes from the current
 * size, the screen aspect and the static playground dimensions. LateUpdate recomputes those bounds
 * whenever the size has changed and then re-clamps, so the camera stays inside the playground
 * after any zoom. GameStatics.blockIsBusy suspends panning unless forceEnableMove is set.
 */
using UnityEngine;
using UnityEngine.UI;
public class CameraMove : MonoBehaviour
{

    public const float zoomMinDefault = 3.84f;
    public const float zoomMaxDefault = 15.36f;
    public const float playGroundWidthDefault = 122;
    public const float playGroundHeightDefault = 15.36f;

    /// <summary>
    /// These are static, so any script can change the playground size or zoom limits. GetExtents
    /// picks up a new width or height only after the camera size next changes.
    /// </summary>
    public static float playGroundWidth = playGroundWidthDefault;
    public static float playGroundHeight = playGroundHeightDefault;
    public static float zoomMin = zoomMinDefault;
    public static float zoomMax = zoomMaxDefault;


    private const float tapSpeed = 0.3f;
    public float zoomSpeedTouch = 2;
    public float zoomSpeedScroll = 2;
    public float inertiaDuration = 0.95f;

    private Vector3 prevPosition;
    private Vector2 scrollVelocity = Vector2.zero;
    /// <summary>
    /// Drag velocity is smoothed as 0.6 × new + 0.2 × old. For example, an old value of 10 and a
    /// new sample of 20 give 12 + 2 = 14.
    /// </summary>
    private float factor1 = 0.6f;
    private float factor2 = 0.2f;
    private bool dragging;
    private float minx;
    private float maxx;
    private float miny;
    private float vertExtent;
    private float horzExtent;
    private float wheelValue;

    Vector3 startCameraPosition;
    float startCameraSize;
    float timeLastTouch;
    float timeTouchPhaseEnded;

    float lastTapTime;

    // Use this for initialization
    void Start ()
    {
        GetExtents ();
        startCameraPosition = Camera.main.transform.position;
        startCameraSize = Camera.main.orthographicSize;
    }

    // Update is called once per frame
    void Update ()    
    {
        // While the game is paused, input is ignored. LateUpdate still keeps the camera clamped.
        if (Time.timeScale == 0)
            return;

        // A busy block cancels any drag in progress, so the camera does not pan while something
        // else is being moved.
        if (GameStatics.blockIsBusy && !GameStatics.forceEnableMove) {
			dragging = false;
		}
		
		if (Input.touchCount > 2)
			return;

        if (Input.touchCount == 2) {
            var t1 = Input.GetTouch (0);
            var t2 = Input.GetTouch (1);

            // Subtracting deltaPosition gives last frame's finger positions. Comparing the
            // world-space finger distance before and after gives the pinch amount. Fingers
            // spreading from 4 to 5 units give diff -1, which shrinks the size by 2 (zooms in).
            var t1pos = t1.position - t1.deltaPosition;
            var t2pos = t2.position - t2.deltaPosition;

            var delta = Camera.main.ScreenToWorldPoint (t1pos) - Camera.main.ScreenToWorldPoint (t2pos);
            var dist = delta.magnitude;

            var delta2 = Camera.main.ScreenToWorldPoint (t1.position) - Camera.main.ScreenToWorldPoint (t2.position);
            var dist2 = delta2.magnitude;

            var diff = dist - dist2;

            Camera.main.orthographicSize = Mathf.Clamp (
                Camera.main.orthographicSize + diff * zoomSpeedTouch, zoomMin, zoomMax);

			dragging = false;
        } else {
            // A positive wheel value enlarges orthographicSize, which zooms out.
            wheelValue = Input.GetAxis ("Mouse ScrollWheel");
            if (wheelValue != 0) {
                Camera.main.orthographicSize =
                    Mathf.Clamp (Camera.main.orthographicSize +
                        wheelValue * zoomSpeedScroll, zoomMin, zoomMax);

				dragging = false;
            }
            else {              
				if (!GameStatics.blockIsBusy || GameStatics.forceEnableMove) {
                    if (dragging && Input.GetMouseButton (0)) {
						Vector3 touchPosition = Input.mousePosition;
						Vector3 deltaPosition = Vector3.zero;
						if (prevPosition != touchPosition) {
							// The offset is previous minus current world point, so the content
							// follows the pointer: moving the pointer right moves the camera left.
							deltaPosition = Camera.main.ScreenToWorldPoint (prevPosition) - Camera.main.ScreenToWorldPoint (touchPosition);
							setClampedPosition(Camera.main.transform.position + deltaPosition);
						}
						
						prevPosition = touchPosition;

						// When the pointer is still, deltaPosition is zero, and each frame the
						// smoothed velocity decays by factor2.
						float timeDiff = Time.time - timeLastTouch;
						timeLastTouch = Time.time;
						float scrollVelocityX = deltaPosition.x / timeDiff;
						float scrollVelocityY = deltaPosition.y / timeDiff;
						
						scrollVelocity.x = factor1 * scrollVelocityX + factor2 * scrollVelocity.x;
						scrollVelocity.y = factor1 * scrollVelocityY + factor2 * scrollVelocity.y;
						
					} else if (Input.GetMouseButtonDown (0)) {
						
						prevPosition = Input.mousePosition;
						dragging = true;
						
						scrollVelocity = Vector2.zero;
						timeLastTouch = Time.time;

						// A second press within tapSpeed seconds of the previous one restores the
						// size and position captured in Start.
						if (Time.time - lastTapTime < tapSpeed && Time.timeScale != 0) {
							Debug.Log("Double tap");
							SetCameraToDefault();
                        }
						lastTapTime = Time.time;

                    } else if (Input.GetMouseButtonUp (0)) {
						dragging = false;
						timeTouchPhaseEnded = Time.time;
					} else if (Mathf.Abs (scrollVelocity.magnitude) > 0.01f) {
						// t runs from 0 to 1 over inertiaDuration seconds after release, and the
						// glide speed falls linearly. For example, 0.475 s after release with a
						// duration of 0.95 gives t = 0.5, which is half speed. At t ≥ 1 the
						// velocity is zeroed and the glide stops.
						float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
						
						float frameVelocityX = Mathf.Lerp (scrollVelocity.x, 0, t);
						float frameVelocityY = Mathf.Lerp (scrollVelocity.y, 0, t);
						Vector3 velocity = Camera.main.transform.position;
						velocity.x += frameVelocityX * Time.deltaTime;
						velocity.y += frameVelocityY * Time.deltaTime;
						
						if (t >= 1f) {
							scrollVelocity = Vector2.zero;
						}
						
						setClampedPosition (velocity);
					}
				}
			}
        }
    }

    private void SetCameraToDefault()
    {
        Camera.main.orthographicSize = startCameraSize;
        Camera.main.transform.position = startCameraPosition;
    }
	
	public void SetCameraToMaxZoom() {
		Camera.main.transform.position = startCameraPosition;
		Camera.main.orthographicSize = zoomMax;
	}


    void LateUpdate ()
    {
        // Bounds are recalculated only when the size differs from the cached vertExtent.
        if (Camera.main.orthographicSize != vertExtent) {
            GetExtents ();
        }
        setClampedPosition (Camera.main.transform.position);
    }

    /// <summary>
    /// x is clamped on both sides, but y has only a lower limit and no upper limit.
    /// </summary>
    void setClampedPosition (Vector3 pos)
    {
        pos.x = Mathf.Clamp (pos.x, minx, maxx);
        pos.y = Mathf.Max (pos.y, miny); 
        Camera.main.transform.position = pos;
    }

    /// <summary>
    /// The playground is treated as centred on the origin. For example, with size 5 on a 16:9
    /// screen, horzExtent ≈ 8.89. A width of 122 then gives minx = -52.11 and maxx = 52.11, and a
    /// height of 15.36 gives miny = -2.68.
    /// </summary>
    private void GetExtents ()
    {
        vertExtent = Camera.main.orthographicSize;
        horzExtent = vertExtent * Screen.width / Screen.height;

        minx = horzExtent - playGroundWidth / 2;
        maxx = playGroundWidth / 2 - horzExtent;
        miny = vertExtent - playGroundHeight / 2;
    }

}
