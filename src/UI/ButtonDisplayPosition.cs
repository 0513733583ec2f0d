/*
 * Seven button slots: two at the top, five along the bottom from left to right.
 */
using UnityEngine;

namespace UI
{
	public enum ButtonDisplayPosition
	{
		TOP_UP,
		TOP_DOWN,
		BOTTOM_LEFT,
		BOTTOM_LEFT_CENTER,
		BOTTOM_CENTER,
		BOTTOM_RIGHT_CENTER,
		BOTTOM_RIGHT
	}
}
