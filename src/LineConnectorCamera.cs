/*
 * Holds every registered line in a static dictionary shared by all instances. It draws them all
 * after the camera this component is on renders, converting world points to screen fractions for
 * GL.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineConnectorCamera : MonoBehaviour
{
    static Dictionary<int, Line> lines = new Dictionary<int, Line>();
    /// <summary>
    /// Keys only grow, so a removed key is never handed out again.
    /// </summary>
    static int next_key = 0;

    public Color linesColor;
    public Material lineMaterial;

    public static int AddLine(Line line)
    {
        int key = next_key;
        lines.Add(key, line);
        next_key += 1;
        return key;
    }

    public static void RemoveLine(int key)
    {
        lines.Remove(key);
    }

    #region UNITY

    void OnPostRender()
    {
        GL.PushMatrix();
        lineMaterial.SetPass(0);
        GL.LoadOrtho();  // Установку Resolutions в свойствах проекта обязательна для корректной работы
        Camera cam = GetComponent<Camera>();

        foreach (KeyValuePair<int, Line> obj in lines)
        {
            GL.Begin(GL.LINES);
            GL.Color(linesColor);

            Vector3 sp = cam.WorldToScreenPoint(obj.Value.startPoint);
            Vector3 ep = cam.WorldToScreenPoint(obj.Value.endPoint);
            // Dividing screen pixels by the screen size gives the 0 to 1 space that LoadOrtho sets
            // up; pixel (960, 540) on a 1920 by 1080 screen becomes (0.5, 0.5).
            GL.Vertex(new Vector3(sp.x / Screen.width, sp.y / Screen.height, 0));
            GL.Vertex(new Vector3(ep.x / Screen.width, ep.y / Screen.height, 0));
            GL.End();
        }

        GL.PopMatrix();
    }

    #endregion

    public class Line
    {
        public Vector3 startPoint;
        public Vector3 endPoint;
    }
}
