/*
 * Builds a chain of count copies of item under this transform, each offset from the one before.
 * Each copy's HingeJoint2D is linked to the previous copy's Rigidbody2D.
 */
using UnityEngine;

public class ObjectArray : MonoBehaviour {
	
	public void Clear () 
	{
		// Goes backwards because destroying a child shifts the indices of the ones after it.
		for (var i = transform.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
	}
	
	public void Build () 
	{
		var childs = transform.childCount;
		if (childs == 0) 
		{
			pos = Vector3.zero;
			for (var i = 0; i < count; ++i) 
			{
				BuildSegment();
			}
		}
		else if (childs < count) 
		{
			// Growing continues from the last child: the next copy goes one offset further and
			// hangs from that child's body.
			var last = transform.GetChild(childs - 1);
			pos = last.localPosition + offset;
			prev = last.GetComponent<Rigidbody2D>();
			for (var i = childs; i < count; ++i) 
			{
				BuildSegment();
			}
		}
		else if (childs > count) 
		{
			for (var i = childs - 1; i >= count; --i)
			{
				DestroyImmediate(transform.GetChild(i).gameObject);
			}
		}
	}
	
	/// <summary>
	/// Places a copy at pos and moves pos on by offset. With offset down and 3 copies from zero,
	/// they sit at y 0, -1 and -2.
	/// </summary>
	private void BuildSegment () 
	{
		var segment = (GameObject)Instantiate(item);
		var t = segment.transform;
		t.SetParent(transform);
		t.localPosition = pos;
		t.localEulerAngles = Vector3.zero;
		pos += offset;
		if (prev != null) {
			var hinge = segment.GetComponent<HingeJoint2D>();
			if (hinge != null) {
				hinge.connectedBody = prev;
			}
		}
		prev = segment.GetComponent<Rigidbody2D>();
	}
	
	public GameObject item;
	public Vector3 offset = Vector3.down;
	public int count = 10;
	
	private Rigidbody2D prev;
	private Vector3 pos = Vector3.zero;
}
