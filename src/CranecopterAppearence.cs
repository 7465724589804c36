/*
 * Handles the crane-copter button. When the stored craneCopter count is above zero, a click spawns
 * the prefab left of the origin and slides it down over delay seconds. When the count is zero, a
 * click opens a confirmation that can lead to the tools shop. Once spawned, further clicks call
 * Release on the existing crane-copter instead of spawning another. The static active flag is
 * reset in Start and set on spawn, and tutorial stage1 waits on it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CranecopterAppearence : MonoBehaviour
{

    public GameObject shop;
    public GameObject confirmPanelObj;
    public GameObject cranecopterTextObj;
    public GameObject cranecopterTextObjExtra;
    public GameObject cranecopterPrefab;
    public GameObject playGround;
    public GameObject cranecopterButton;
    public GameObject cranecopterCounter;

    public Transform blocksContainer;

    private Text cranecopterText;
    private Text cranecopterTextExtra;

    private ShopEvents se;
    private MessagePanel mp;
    private bool isLoaded = false;

    public static bool active = false;

    // Use this for initialization
    void Start()
    {
        se = shop.GetComponent<ShopEvents>();
        mp = confirmPanelObj.GetComponent<MessagePanel>();
        cranecopterText = cranecopterTextObj.GetComponent<Text>();
        if (cranecopterTextObjExtra != null)
        {
            cranecopterTextExtra = cranecopterTextObjExtra.GetComponent<Text>();
        }
        active = false;
    }

    public void OnButtonCranecopterClick()
    {
        // Clicks are ignored until the first Update has set isLoaded.
        if (isLoaded)
        {
            if (PlayerPrefsEncypted.getInstance().craneCopter > 0)
            {
                CraneCopterShow();
            }
            else
            {
                Localization loc = Localization.getInstance();
                mp.Show(loc.Strings["CranecopterText"], loc.Strings["NoCranecopterText"]);
                // The handlers are added on each show and removed in both the OK and Cancel paths,
                // so they do not pile up across clicks. Either path also pops the panel off
                // BackStack.
                mp.OnMessagePanelOk += onToolsShopConfirmed;
                mp.OnMessagePanelCancel += onToolsShopCanceled;
                BackStack.Push(confirmPanelObj, false);
            }
        }
    }

    private bool isActive;

    private float vertExtent;
    private float horzExtent;
    private float hVertExtent;

    private bool startAnim;
    
    private float time;
    private float delay = 0.5f;

    private GameObject cranecopter;
    private Cranecopter cc;

    public void CraneCopterShow()
    {
        if (!isActive)
        {
            vertExtent = Camera.main.orthographicSize;
            // horzExtent here is half of the visible half-width, and positions are measured from
            // the world origin, not the camera. For example, size 8 on a 16:9 screen spawns the
            // crane-copter at (-7.11, 8).
            horzExtent = vertExtent * Screen.width / Screen.height / 2;
            hVertExtent = vertExtent / 2;

            cranecopter = Instantiate(cranecopterPrefab,
						          new Vector3(-horzExtent, vertExtent, -5), Quaternion.identity) as GameObject;
            cc = cranecopter.GetComponent<Cranecopter>();
            cc.buttonRenderer = cranecopterButton;
			cranecopter.transform.SetParent (playGround.transform);
            cranecopterCounter.SetActive(false);
            cc.playGround = blocksContainer;
            time = 0;
            startAnim = true;
            isActive = true;
            active = true;
        }
        else
        {
			if (cc != null) {
                cc.Release();
			}
        }
    }

    public void onToolsShopConfirmed(object sender, EventArgs e)
    {
        mp.OnMessagePanelOk -= onToolsShopConfirmed;
        mp.OnMessagePanelCancel -= onToolsShopCanceled;
        BackStack.Pop();
        // Confirming opens shop section 2.
        se.OnButtonShopSelectedClick(2);
    }

    public void onToolsShopCanceled(object sender, EventArgs e)
    {
        mp.OnMessagePanelOk -= onToolsShopConfirmed;
        mp.OnMessagePanelCancel -= onToolsShopCanceled;
        BackStack.Pop();
    }

    // Update is called once per frame
    void Update()
    {

        if (!isLoaded)
        {
            isLoaded = true;
        }

        if (startAnim)
        {
            time += Time.deltaTime;
            if (time >= delay)
            {
                cranecopter.transform.position = new Vector3(-horzExtent, hVertExtent, -5);
                time = 0;
                startAnim = false;
            }
            else
            {
                // The crane-copter slides linearly from y = vertExtent down to vertExtent -
                // hVertExtent. For example, size 8, delay 0.5 and time 0.25 give y = 8 - 4 / 0.5 ×
                // 0.25 = 6. z is -3 during the slide and -5 once it ends.
                cranecopter.transform.position = new Vector3(-horzExtent, vertExtent - hVertExtent / delay * time, -3);             
            }
        }
    }
}
