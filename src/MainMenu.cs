/*
 * Drops random blocks from the top of the menu screen in evenly spaced columns, one block after
 * each delay. Rows repeat while isLooping is set; otherwise a new row starts only when ThrowBlocks
 * is called again.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    private BlocksCollection bc;
    public Transform parent;
    public GameObject blocksCollectionPrefab;

    public int columns = 5;
    public float minDelay = 1f;
    public float maxDelay = 3f;
    public bool isLooping = true;
    private float startPos;
    private float step;

    private int maxBlocks;
    private int index;
    private float delay;
    private float time;
    private bool throwBlocksFlag;

    // Use this for initialization
    void Start()
    {
        bc = blocksCollectionPrefab.GetComponent<BlocksCollection>();
        // Screen.width and columns are integers, so the step is rounded down: 1080 pixels and 5
        // columns give 180, with columns at 90, 270 and so on up to 810.
        step = Screen.width / (columns + 1);
        startPos = step / 2;
        maxBlocks = bc.blocks.Length - 1;
        GameStatics.blockIsBusy = true;
        ThrowBlocks();
    }

    // Update is called once per frame
    void Update()
    {
        if (throwBlocksFlag)
        {
            time += Time.deltaTime;
            if (time >= delay)
            {
                var b = bc.blocks[Random.Range(0, maxBlocks + 1)];
                // The z value is the distance from the camera that ScreenToWorldPoint uses, set 10
                // beyond the parent's z.
                var block = Instantiate(b.transform, Camera.main.ScreenToWorldPoint(new Vector3(startPos + index * step, Screen.height, parent.position.z + 10)), Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward)) as Transform;
                block.SetParent(parent);
                index++;
                if (index >= columns)
                {
                    index = 0;
                    // After a full row, index resets to 0. Without looping the flag drops, and the
                    // delay chosen in ThrowBlocks stays the same for every block of a run.
                    throwBlocksFlag = isLooping;
                }
                time = 0f;
            }
        }
    }

    public void ThrowBlocks()
    {
        delay = Random.Range(minDelay, maxDelay);
        throwBlocksFlag = true;
    }
}
