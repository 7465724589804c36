/*
 * Keeps a toggle group in step with a pager: each page change turns on the child toggle at the
 * same index, and PageSelect forwards a chosen index back to the pager.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class PagerRadioGroup : MonoBehaviour
{
    public HorizontalScrollPager horizontalScrollPager;

    private bool changeBlock;

    void Awake()
    {
        horizontalScrollPager.OnPageChanged += (index) =>
        {
            // While this is set, PageSelect does nothing, so a PageSelect call triggered by
            // changing isOn here does not send the index back into the pager.
            changeBlock = true;

            int i = 0;
            foreach (Transform t in transform)
            {
                if (i == index)
                {
                    var tog = t.GetComponent<Toggle>();
                    if (tog != null)
                    {
                        tog.isOn = true;
                    }
                    break;
                }
                i++;
            }
            changeBlock = false;
        };
    }

    public void PageSelect(int index)
    {
        if (!changeBlock)
        {
            horizontalScrollPager.PageSelect(index);
        }
    }
}
