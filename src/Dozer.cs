/*
 * Spins the wheels each frame to match the dozer's horizontal travel since the last frame.
 */
using UnityEngine;


public class Dozer : MonoBehaviour
{
	public Transform[] wheels;

	private float x0;
	private float k;

	// Use this for initialization
	private void Start () {		
		x0 = this.transform.position.x;
		// k is degrees per world unit: one circumference (π times the first wheel's rendered
		// width) equals 360°, so a wheel 1 unit wide gives about 114.6°.
		k = 360 / (Mathf.PI * wheels[0].GetComponent<Renderer>().bounds.size.x);
	}
	
	// Update is called once per frame
	private void Update () {
		float dx = this.transform.position.x - x0;
		x0 = this.transform.position.x;

		float rotateAngle = -dx*k;

		foreach (Transform wheel in wheels) {
			wheel.Rotate(Vector3.forward, rotateAngle);
		}
	}
}
