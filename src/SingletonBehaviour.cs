using UnityEngine;

/// <summary>
/// Base for the scene's managers: Instance finds the one in the scene, and finds it again once
/// the one it held has been destroyed.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance {
		get {
			if (instance == null)
				instance = FindObjectOfType<T>();
			return instance;
		}
	}
}
