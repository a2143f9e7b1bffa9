using UnityEngine.Events;

/// <summary>
/// Reuses lists per element type so mesh rebuilds don't allocate a new list each time.
/// </summary>
internal static class ListPool<T>
{
    private static readonly ObjectPool<System.Collections.Generic.List<T>> s_ListPool;

    static ListPool()
    {
        // The release callback clears each list, so Get never returns stale vertices.
        ListPool<T>.s_ListPool = new ObjectPool<System.Collections.Generic.List<T>>(null, delegate(System.Collections.Generic.List<T> l)
        {
            l.Clear();
        });
    }

    public static System.Collections.Generic.List<T> Get()
    {
        return ListPool<T>.s_ListPool.Get();
    }

    public static void Release(System.Collections.Generic.List<T> toRelease)
    {
        ListPool<T>.s_ListPool.Release(toRelease);
    }
}
