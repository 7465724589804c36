using UnityEngine;

public class Truck:MonoBehaviour
{

	void OnTriggerEnter2D(Collider2D other)
	{
		Destroy(other.gameObject);
	}
}
