/*
 * Tracks the 2D colliders overlapping this object's trigger and finds the first one carrying a
 * component of a requested type. Enter adds an entry, exit removes one, and enabling clears the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collider trigger tool
/// </summary>
public class ColliderList : MonoBehaviour
{
    public List<Collider2D> colliders = new List<Collider2D>();
    public T GetCollideType<T>() {
        if (colliders.Count == 0)
        {
            return default(T);
        }
        foreach (var c in colliders)
        {
            try
            {
                T t = c.GetComponent<T>();
                if (t != null)
                {
                    return t;
                }
            }
            catch
            {
                // If GetComponent throws for an entry, that entry is dropped and the search ends
                // with default. The break is required because the list was just changed inside its
                // own foreach.
                colliders.Remove(c);
                break;
            }
        }
        return default(T);
    }
    public void OnTriggerEnter2D(Collider2D other)
    {
        colliders.Add(other);
    }
    public void OnTriggerExit2D(Collider2D other)
    {
        colliders.Remove(other);
    }
    public void OnEnable()
    {
        colliders.Clear();
    }
}
