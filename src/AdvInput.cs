/*
 * Wraps Unity's Input queries: mouse button 0 is left and 1 is right. The Down checks are true
 * only on the frame of the press, while the Control check holds for as long as either key is held.
 */
using UnityEngine;

public static class AdvInput
{
	public static bool IsMousceLeftButtonDown()
	{
		return Input.GetMouseButtonDown(0);
	}

	public static bool IsMousceRightButtonDown()
	{
		return Input.GetMouseButtonDown(1);
	}

	public static bool IsInputControl()
	{
		return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
	}

	public static bool IsInputKeyboadReturnDown()
	{
		return Input.GetKeyDown(KeyCode.Return);
	}
}
