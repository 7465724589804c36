/*
 * Requires an Animator on the object and looks it up on start.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]
public class Machines : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        Animator animator = gameObject.GetComponent<Animator>();
    }
}
