/*
 * Holds one Color value assigned in the editor.
 */
using UnityEngine;

public class ColorParam : MonoBehaviour
{
    public Color color;
}
