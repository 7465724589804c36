using UnityEngine;

public class CameraZoom : MonoBehaviour {


    public float zoomSpeedTouch = 2;
    public float zoomSpeedScroll = 2;
    public float zoomMax = 15.36f;
    public float zoomMin = 3.84f;

    private float wheelValue;

    // Update is called once per frame
    void Update () {

    }
}
