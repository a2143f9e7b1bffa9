/*
 * Pools reusable List<T> instances, one pool per element type, backed by an ObjectPool whose
 * release action clears each list. Every Get should be paired with a Release.
 */
using System.Collections.Generic;

internal static class ListPool<T>
{
    private static readonly ObjectPool<List<T>> s_ListPool;

    static ListPool()
    {
        s_ListPool = new ObjectPool<List<T>>(null, delegate(List<T> l)
        {
            l.Clear();
        });
    }

    public static List<T> Get()
    {
        return s_ListPool.Get();
    }

    public static void Release(List<T> toRelease)
    {
        s_ListPool.Release(toRelease);
    }
}
