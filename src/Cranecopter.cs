/*
 * Lets the player drag the crane-copter with the pointer and nudges the main camera so its frame
 * and hook stay in view. A press that hits this object claims the shared GameStatics.blockIsBusy
 * flag, which CameraMove checks before panning, and releasing the button frees it. The static
 * block and instance fields are shared with other scripts. Release reparents block under
 * playGround and clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cranecopter : MonoBehaviour
{

	private bool selectedFlag = false;
	private float vertExtent;
	private float horzExtent;

	public Renderer frameRenderer;
	public Renderer hookRenderer;
	public Transform container;

	public bool isBusy;

	public GameObject buttonRenderer;
	public Image buttonImage;
	public SubBlock sb;

	public static Transform block;

	public Transform playGround;

	public static Cranecopter instance;

	// Use this for initialization
	void Start ()
	{
		buttonImage = buttonRenderer.GetComponent<Image>();
		buttonImage.color = Color.green;

		instance = this;
	}

	private float dx;
	private float dy;

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown(0) && !selectedFlag && !GameStatics.blockIsBusy) {
			Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			// A raycast with a zero direction tests only the point under the pointer. The press
			// selects the crane-copter only if the first collider hit there is this transform.
			if (transform == Physics2D.Raycast((Vector2)mPos, Vector2.zero).transform)
			{
				selectedFlag = true;
				GameStatics.blockIsBusy = true;
				// The grab offset stops the object from jumping to centre on the pointer.
				dx = mPos.x - transform.position.x;
				dy = mPos.y - transform.position.y;
			}
		}

		if (Input.GetMouseButtonUp(0) && selectedFlag) {
			selectedFlag = false;
			GameStatics.blockIsBusy = false;
		}

		if (selectedFlag) {
			// With more than one touch, the first touch drives the drag.
			if (Input.touchCount > 1) {
				Vector2 newPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);      
				// z comes from the parent, so the object stays in its parent's depth plane.
				transform.position=new Vector3(newPos.x - dx, newPos.y - dy, 
				                               transform.parent.position.z);
			}
			else {
				Vector3 newPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);      
				transform.position=new Vector3(newPos.x - dx, newPos.y - dy, 
				                               transform.parent.position.z);
			}

			vertExtent = Camera.main.orthographicSize;    
			horzExtent = vertExtent*Screen.width/Screen.height;
			
			// Any overshoot past the visible top edge moves the camera by the overshoot times
			// cameraExtendMoveSpeed. For example, camera y 0, size 5 and frame top 6 give an
			// overshoot of 1. Vertically, the frame's top wins over the hook's bottom, so only one
			// direction is corrected per frame.
			if (frameRenderer.bounds.max.y > Camera.main.transform.position.y + vertExtent) {
				Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y + (frameRenderer.bounds.max.y - (Camera.main.transform.position.y + vertExtent)) * GameStatics.cameraExtendMoveSpeed,
			                                              Camera.main.transform.position.z);
			} else if (hookRenderer.bounds.min.y < Camera.main.transform.position.y - vertExtent) {
				Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y + (hookRenderer.bounds.min.y - (Camera.main.transform.position.y - vertExtent)) * GameStatics.cameraExtendMoveSpeed,
				                                              Camera.main.transform.position.z);
			}
			
			if (frameRenderer.bounds.max.x > Camera.main.transform.position.x + horzExtent) {
				Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x + (frameRenderer.bounds.max.x - (Camera.main.transform.position.x + horzExtent)) * GameStatics.cameraExtendMoveSpeed,
				                                               Camera.main.transform.position.y,
				                                               Camera.main.transform.position.z);
			} else if (frameRenderer.bounds.min.x < Camera.main.transform.position.x - horzExtent) {
				Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x + (frameRenderer.bounds.min.x - (Camera.main.transform.position.x - horzExtent)) * GameStatics.cameraExtendMoveSpeed,
				                                              Camera.main.transform.position.y,
				                                              Camera.main.transform.position.z);
			}
		}

	}

	public void Release() {
		// Release does nothing unless the crane-copter is busy and sb is set. On release, the
		// button turns green again.
		if (isBusy && sb != null) {
			sb.CranecopterRelease();
			buttonImage.color = Color.green;
			isBusy = false;
			Cranecopter.block.SetParent(playGround);
			Cranecopter.block = null;
		}
	}
}
