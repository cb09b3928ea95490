/*
 * Once in Awake, moves the object to a corner or edge midpoint of the camera found on it or a
 * parent, keeping its own z.
 */
using UnityEngine;

public class Anchor : MonoBehaviour
{
	public enum AnchorStyle { TopLeft, TopMiddle, TopRight, BotLeft, BotMiddle, BotRight, };
	public AnchorStyle SelectedAnchor;

	void Awake()
	{
		Camera cam = GetComponentInParent<Camera>();

		float xoffSet, yOffSet;
		// Viewport coordinates run from 0 to 1; for example, BotRight maps to (1, 0), the
		// bottom-right of the view.
		switch (SelectedAnchor)
		{
			case AnchorStyle.TopLeft:
				xoffSet = 0;
				yOffSet = 1;
				break;
			case AnchorStyle.TopMiddle:
				xoffSet = 0.5f;
				yOffSet = 1;
				break;
			case AnchorStyle.TopRight:
				xoffSet = 1;
				yOffSet = 1;
				break;
			case AnchorStyle.BotLeft:
				xoffSet = 0;
				yOffSet = 0;
				break;
			case AnchorStyle.BotMiddle:
				xoffSet = 0.5f;
				yOffSet = 0;
				break;
			case AnchorStyle.BotRight:
				xoffSet = 1;
				yOffSet = 0;
				break;
			// Reached only for values outside the six named styles, and it centres the object.
			default:
				xoffSet = 0.5f;
				yOffSet = 0.5f;
				break;
		}
		var pos = cam.ViewportToWorldPoint(new Vector3(xoffSet, yOffSet, 0));
		// Only x and y come from the camera; the object's depth is kept.
		pos = new Vector3(pos.x, pos.y, transform.position.z);
		transform.position = pos;
	}
}
