using UnityEngine;
using Object = UnityEngine.Object;

public static class GameObjectExtensions
{
    /// <summary>
    /// Tries to get the component from the <paramref name="gameObject"/>.
    /// Returns <see langword="true"/> if successful.
    /// </summary>
    public static bool TryGetComponent<T>(this GameObject gameObject, out T component) where T : Component
    {
        component = gameObject.GetComponent<T>();
        // Uses Unity's bool conversion, which is false for a missing or destroyed component.
        return component;
    }
}
