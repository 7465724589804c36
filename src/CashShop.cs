/*
 * At Start, creates one buyCashButton instance per entry in sums and writes the matching price and
 * the formatted amount into its PriceText and ValueText children. When prices is shorter than
 * sums, nothing is built.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashShop : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
        if (prices.Length >= sums.Length) {
            int i = 0;
            foreach (var sum in sums) {
                GameObject go = Instantiate<GameObject> (buyCashButton);
                go.transform.SetParent (this.transform, false);
                go.transform.Find ("PriceText").GetComponent<Text> ().text = prices [i].ToString ();
                go.transform.Find ("ValueText").GetComponent<Text> ().text = sum.ToString ("# ##0");
                i++;
            }
        }
    }

    public GameObject buyCashButton;

    public int[] sums;

    public int[] prices;
}
