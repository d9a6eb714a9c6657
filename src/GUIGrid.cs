using UnityEngine;

/// <summary>
/// A scrolling grid of items; the player's swipe brings one into focus.
/// </summary>
public class GUIGrid : MonoBehaviour
{
	public int focusedElement;						// index of the element in focus

	public int GetFocusedElement()
	{
		return focusedElement;
	}
}
