using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Панель купленных блоков (BlocksPanel): по кнопке на каждый вид блока с количеством.
/// Список строится заново при каждом открытии, выбор блока передается подписчикам.
/// </summary>
public class UserBlocks : MonoBehaviour
{
    public class UserBlockClickEventArgs : EventArgs
    {
        public GameObject blockPrefab;
        public int blockIndex;
    }

    public event EventHandler<UserBlockClickEventArgs> OnUserBlockClick;

    public GameObject userBlockButton;
    public GameObject blocksCollectionPrefab;
    public GameObject gridLayoutObj;
    public GameObject blocksTextObj;
    public HorizontalScrollPager pager;

    public float formWidth = 1140 * 2;

    private BlocksCollection bc;

    public void OnButtonBlocksClick()
    {
        Build();
        AdMob.SaveBanners(true);
        AdMob.HideAllBanners();
        BackStack.PushExecute(gameObject, true, () => AdMob.RestoreBanners(true));
    }

    private void Build()
    {
        bc = blocksCollectionPrefab.GetComponent<BlocksCollection>();
        var rt = (RectTransform)gridLayoutObj.transform;
        for (int i = rt.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(rt.GetChild(i).gameObject);
        }

        foreach (var pair in PlayerPrefsEncypted.blocks)
        {
            var button = Instantiate(userBlockButton);
            var index = pair.Key;
            button.GetComponent<Button>().onClick.AddListener(() => BlockClick(index));
            button.transform.SetParent(rt, false);
            button.transform.Find("CountText").GetComponent<Text>().text = pair.Value.ToString();

            var srenderer = bc.blocks[index].GetComponent<SpriteRenderer>();
            var image = button.transform.Find("PreviewImage").GetComponent<Image>();
            image.sprite = srenderer.sprite;
            image.color = srenderer.color;
        }
        blocksTextObj.GetComponent<Text>().text = PlayerPrefsEncypted.getInstance().CountBlocks().ToString();

        var gridLayout = gridLayoutObj.GetComponent<GridLayoutGroup>();
        var width = (gridLayout.cellSize.x + gridLayout.spacing.x) * Mathf.Ceil((float)PlayerPrefsEncypted.blocks.Count / gridLayout.constraintCount) - gridLayout.spacing.x;
        pager.pages = Mathf.Max(1, Mathf.CeilToInt(width / formWidth));
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pager.pages * formWidth);
    }

    private void BlockClick(int index)
    {
        if (OnUserBlockClick != null)
        {
            OnUserBlockClick(this, new UserBlockClickEventArgs() { blockPrefab = bc.blocks[index], blockIndex = index });
        }
    }
}
