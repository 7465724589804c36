/*
 * Shows the pager's current page as one-based text such as 1/5, subscribing to its page changes at
 * Start and drawing the starting page once.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PagerLabel : MonoBehaviour
{
    public GameObject pagerComponent;
    private Text txt;
    private int pages;

    // Use this for initialization
    void Start()
    {
        HorizontalScrollPager pager = pagerComponent.GetComponent<HorizontalScrollPager>();
        if (pager != null)
        {
            pager.OnPageChanged += OnPageChanged;
            // Page count is read once here, so later changes to pager.pages are not shown.
            pages = pager.pages;
        }
        txt = gameObject.GetComponent<Text>();
        if (pager != null)
            OnPageChanged(pager.startingPage);
    }

    private void OnPageChanged(int index)
    {
        txt.text = (index+1).ToString() + "/" + pages.ToString();
    }
}
