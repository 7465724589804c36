using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Скрипт для верстки и управления магазином.
/// Верстка намеренно сделана кривой для работы на всех-всех-всех устройствах
/// </summary>
public class BlockShop : MonoBehaviour
{
    public const float imgWidth = 360;
    public const float imgHeight = 300;

    public GameObject buyBlockButton;
    public GameObject blocksCollectionPrefab;
    public GameObject WalletObj;

    private bool isLoaded = false;
    private PlayerGoods pg;
    private MessagePanel mp;
    private TabView tbv;
    private Text blocksText;
    private Text blocksTextExtra;
    private BlocksCollection bc;
    public GameObject gridLayoutObj;
    public GameObject confirmPanelObj;
    public GameObject blocksTextObj;
    public GameObject blocksTextObjExtra;

    private int tempIndex;

    public float formWidth = 1140 * 2;

	// В Start мы проверяем, все ли блоки имеют цену. Теоретически её могут забыть указать
	// и получится пустота вместо блока. Хотя решение в лоб - заглянуть в инспектор (или исправить BlocksCollection)
	// но мне показалось удобнее сделать совместный массив блоков и цен, чтобы было проще каждый совместный (цена-блок) 
	// изменять как пару, а не как два независимых массива. Из этих данных и верстаем магазин.
	// В магазине пройдемся по парам (цена, блок) и будем проставлять кнопки с ценой и картинку блока.
	// 
	// Забавно, но картинку блока нельзя так просто приделать к кнопке. И нельзя приделать урезанную картинку (без бомбы, например).
	// А можно, но нам нужно проскейлить спрайты блока под размер, которые мы хотим видеть. В том числе и все что касается
	// SpriteRendering в Unity. Так например спрайт с мигающей бомбой внутри можно перекрасить, крутить, масштабировать, а 
	// в UI получится картинка строго заданного размера.
	void Start()
    {
        bc = blocksCollectionPrefab.GetComponent<BlocksCollection>();
        if (bc.prices.Length != bc.blocks.Length)
        {
            return;
        }
        pg = WalletObj.GetComponent<PlayerGoods>();
        tbv = gameObject.GetComponent<TabView>();

        mp = confirmPanelObj.GetComponent<MessagePanel>();
        blocksText = blocksTextObj.GetComponent<Text>();
        if (blocksTextObjExtra != null)
        {
            blocksTextExtra = blocksTextObjExtra.GetComponent<Text>();
        }

        var gridLayout = gridLayoutObj.GetComponent<GridLayoutGroup>();
        var rt = (RectTransform)gridLayoutObj.transform;
        var width = (gridLayout.cellSize.x + gridLayout.spacing.x) * Mathf.Ceil((float)bc.blocks.Length / gridLayout.constraintCount) - gridLayout.spacing.x;
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Ceil(width / formWidth) * formWidth);


        var jj = 0;
        foreach (var price in bc.prices)
        {
            var button = Instantiate(buyBlockButton);
            var i = jj;
            button.GetComponent<Button>().onClick.AddListener(() => BuyBlock(i));
            button.transform.SetParent(rt, false);
            button.transform.Find("PriceText").GetComponent<Text>().text = price.ToString();


            var block = bc.blocks[jj];
            var pic = (RectTransform)button.transform.Find("PreviewImage");
            var image = pic.GetComponent<Image>();
            var srenderer = block.GetComponent<SpriteRenderer>();
            image.sprite = srenderer.sprite;
            image.color = srenderer.color;
            pic.localScale = block.transform.localScale;

            var k = Mathf.Min(imgWidth / (srenderer.sprite.bounds.size.x * srenderer.sprite.pixelsPerUnit),
                          imgHeight / (srenderer.sprite.bounds.size.y * srenderer.sprite.pixelsPerUnit));

            if (k > 1)
            {
                float kk;
                if (k > 1.75)
                {
                    kk = 1.75f / k;
                }
                else
                {
                    if (k > 1.25)
                    {
                        kk = 1.25f / k;
                    }
                    else
                    {
                        kk = 1f / k;
                    }
                }
                pic.localScale = new Vector3(kk, kk, 1);
            }

            // Затем кладем в нее спрайты бомб, молний, если они есть. К сожалению нельзя просто взять и создать Transform дочерний
            // относительно контейнера UI.Image, пришлось проецировать спрайты на UI и задавать их так 
            foreach (Transform tr in block.transform)
            {
                if (tr.name == "tt_block_selection")
                {
                    continue;
                }
                if (tr.position.z > 0 || tr.position.z <= -2)
                {
                    continue;
                }

                var go = new GameObject("subImage");
                var subImage = go.AddComponent<Image>();
                go.transform.SetParent(pic);
                srenderer = tr.GetComponent<SpriteRenderer>();
                subImage.sprite = srenderer.sprite;
                subImage.color = srenderer.color;
                subImage.SetNativeSize();
                var rt2 = subImage.GetComponent<RectTransform>();
                rt2.anchoredPosition = new Vector2(tr.position.x * srenderer.sprite.pixelsPerUnit * k,
                          tr.position.y * srenderer.sprite.pixelsPerUnit * k);
                rt2.localScale = new Vector3(k,k, 1);
            }

            jj++;
        }
    }


    void Update()
    {
        if (!isLoaded)
        {
            blocksText.text = PlayerPrefsEncypted.getInstance().CountBlocks().ToString();
            if (blocksTextExtra != null)
            {
                blocksTextExtra.text = blocksText.text;
            }
            isLoaded = true;
        }
    }

    /// <summary>
    /// Купить блок по индексу
    /// </summary>
    /// <param name="index">По порядку блоки нумеруются как в BlocksCollection</param>
    public void BuyBlock(int index)
    {
        if (isLoaded)
        {
            var localization = Localization.getInstance();
            if (PlayerPrefsEncypted.getInstance().wallet >= bc.prices[index])
            {
                tempIndex = index;

                mp.Show(localization.Strings["MessageBuyBlockText"], localization.Strings["MessageBuyBlockForText"] + " " +
                               bc.prices[index].ToString() + " " + localization.Strings["CashQuestionText"]);
                mp.OnMessagePanelOk += onBuyBlockConfirmed;
                mp.OnMessagePanelCancel += onBuyBlockCanceled;

                BackStack.Push(confirmPanelObj, false, () =>
                {
                    mp.OnMessagePanelOk -= onBuyBlockConfirmed;
                    mp.OnMessagePanelCancel -= onBuyBlockCanceled;
                });
            }
            else
            {
                mp.Show(localization.Strings["MessageBuyBlockText"],
                    localization.Strings["NotEnoughCashText"]);
                mp.OnMessagePanelOk += OnBuyCash;
                mp.OnMessagePanelCancel += onBuyCashCanceled;
                BackStack.Push(confirmPanelObj, false, () =>
                {
                    mp.OnMessagePanelOk -= OnBuyCash;
                    mp.OnMessagePanelCancel -= onBuyCashCanceled;
                });
            }
        }
    }

    public void OnBuyCash(object sender, System.EventArgs e)
    {
        BackStack.Pop();
        tbv.OnPanelTabClick(1);
    }

    public void onBuyCashCanceled(object sender, System.EventArgs e)
    {
        BackStack.Pop();
    }

    public void onBuyBlockConfirmed(object sender, System.EventArgs e)
    {
        int res = PlayerPrefsEncypted.getInstance().AddBlock(tempIndex);
        pg.RemoveWallet(bc.prices[tempIndex]);
        blocksText.text = res.ToString();
        if (blocksTextExtra != null)
        {
            blocksTextExtra.text = blocksText.text;
        }
        BackStack.Pop();
    }

    public void onBuyBlockCanceled(object sender, System.EventArgs e)
    {
        BackStack.Pop();
    }
}
