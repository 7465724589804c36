/*
 * Marks platform objects and makes sure each one has a 2D collider.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Platform : MonoBehaviour
{
}
