/*
 * Moves two background layers horizontally with the main camera's shift since Start, each by its
 * own fraction, giving parallax.
 */
using UnityEngine;

public class BackgroundMove : MonoBehaviour {
	public Transform background1;
	public Transform background2;
	public float speed1 = 0.3f;
	public float speed2 = 0.5f;

	float camPos;
	float bg1Pos;
	float bg2Pos;

	// Use this for initialization
	void Start () {
		camPos = Camera.main.transform.position.x;
		bg1Pos = background1.position.x;
		bg2Pos = background2.position.x;
	}
	
	// Update is called once per frame
	void Update () {
		// Example: the camera moves from x 0 to 10, so dif is -10 and the layers sit 3 and 5
		// units right of their start positions.
		float dif = camPos - Camera.main.transform.position.x;
		background1.position = new Vector3(bg1Pos - dif*speed1, background1.position.y, background1.position.z);
		background2.position = new Vector3(bg2Pos - dif*speed2, background2.position.y, background2.position.z);
	}
}
