/*
 * Lets the player pick up and drag a block by a child highlight sprite whose parent carries the
 * Block, Collider2D and Rigidbody2D. Update handles the whole gesture. A press inside the
 * highlight bounds calls Select, which freezes the block's physics and marks it in GameStatics as
 * the one block in hand. Each frame while selected, the block follows the pointer and the main
 * camera pans when the highlight leaves the view. On release the block is either hung on a free
 * Cranecopter under the pointer or returned to physics by Release.
 */
using UnityEngine;

public class SubBlock : MonoBehaviour
{
    public Transform[] parts;

    Vector3 prevPos = Vector3.zero;

    bool selectedFlag;

    float vertExtent;
    float horzExtent;

    Camera helpCam;

    public bool selectOnStart;

    Block blk;

    /// <summary>
    /// Pointer offset from this object at the moment of grabbing, subtracted while dragging so the
    /// grabbed point stays under the pointer instead of the block jumping onto it.
    /// </summary>
    float dx;
    float dy;

    /// <summary>
    /// Parent depth recorded in Start and used by CranecopterRelease.
    /// </summary>
    float zbuffer;

    SpriteRenderer selectionRenderer;

    void Start()
    {
        blk = transform.parent.GetComponent<Block>();
        // The highlight stays hidden until Select shows it.
        GetComponent<Renderer>().enabled = false;

        if (Application.loadedLevelName != "MainMenu")
        {
            // Only looked up outside the MainMenu scene; elsewhere helpCam stays null, and each
            // use below checks for that.
            helpCam = GameObject.Find("HelpCamera").GetComponent<Camera>();
        }
        // Runs after helpCam is found, since Select may enable and place it.
        if (selectOnStart)
            Select();


        zbuffer = transform.parent.position.z;

        selectionRenderer = transform.GetComponent<SpriteRenderer>();
    }

    int prevTouchCount = 0;

    void Update()
    {
        // Three or more touches are ignored entirely for this frame.
        if (Input.touchCount > 2)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            if (!selectedFlag)
            {
                // Only one block can be grabbed at a time, and frozen blocks cannot be grabbed.
                if (!GameStatics.blockIsBusy && !blk.isFrozen)
                {
                    var pos = Input.mousePosition;
                    // With several fingers down, the first touch is used instead of the emulated
                    // mouse position.
                    if (Input.touchCount > 1)
                    {
                        Touch t = Input.GetTouch(0);
                        pos = t.position;
                    }
                    Vector3 mousePos = Camera.main.ScreenToWorldPoint(pos);
                    dx = 0;
                    dy = 0;
                    Vector3 center = selectionRenderer.bounds.center;
                    Vector3 size = selectionRenderer.bounds.size;
                    // Corners of the highlight's axis-aligned bounds; the press must fall inside
                    // this rectangle, edges included.
                    Vector3 min = center - size / 2;
                    Vector3 max = center + size / 2;
     
                    if (min.x <= mousePos.x && min.y <= mousePos.y && max.x >= mousePos.x && max.y >= mousePos.y)
                    {
                        dx = mousePos.x - transform.position.x;
                        dy = mousePos.y - transform.position.y;
                        Select();
                    }
                    prevPos = mousePos;
                    prevTouchCount = Input.touchCount;
                }
            }
        }
  

        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
        {
            if (selectedFlag)
            {
                if (Input.touchCount > 1)
                {
                    // If another finger still rests on this block, the release is ignored and the
                    // block stays held.
                    for (int i = 0; i < Input.touches.Length; i++)
                    {
                        if (Input.touches[i].phase == TouchPhase.Ended) continue;
                        Vector3 posw = Camera.main.ScreenToWorldPoint(Input.touches[i].position);
                        RaycastHit2D hit = Physics2D.Raycast(posw, Vector2.zero);
                        if (hit.collider != null && hit.transform == transform.parent)
                            return;
                    }
                }
              
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D currentHit = Physics2D.Raycast(mousePos, Vector2.zero);

                
                // Dropped on a CraneCopter-tagged object: a free copter takes the block, and a
                // busy one leaves it to go back to physics.
                if (currentHit.collider != null && currentHit.transform.tag == "CraneCopter")
                {
                    Cranecopter cc = currentHit.transform.GetComponent<Cranecopter>();
                    if (!cc.isBusy)
                    {
                        cc.playGround = transform.parent.parent;
                        // Moved into the copter's container, at the copter's x and half the
                        // block's rendered height below the hook's lower edge. Release is not
                        // called, so the block stays kinematic with colliders off while carried.
                        transform.parent.SetParent(cc.container);
                        transform.parent.position = new Vector3(currentHit.transform.position.x, cc.hookRenderer.bounds.min.y - transform.parent.GetComponent<Renderer>().bounds.size.y / 2, cc.container.position.z);
                        // Marks the copter taken and tints its button red at 200/255 opacity;
                        // cc.sb and Cranecopter.block let the copter reach this block later.
                        cc.isBusy = true;
                        cc.buttonImage.color = new Color(1f, 0f, 0f, 200f / 255f);
                        cc.sb = this;
                        Cranecopter.block = transform.parent;
                    }
                    else
                    {
                        Release();
                    }
                }
                else {
                    
                    Release();  
                }
                selectedFlag = false;

                // Frees the global grab lock so another block can be picked up.
                GameStatics.blockIsBusy = false;
                GameStatics.block = null;

                GetComponent<Renderer>().enabled = false;
                if (helpCam != null && OptionsManager.showHelpCam)
                {
                    helpCam.enabled = false;
                }
                // Returns so the drag code below does not move the block in the release frame.
                return;
            }
        }
        if (selectedFlag)
        {
            if (Input.touchCount > 1)
            {
                // With several touches, follows whichever touch is nearest the block's position,
                // so a second finger elsewhere does not pull it away.
                Vector2 td = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                Vector2 bp = transform.parent.position;
                float minDist = Vector2.Distance(td, bp);
                for (int i = 1; i < Input.touches.Length; i++)
                {
                    Vector2 t = Camera.main.ScreenToWorldPoint(Input.touches[i].position);
                    float d = Vector2.Distance(t, bp);
                    if (minDist > d)
                    {
                        minDist = d;
                        td = t;
                    }
                }
                transform.parent.position = new Vector3(td.x - dx, td.y - dy, transform.parent.position.z);
                if (helpCam != null)
                    helpCam.transform.position = new Vector3(transform.position.x, gameObject.GetComponent<Renderer>().bounds.min.y, helpCam.transform.position.z);

            }
            else
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                transform.parent.position = new Vector3(mousePos.x - dx, mousePos.y - dy , transform.parent.position.z);
                if (helpCam != null)
                    helpCam.transform.position = new Vector3(transform.position.x, gameObject.GetComponent<Renderer>().bounds.min.y, helpCam.transform.position.z);
            }
            vertExtent = Camera.main.orthographicSize;
            // Half the view's width in world units, from the orthographic half-height and the
            // screen aspect; size 5 on 1920x1080 gives about 8.89.
            horzExtent = vertExtent * Screen.width / Screen.height;

            #region PanCameraHorz & PanVert

            // When the highlight pokes past a view edge, the camera moves once per frame by the
            // overshoot times cameraExtendMoveSpeed divided by the highlight's height. For
            // example, 0.5 overshoot with speed 0.1 and height 1 moves it 0.05. Both axes divide
            // by height.
            if (GetComponent<Renderer>().bounds.max.y > Camera.main.transform.position.y + vertExtent)
            {
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x,
                Camera.main.transform.position.y + (GetComponent<Renderer>().bounds.max.y - (Camera.main.transform.position.y + vertExtent)) * GameStatics.cameraExtendMoveSpeed / GetComponent<Renderer>().bounds.size.y, Camera.main.transform.position.z);
            }
            else if (GetComponent<Renderer>().bounds.min.y < Camera.main.transform.position.y - vertExtent)
            {

                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x,
                Camera.main.transform.position.y + (GetComponent<Renderer>().bounds.min.y - (Camera.main.transform.position.y - vertExtent)) * GameStatics.cameraExtendMoveSpeed / GetComponent<Renderer>().bounds.size.y, Camera.main.transform.position.z);
            }

            if (GetComponent<Renderer>().bounds.max.x > Camera.main.transform.position.x + horzExtent)
            {
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x +
                        (GetComponent<Renderer>().bounds.max.x - (Camera.main.transform.position.x + horzExtent)) * GameStatics.cameraExtendMoveSpeed / GetComponent<Renderer>().bounds.size.y,
                        Camera.main.transform.position.y, Camera.main.transform.position.z);
            }
            else if (GetComponent<Renderer>().bounds.min.x < Camera.main.transform.position.x - horzExtent)
            {
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x +
                        (GetComponent<Renderer>().bounds.min.x - (Camera.main.transform.position.x - horzExtent)) * GameStatics.cameraExtendMoveSpeed / GetComponent<Renderer>().bounds.size.y,
                        Camera.main.transform.position.y, Camera.main.transform.position.z);
            }
            #endregion
        }
    }

	public void Select()
	{
            // If the crane is currently carrying this block, it is released before the block is
            // picked up.
            if (Cranecopter.instance != null && Cranecopter.block != null && Cranecopter.block == transform.parent)
            {
                Cranecopter.instance.Release();
            }
            selectedFlag = true;
            GameStatics.blockIsBusy = true;

            // The block's collider is disabled and its body made kinematic and upright so physics
            // does not fight the drag.
            transform.parent.GetComponent<Collider2D>().enabled = false;
            transform.parent.GetComponent<Rigidbody2D>().angularVelocity = 0f;
            transform.parent.GetComponent<Rigidbody2D>().isKinematic = true;
            transform.parent.transform.rotation = Quaternion.identity;
            GetComponent<Renderer>().enabled = true;
            Block blk = transform.parent.GetComponent<Block>();
            blk.ClearCollisions();

            GameStatics.block = blk;

            if (helpCam != null  && OptionsManager.showHelpCam)
            {
                helpCam.enabled = true;
                // The help camera goes on the screen side opposite the pointer: a press on the
                // right half uses helpCamLeftX.
                helpCam.rect = new Rect(Input.mousePosition.x > Screen.width / 2f ? GameStatics.helpCamLeftX : GameStatics.helpCamRightX, helpCam.rect.y, helpCam.rect.width, helpCam.rect.height);
            }
            float z = transform.parent.parent.position.z;
            Vector3 blocPos = transform.parent.position;
            // Sets the block 10 units below its container's z; Release sets it back to the
            // container's z.
            transform.parent.position = new Vector3(blocPos.x, blocPos.y, z - 10f);
        
            if (parts != null)
            {
                foreach (Transform t in parts)
                {
                    // Part colliders are switched off along with the block's own and switched back
                    // on in Release.
                    t.GetComponent<Collider2D>().enabled = false;
                }
            }
	}

	public void Release()
	{
		transform.parent.GetComponent<Collider2D>().enabled = true;
		transform.parent.GetComponent<Rigidbody2D>().isKinematic = false;
        float z = transform.parent.parent.position.z;
        Vector3 blocPos = transform.parent.position;
        transform.parent.position = new Vector3(blocPos.x, blocPos.y, z);
		if (parts != null)
		{
			foreach (Transform t in parts)
			{
				t.GetComponent<Collider2D>().enabled = true;
			}
		}
	}

	public void CranecopterRelease()
	{
		// Sets the depth recorded in Start, then Release restores physics and colliders and sets z
		// again from the block's current container.
		transform.parent.position =  new Vector3(transform.parent.position.x, transform.parent.position.y, zbuffer);
		Release();
	}

}
