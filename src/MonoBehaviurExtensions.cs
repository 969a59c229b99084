/*
 * Component lookup helpers: TryGetComponent on a MonoBehaviour logs an error naming the type and
 * object when nothing is found, the children variant stays silent, and the EnsureComponent
 * overloads return an existing component or add one, for a MonoBehaviour or GameObject, through a
 * return value or an out parameter.
 */
using UnityEngine;

public static class MonoBehaviurExtensions
{
	public static bool TryGetComponent<T>(this MonoBehaviour mb, out T component)
	{
		component = mb.GetComponent<T>();

		if (component == null)
		{
			Debug.LogError($"Component of type: {typeof(T)} not found on {mb.gameObject.name}");
		}

		return component != null;
	}

	public static bool TryGetComponentInChildren<T>(this MonoBehaviour mb, out T component)
	{
		// GetComponentInChildren also checks the object itself before its children.
		component = mb.GetComponentInChildren<T>();
		return component != null;
	}

	public static T EnsureComponent<T>(this MonoBehaviour mb) where T : Component
	{
		T anyComponent = mb.GetComponent<T>();
		if (anyComponent == null)
		{
			// Adds to the behaviour's GameObject, so the new component sits beside mb.
			anyComponent = mb.gameObject.AddComponent<T>();
		}

		return anyComponent;
	}

	public static void EnsureComponent<T>(this MonoBehaviour mb, out T component) where T : Component
	{
		component = mb.GetComponent<T>();
		if (component == null)
		{
			component = mb.gameObject.AddComponent<T>();
		}
	}

	public static T EnsureComponent<T>(this GameObject go) where T : Component
	{
		T anyComponent = go.GetComponent<T>();
		if (anyComponent == null)
		{
			anyComponent = go.AddComponent<T>();
		}

		return anyComponent;
	}

	public static void EnsureComponent<T>(this GameObject go, out T component) where T : Component
	{
		component = go.GetComponent<T>();
		if (component == null)
		{
			component = go.AddComponent<T>();
		}
	}
}
