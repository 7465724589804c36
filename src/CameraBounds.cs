using UnityEngine;

public class CameraBounds : MonoBehaviour {
	
    public float playGroundWidth = 61.44f;
    public float playGroundHeight = 15.36f;
    

    private float minx;
    private float maxx;
    private float miny;
    private float vertExtent;
    private float horzExtent;

    void Start()
    {
        GetExtents();
    }

    void LateUpdate()
    {

    }

    void GetExtents()
    {
        vertExtent = Camera.main.orthographicSize;
        horzExtent = vertExtent * Screen.width / Screen.height;

        // Calculations assume map is position at the origin
        minx = horzExtent - playGroundWidth / 2.0f;
        maxx = playGroundWidth / 2.0f - horzExtent;
        miny = vertExtent - playGroundHeight / 2.0f;
    }
}
