/*
 * Finds a child GameObject, or a component on one, by name, returning null when nothing matches.
 */
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

public static class ExtensionMethods
{
    [CanBeNull]
    public static T GetChildComponentByName<T>(this GameObject gameObject, string componentName)
        where T : Component
    {
        // Searches the object itself and every descendant, inactive ones too.
        return gameObject.GetComponentsInChildren<T>(true)
            .FirstOrDefault(component => component.gameObject.name == componentName);
    }

    [CanBeNull]
    public static GameObject GetChildByName(this GameObject gameObject, string childName)
    {
        // Only direct children are checked, and the first match wins.
        return gameObject.transform.Cast<Transform>()
            .Where(child => child.name == childName)
            .Select(child => child.gameObject)
            .FirstOrDefault();
    }
}
