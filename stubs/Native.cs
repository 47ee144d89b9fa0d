// Stands in for the native engine SDK, which is not available here; this is not its code.
// The base every stand-in object rests on: native blocks whose first 8 bytes hold a GCHandle to
// a managed state object, the allocator, reference counts, signals and their subscription slots.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// Managed state behind a stand-in native object; freed when its reference count reaches zero.
/// </summary>
internal unsafe class NativeObject
{
    internal void* Self;
    internal int RefCount = 1;

    /// <summary>Runs once, before the block is freed.</summary>
    internal virtual void Destroy() { }
}

/// <summary>
/// A native signal: a list of subscribers. Raising takes a snapshot, so a subscriber may
/// unsubscribe while it runs.
/// </summary>
internal sealed class Signal
{
    readonly List<Delegate> m_subscribers = new List<Delegate>();

    internal void Add(Delegate handler) { m_subscribers.Add(handler); }
    internal void Remove(Delegate handler) { m_subscribers.Remove(handler); }
    internal void Clear() { m_subscribers.Clear(); }
    internal int Count { get { return m_subscribers.Count; } }
    internal T[] Subscribers<T>() where T : Delegate { return m_subscribers.OfType<T>().ToArray(); }
}

/// <summary>What a subscription slot holds: the signal and the subscriber to take off it.</summary>
internal sealed class Subscription
{
    internal Signal Signal;
    internal Delegate Handler;
}

internal static unsafe class Native
{
    internal static void* Alloc(int size)
    {
        return NativeMemory.AllocZeroed((nuint)size);
    }

    /// <summary>How many blocks this thread has freed, so that a caller can see a free happen.</summary>
    [ThreadStatic] internal static long FreeCount;

    internal static void Free(void* p)
    {
        if (p == null) return;
        NativeMemory.Free(p);
        FreeCount++;
    }

    /// <summary>A zeroed block of T's size whose first 8 bytes hold a handle to state.</summary>
    internal static T* New<T>(object state) where T : unmanaged
    {
        return (T*)New(Math.Max(sizeof(T), 8), state);
    }

    internal static void* New(int size, object state)
    {
        var p = Alloc(size);
        Bind(p, state);
        return p;
    }

    /// <summary>Stores a handle to state in the first 8 bytes of p.</summary>
    internal static void Bind(void* p, object state)
    {
        *(long*)p = (long)GCHandle.ToIntPtr(GCHandle.Alloc(state));
        if (state is NativeObject o) o.Self = p;
    }

    /// <summary>The state behind p; null for a null pointer or an empty slot.</summary>
    internal static T Get<T>(void* p) where T : class
    {
        if (p == null || *(long*)p == 0) return null;
        return (T)GCHandle.FromIntPtr(new IntPtr(*(long*)p)).Target;
    }

    /// <summary>Frees the handle in the first 8 bytes of p and zeroes them.</summary>
    internal static void Unbind(void* p)
    {
        if (p == null || *(long*)p == 0) return;
        GCHandle.FromIntPtr(new IntPtr(*(long*)p)).Free();
        *(long*)p = 0;
    }

    internal static void Delete(void* p)
    {
        Unbind(p);
        Free(p);
    }

    internal static void AddReference(void* p)
    {
        Get<NativeObject>(p).RefCount++;
    }

    internal static void RemoveReference(void* p)
    {
        var o = Get<NativeObject>(p);
        if (o != null && --o.RefCount == 0)
        {
            o.Destroy();
            Delete(p);
        }
    }

    /// <summary>Subscribes handler to signal and keeps the subscription in the 8-byte slot.</summary>
    internal static void Connect(void* slot, Signal signal, Delegate handler)
    {
        signal.Add(handler);
        Bind(slot, new Subscription { Signal = signal, Handler = handler });
    }

    /// <summary>Takes the slot's subscriber off its signal; an empty slot is left alone.</summary>
    internal static void ReleaseSlot(void* slot)
    {
        var s = Get<Subscription>(slot);
        if (s == null) return;
        s.Signal.Remove(s.Handler);
        Unbind(slot);
    }

    /// <summary>Clears a signal embedded in a native block and frees its handle.</summary>
    internal static void DisposeSignal(void* signal)
    {
        Get<Signal>(signal)?.Clear();
        Unbind(signal);
    }
}
