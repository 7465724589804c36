using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(CameraMove))]
public class BlocksAppearence : MonoBehaviour
{
    public Transform blocksParentTransform;
    public GameObject userBlocksObj;
    public GameObject blocksTextObj;
    public GameObject blocksTextObjExtra;
    private Text blocksText;
    private Text blocksTextExtra;
    public GameObject ParachutePrefab;
    public Transform[] basements;

    private UserBlocks ub;
    private CameraMove cameraMove;


	void Start () {
        ub = userBlocksObj.GetComponent<UserBlocks>();
        ub.OnUserBlockClick += OnUserBlockClick;
        blocksText = blocksTextObj.GetComponent<Text>();
        if (blocksTextObjExtra != null)
        {
            blocksTextExtra = blocksTextObjExtra.GetComponent<Text>();
        }
        cameraMove = GetComponent<CameraMove>();
	}


    private void OnUserBlockClick(object sender, UserBlocks.UserBlockClickEventArgs e)
    {
        BackStack.Pop();
        AdMob.RestoreBanners(true);
        cameraMove.SetCameraToMaxZoom();
        Bounds bounds = CameraExtensions.OrthographicBounds(Camera.main);
        Vector3 parachuteSize = ParachutePrefab.GetComponent<SpriteRenderer>().bounds.size;
        Vector3 blockSize = e.blockPrefab.transform.GetComponent<SpriteRenderer>().bounds.size;
        float appearanceHeight = blockSize.y;
        float parachuteZone = Mathf.Max(parachuteSize.x, blockSize.x);

        float x = bounds.max.x - bounds.min.x - 2 * parachuteZone;

        Array.Sort(basements, (Transform tr1, Transform tr2) => { return tr1.position.x.CompareTo(tr2.position.x); });
        foreach (var item in basements)
        {
            x -= item.GetComponent<SpriteRenderer>().bounds.size.x + 2 * parachuteZone;
        }

        float posX = UnityEngine.Random.Range(0, x);

        float startZone = bounds.min.x;
        posX += startZone;
        foreach (var item in basements)
        {
            float width = item.GetComponent<SpriteRenderer>().bounds.size.x;
            float endZone = item.position.x - width / 2 - parachuteZone;
            if (posX > startZone && posX < endZone)
            {
                break;
            }
            else
            {
                posX += width + 2 * parachuteZone;
                startZone = endZone + width + 2 * parachuteZone;
            }
        }

        float posY = bounds.max.y + appearanceHeight / 2;
        Vector3 pos = new Vector3(posX, posY, blocksParentTransform.position.z);

        Transform clone = Instantiate(e.blockPrefab.transform, pos, Quaternion.identity) as Transform;
        clone.SetParent(blocksParentTransform);

        clone.GetComponent<Rigidbody2D>().gravityScale = 0.05f;

        float posParachuteY = bounds.max.y + appearanceHeight;
        Vector3 posPa = new Vector3(posX, posParachuteY, blocksParentTransform.position.z);

        Transform parachute = Instantiate(ParachutePrefab.transform, posPa, Quaternion.identity) as Transform;
        parachute.SetParent(blocksParentTransform);
        parachute.gameObject.tag = "Parachute";

        DistanceJoint2D joint = clone.gameObject.AddComponent<DistanceJoint2D>();
        joint.enableCollision = true;
        joint.connectedBody = parachute.GetComponent<Rigidbody2D>();
        joint.distance = 0.01f;
        joint.anchor = new Vector2(0, appearanceHeight / 2);
        joint.enabled = true;


        int res = PlayerPrefsEncypted.getInstance().RemoveBlock(e.blockIndex);
        PlayerPrefsEncypted.getInstance().Save();
        blocksText.text = res.ToString();
        if (blocksTextExtra != null)
        {
            blocksTextExtra.text = blocksText.text;
        }
        Block b = clone.GetComponent<Block>();
        b.hasParachute = true;
        Debug.Log("Add Block");
    }
}
