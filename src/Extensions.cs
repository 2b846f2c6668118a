using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extension methods used across the game. Declared in the global namespace so that every file
/// sees them without a using directive. The Safe* and item helpers accept null or empty
/// collections.
/// </summary>
public static class Extensions
{
    public static int SafeCount<T>(this List<T> list)
    {
        return list == null ? 0 : list.Count;
    }

    public static int SafeLength<T>(this T[] array)
    {
        return array == null ? 0 : array.Length;
    }

    /// <summary>
    /// A random element, or default when the array is null or empty.
    /// </summary>
    public static T GetRandomItem<T>(this T[] array)
    {
        return array.SafeLength() == 0 ? default(T) : array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static T GetRandomItem<T>(this List<T> list)
    {
        int index = list.GetRandomItemIndex();
        return index < 0 ? default(T) : list[index];
    }

    /// <summary>
    /// A random index, or -1 when the list is null or empty.
    /// </summary>
    public static int GetRandomItemIndex<T>(this List<T> list)
    {
        return list.SafeCount() == 0 ? -1 : UnityEngine.Random.Range(0, list.Count);
    }

    /// <summary>
    /// Count - 1, so -1 when the list is null or empty.
    /// </summary>
    public static int GetLastItemIndex<T>(this List<T> list)
    {
        return list.SafeCount() - 1;
    }

    /// <summary>
    /// The first element, taken off the list when remove is true; default when there is none.
    /// </summary>
    public static T GetFirstItem<T>(this List<T> list, bool remove)
    {
        if (list.SafeCount() == 0)
        {
            return default(T);
        }

        T item = list[0];
        if (remove)
        {
            list.RemoveAt(0);
        }
        return item;
    }

    /// <summary>
    /// Adds the item unless it is null (a destroyed Unity object counts as null). True when added.
    /// </summary>
    public static bool AddNotNull<T>(this List<T> list, T item)
    {
        if (item == null || (item is UnityEngine.Object && (item as UnityEngine.Object) == null))
        {
            return false;
        }

        list.Add(item);
        return true;
    }

    /// <summary>
    /// Fisher-Yates shuffle in place, drawn from UnityEngine.Random.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.SafeCount() - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    public static bool IsNullOrEmpty(this string text)
    {
        return string.IsNullOrEmpty(text);
    }

    public static string FormatWith(this string format, params object[] args)
    {
        return string.Format(format, args);
    }

    /// <summary>
    /// The vector flattened onto the ground plane (y = 0).
    /// </summary>
    public static Vector3 To2D(this Vector3 vector)
    {
        return new Vector3(vector.x, 0f, vector.z);
    }

    public static void PlayClip(this AudioSource source, AudioClip clip, bool loop = false)
    {
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        if (action != null)
        {
            action(arg1, arg2);
        }
    }

    /// <summary>
    /// The T on the first descendant (or the component's own object) named childName; null when
    /// there is none. Inactive ones count unless told otherwise: views look up their children while
    /// they are still inactive.
    /// </summary>
    public static T GetComponentInChildren<T>(this Component component, string childName, bool includeInactive = true) where T : Component
    {
        foreach (Transform child in component.GetComponentsInChildren<Transform>(includeInactive))
        {
            if (child.name == childName)
            {
                T found = child.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }
}
