using UnityEngine;

public static class MyInput
{
	/// <summary>
	/// True on the frame the screen is tapped: mouse button 0 going down, which a touch raises too.
	/// </summary>
	public static bool Main()
	{
		return Input.GetMouseButtonDown(0);
	}
}
