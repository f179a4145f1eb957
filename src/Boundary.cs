/*
 * Holds a rectangular range as 2D minimum and maximum corners, both starting at zero.
 */
using UnityEngine;

[System.Serializable]
public class Boundary 
{
	public Vector2 min = Vector2.zero;
	public Vector2 max = Vector2.zero;
}
