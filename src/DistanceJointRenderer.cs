/*
 * Draws each DistanceJoint2D on this object as a thin line. Start creates one LineRenderer child
 * per joint from the prefab, all sharing one generated material. Update then moves both ends of
 * each line to its joint's anchor points every frame.
 */
using UnityEngine;

[RequireComponent (typeof (DistanceJoint2D))]
public class DistanceJointRenderer : MonoBehaviour
{
		public GameObject LineRendererPrefab;

		private DistanceJoint2D[] joints;
		private LineRenderer[] lines;
		private Material lineMaterial;
	
	
		// Use this for initialization
		void Start ()
		{
				joints = gameObject.GetComponents<DistanceJoint2D> ();

				lines = new LineRenderer[joints.Length];
		
				CreateLineMaterial ();
		
				for (int i=0; i<lines.Length; i++) {
						// Index i pairs lines[i] with joints[i], and Update relies on that
						// pairing.
						GameObject g = Instantiate(LineRendererPrefab, Vector3.zero, Quaternion.identity) as GameObject;
						g.transform.SetParent(transform);
						LineRenderer line = g.GetComponent<LineRenderer> ();
						line.SetVertexCount (2);
						line.SetWidth (0.05f, 0.05f);
						line.material = lineMaterial;

						lines [i] = line;

						DrawLine (joints [i], line);
				}//end of for(i)

		}

		private void CreateLineMaterial ()
		{
				lineMaterial = new Material ("Shader \"Lines/Colored Blended\" {" +
			"SubShader { Pass {   " +
			"BindChannels { Bind \"Color\",color }   " +
			"Blend SrcAlpha OneMinusSrcAlpha   " +
			"ZWrite Off Cull Off Fog { Mode Off }" +
			"} } }");
				// HideAndDontSave keeps the runtime material and its shader out of the hierarchy
				// and out of saved scenes.
				lineMaterial.hideFlags = HideFlags.HideAndDontSave;
				lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;

		}

		private void DrawLine (DistanceJoint2D joint, LineRenderer line)
		{
				// Anchors are added to the positions as plain offsets, without applying rotation
				// or scale, and z is set to 0. The joint needs a connectedBody for the second end.
				line.SetPosition (0, new Vector3 (transform.position.x + joint.anchor.x, transform.position.y + joint.anchor.y, 0));
				line.SetPosition (1, new Vector3 (joint.connectedBody.transform.position.x + joint.connectedAnchor.x, 
		                              joint.connectedBody.transform.position.y + joint.connectedAnchor.y, 0));
		}

		// Update is called once per frame
		void Update ()
		{
				for (int i=0; i<lines.Length; i++) {
						DrawLine (joints [i], lines [i]);
				}//end of for(i)

		}
	
	
		void OnPostRender ()
		{
				// Draws a fixed yellow segment from (0,0,0) to (1,1,0) with immediate-mode GL,
				// using the line material's first pass.
				lineMaterial.SetPass (0);
				GL.Begin (GL.LINES);
				
				GL.Color (Color.yellow);
				GL.Vertex3 (0f, 0f, 0f);
				GL.Vertex3 (1f, 1f, 0f);
		
				GL.End ();
		}
}
