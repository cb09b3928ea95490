/*
 * Holds a sprite and a tint color, black by default, as inspector data.
 */
using UnityEngine;

public class TileRestriction : MonoBehaviour {
	public Sprite sprite;
	public Color color = Color.black;
}
