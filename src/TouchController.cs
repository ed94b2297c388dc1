using UnityEngine;

/// <summary>
/// The player's input, as the mission screen reads it: the steering axes and the fire button.
/// </summary>
public class TouchController : MonoBehaviour
{
	public float GetAxis(string axisName)
	{
		return Input.GetAxis(axisName);
	}

	public bool GetButtonDown(string buttonName)
	{
		return Input.GetButtonDown(buttonName);
	}

	public bool GetButtonUp(string buttonName)
	{
		return Input.GetButtonUp(buttonName);
	}

	public bool GetButton(string buttonName)
	{
		return Input.GetButton(buttonName);
	}
}
