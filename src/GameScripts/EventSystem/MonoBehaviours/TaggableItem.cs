/*
 * Keeps a two-way index between items and string tags and calls a caller-supplied callback on each
 * item as it is destroyed. items maps a tag to its items, and reverseItems maps an item to its
 * tags.
 */
using System;
using System.Collections.Generic;

public class TaggableItem<T>
{
    private readonly Action<T> OnDestroy;
    private readonly Dictionary<string, HashSet<T>> items = new Dictionary<string, HashSet<T>>();
    private readonly Dictionary<T, HashSet<string>> reverseItems = new Dictionary<T, HashSet<string>>();

    public TaggableItem(Action<T> onDestroy)
    {
        OnDestroy = onDestroy;
    }

    public int Count(string tag)
    {
        if (!items.ContainsKey(tag))
        {
            return 0;
        }
        return items[tag].Count;
    }

    public void Add(T item, IEnumerable<string> tags)
    {
        foreach (var tag in tags)
        {
            if (!items.ContainsKey(tag))
            {
                items[tag] = new HashSet<T>();
            }
            items[tag].Add(item);
        }
        // The item is registered even when tags is empty, so Destroy(item) still finds it and runs
        // the callback.
        if (!reverseItems.ContainsKey(item))
        {
            reverseItems[item] = new HashSet<string>();
        }
        reverseItems[item].UnionWith(tags);
    }

    public void Add(T item, params string[] tags)
    {
        Add(item, (IEnumerable<string>)tags);
    }

    public void Destroy(IEnumerable<string> tags)
    {
        foreach (var tag in tags)
        {
            Destroy(tag);
        }
    }

    public void Destroy(T item)
    {
        if (!reverseItems.ContainsKey(item))
        {
            return;
        }
        // The callback runs before unlinking, while the item is still indexed.
        OnDestroy(item);
        foreach (var tag in reverseItems[item])
        {
            if (items.ContainsKey(tag))
            {
                items[tag].Remove(item);
            }
        }
        reverseItems.Remove(item);
    }

    public void Destroy(string tag)
    {
        if (!items.ContainsKey(tag))
        {
            return;
        }
        // The set is copied first because Destroy(item) removes entries from it during the loop.
        // For example, after Add(a, "x", "y"), Destroy("x") calls the callback for a once and
        // leaves Count("y") at 0.
        foreach (var item in new List<T>(items[tag]))
        {
            Destroy(item);
        }
        items.Remove(tag);
    }

    public void Destroy()
    {
        foreach (var item in reverseItems.Keys)
        {
            OnDestroy(item);
        }
        reverseItems.Clear();
        items.Clear();
    }
}
