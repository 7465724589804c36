/*
 * Keeps a line from this object to otherTransform registered with LineConnectorCamera. It
 * refreshes both world-space ends every frame and unregisters the line when destroyed.
 */
using UnityEngine;

public class LineConnector : MonoBehaviour
{
    // Other transform
    public Transform otherTransform;
    LineConnectorCamera.Line line;
    /// <summary>
    /// The key AddLine returned, used to remove this line in OnDestroy.
    /// </summary>
    int key;

    #region UNITY

    void Start()
    {
        line = new LineConnectorCamera.Line();
        SetPositions();
        key = LineConnectorCamera.AddLine(line);
    }

    void SetPositions()
    {
        line.startPoint = transform.position;
        line.endPoint = otherTransform.position;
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
