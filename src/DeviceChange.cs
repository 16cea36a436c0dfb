using UnityEngine;
using System;

/// <summary>
/// Watches the screen and raises OnResolutionChange with the new size when it changes, e.g. on a
/// rotation.
/// </summary>
public class DeviceChange : MonoBehaviour
{
	public static event Action<Vector2> OnResolutionChange;

	Vector2 resolution;

	void Start()
	{
		resolution = new Vector2(Screen.width, Screen.height);
	}

	void Update()
	{
		Vector2 current = new Vector2(Screen.width, Screen.height);
		if (current != resolution)
		{
			resolution = current;
			if (OnResolutionChange != null)
			{
				OnResolutionChange(current);
			}
		}
	}
}
