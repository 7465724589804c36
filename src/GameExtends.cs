/*
 * Destroys any object tagged Block that leaves this object's trigger.
 */
using UnityEngine;

public class GameExtends : MonoBehaviour
{

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Block")
        {
			Destroy(other.gameObject);
        }
    }
}
