/*
 * Registers a line between this object and the body its DistanceJoint2D is connected to, updates
 * it every frame and removes it when destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(DistanceJoint2D))]
public class LineConnectorDistanceJoint : MonoBehaviour {
    // Other transform
    private Transform otherTransform;
    LineConnectorCamera.Line line;
    int key;
    private Vector3 startPoint;
    private Vector3 endPoint;

    #region UNITY

    void Start()
    {
        line = new LineConnectorCamera.Line();
        // The joint's connectedBody must be set by the time Start runs.
        otherTransform = GetComponent<DistanceJoint2D>().connectedBody.transform;
        SetPositions();
        key = LineConnectorCamera.AddLine(line);
    }

    void SetPositions()
    {
        startPoint = transform.position;
		endPoint = otherTransform.position;
        line.startPoint = startPoint;
        line.endPoint = endPoint;
    }

    void Update()
    {
        SetPositions();
    }

    void OnDestroy()
    {
        LineConnectorCamera.RemoveLine(key);
    }

    #endregion
}
