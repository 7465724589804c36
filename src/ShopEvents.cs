/*
 * Opens the shop panel through BackStack, optionally on a chosen tab of the TabView on the same
 * object, and hides ad banners while it is open; the back button pops the panel and restores them.
 */
using UnityEngine;

public class ShopEvents : MonoBehaviour
{
    public GameObject shopPanel;

    public void OnButtonShopClick()
    {
        BackStack.PushExecute(shopPanel, true);

        AdMob.SaveBanners(false);
        AdMob.HideAllBanners();
    }

    public void OnButtonShopSelectedClick(int index = 0)
    {
        gameObject.GetComponent<TabView>().OnPanelTabClick(index);
        BackStack.PushExecute(shopPanel, true);

        AdMob.SaveBanners(false);
        AdMob.HideAllBanners();
    }

    public void OnButtonShopBackClick()
    {
        BackStack.Pop();

        AdMob.RestoreBanners(false);
    }
}
