/*
 * Shows a star either fully opaque or faded to 20% alpha with a white tint, and forceInvisible
 * records which of the two calls was made last.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    private bool collisionFlag;
    private bool updateFalg;
    private bool updateFlagNextFrame;
    public bool forceInvisible;

    void OnTriggerStay2D(Collider2D other)
    {
        
    }

    void Update()
    {

    }

    public void SetVisible()
    {
        gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        forceInvisible = false;
    }

    public void SetInvisible()
    {
        gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.2f);
        forceInvisible = true;
    }
}
