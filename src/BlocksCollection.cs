using UnityEngine;

public class BlocksCollection : MonoBehaviour {

	public int[] prices;
	public GameObject[] blocks;

}
