/*
 * Handles the freezing tool. A click spends one stored tool to freeze every block stack touching
 * the listed basements, plays a sound and shows ice smoke for five seconds. With no tools left, it
 * instead offers the shop through a message panel. Freezing walks the contact graph from each
 * basement through each block's recorded collisions, freezing the blocks and removing their
 * rigidbodies. The static demoFreezingFlag is reset in Start and set by FreezeDemo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;


public class FreezingAppearence : MonoBehaviour
{
    public GameObject shop;
    public GameObject confirmPanelObj;
    public Transform[] basements;

    public GameObject freezingToolTextObj;
    public GameObject freezingToolTextObjExtra;

    private Text freezingToolText;
    private Text freezingToolTextExtra;
    public GameObject IceSmoke;
    private ShopEvents se;
    private MessagePanel mp;
    /// <summary>
    /// Set on the first Update, so clicks that arrive before the first frame are ignored.
    /// </summary>
    private bool isLoaded = false;

    public GameObject AudioEffects;
    private AudioSource audioSource;

    /// <summary>
    /// Visited keys for one Freeze pass: bases holds blocks reached directly from a basement, and
    /// collisions holds those reached through other blocks.
    /// </summary>
    private HashSet<int> collisions = new HashSet<int>();
    private HashSet<int> bases = new HashSet<int>();

    public static bool demoFreezingFlag = false;

    // Use this for initialization
    void Start()
    {
        se = shop.GetComponent<ShopEvents>();
        mp = confirmPanelObj.GetComponent<MessagePanel>();
        freezingToolText = freezingToolTextObj.GetComponent<Text>();
        if (freezingToolTextObjExtra != null)
        {
            freezingToolTextExtra = freezingToolTextObjExtra.GetComponent<Text>();
        }
        // The second AudioSource on AudioEffects plays the freeze sound.
        audioSource = AudioEffects.GetComponents<AudioSource>()[1];
        demoFreezingFlag = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isLoaded)
        {
            isLoaded = true;
        }
    }

    public void OnButtonFreezingClick()
    {
        if (isLoaded)
        {
            if (PlayerPrefsEncypted.getInstance().freezingTool > 0)
            {
                Freeze();

                if (OptionsManager.sfxEnable)
                    audioSource.PlayOneShot(audioSource.clip, OptionsManager.sfxVolume);
                IceSmoke.SetActive(true);
                StartCoroutine(WaitAndSwitchSmokeOff(5));

                // The tool is spent only after freezing; the new count is then saved and copied
                // into both labels.
                PlayerPrefsEncypted.getInstance().freezingTool--;
                PlayerPrefsEncypted.getInstance().Save();

                freezingToolText.text = PlayerPrefsEncypted.getInstance().freezingTool.ToString();

                if (freezingToolTextExtra != null)
                {
                    freezingToolTextExtra.text = freezingToolText.text;
                }
            }
            else
            {
                Localization local = Localization.getInstance();
                mp.Show(local.Strings["FreezingToolText"], local.Strings["NoFreezingToolsText"]);
                mp.OnMessagePanelOk += new MessagePanel.MessagePanelOkHandler(onToolsShopConfirmed);
                mp.OnMessagePanelCancel += onToolsShopCanceled;

                // The callback passed to BackStack removes both handlers that were added just
                // above.
                BackStack.Push(confirmPanelObj, false, () =>
                {
                    mp.OnMessagePanelOk -= onToolsShopConfirmed;
                    mp.OnMessagePanelCancel -= onToolsShopCanceled;
                });
            }
        }
    }

    IEnumerator WaitAndSwitchSmokeOff(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        IceSmoke.SetActive(false);
    }

    public void onToolsShopConfirmed(object sender, EventArgs e)
    {
        BackStack.Pop();
        // Closes the prompt, then opens shop section 2.
        se.OnButtonShopSelectedClick(2);
    }

    public void onToolsShopCanceled(object sender, EventArgs e)
    {
        BackStack.Pop();
    }

    public void Freeze()
    {
        collisions.Clear();
        bases.Clear();

        foreach (Transform basement in basements)
        {
            Base basementScript = basement.GetComponent<Base>();
            if (basementScript.CountCollisions() > 0)
            {
                // Base enumerates its contacts as key and collision pairs, and each pair becomes
                // the root of a recursive walk.
                foreach (KeyValuePair<int, Block.MyCollision> x in basementScript)
                {
                    FreezeBlock(basement, x, basementScript.Index, true); 
                }
            }
        }


    }

    /// <summary>
    /// Has the same effects as a click but spends no tool, and it raises demoFreezingFlag.
    /// </summary>
    public void FreezeDemo()
    {
        Freeze();
        if (OptionsManager.sfxEnable)
            audioSource.PlayOneShot(audioSource.clip, OptionsManager.sfxVolume);
        IceSmoke.SetActive(true);
        StartCoroutine(WaitAndSwitchSmokeOff(5));
        demoFreezingFlag = true;
    }

    /// <summary>
    /// Depth-first walk: marks x.Key as visited, freezes the Block, recurses into that block's
    /// collisions, then destroys the collider object's rigidbody. parentIndex is the key of the
    /// block the walk came from; it is skipped so the walk does not step straight back. At basement
    /// level nothing is skipped.
    /// </summary>
    private void FreezeBlock(Transform basement, KeyValuePair<int, Block.MyCollision> x, int parentIndex, bool isBase)
    {
        if (isBase)
        {
            if (bases.Contains(x.Key))
            {
                return;
            }
            bases.Add(x.Key);
        }
        else
        {
            if (collisions.Contains(x.Key))
            {
                return;
            }
            collisions.Add(x.Key);
        }
        GameObject cObj = x.Value.Collision.gameObject;
        Block bb = cObj.GetComponent<Block>();
        if (bb == null)
        {
            // A collider on a child object falls back to the Block on its parent.
            bb = cObj.transform.parent.GetComponent<Block>();
        }
        bb.Freeze();

        foreach (KeyValuePair<int, Block.MyCollision> y in bb.collisions)
        {
            if (!isBase && y.Key == parentIndex)
            {
                continue;
            }
            FreezeBlock(basement, y, x.Key, false);
        }
        Destroy(cObj.GetComponent<Rigidbody2D>());
    }
}
