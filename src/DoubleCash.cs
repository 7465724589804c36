using UnityEngine;

public class DoubleCash : MonoBehaviour
{

    public GameObject ShopObj;
    ShopEvents se;
    // Use this for initialization
    void Start()
    {
        se = ShopObj.GetComponent<ShopEvents>();
    }

    public void OnBuyDoubleCash()
    {
        se.OnButtonShopSelectedClick(0);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
