// Stands in for the native engine SDK's object handler, which is not available here; this is not
// its code. The client's object handler keeps the ids it was sent: added objects are live until
// removed and stay in its cache until disposed. The feed's object commands raise the client's
// object signals with native id arrays.
using System;
using System.Collections.Generic;

internal enum hkVdbObjectsCmdType : int
{
    ADDED,
    UPDATED,
    REMOVED,
}

// Object signal subscribers, as the client raises them.
internal unsafe delegate void ObjectsCmdReceivedHandler(hkVdbObjectsCmdType type, hkObjectIdArray* ids, int tag);
internal unsafe delegate void ConnectivityCmdReceivedHandler(ulong fromId, hkObjectIdArray* toIds, int tag);
internal unsafe delegate void ObjectCacheEntriesDisposedHandler(hkObjectIdArray* ids);

internal sealed unsafe class VdbObjectHandler : NativeObject
{
    readonly CmdSignals m_signals;
    readonly ObjectsCmdReceivedHandler m_onObjects;
    readonly ObjectCacheEntriesDisposedHandler m_onDisposed;
    readonly HashSet<ulong> m_cached = new HashSet<ulong>();
    readonly HashSet<ulong> m_live = new HashSet<ulong>();

    internal bool TweaksUseActiveSnapshot;

    /// <summary>Subscribes to the client's object signals, ahead of any signaler.</summary>
    internal VdbObjectHandler(VdbClientState client)
    {
        m_signals = CmdSignals.Of(client.Signals);
        m_onObjects = OnObjectsCmd;
        m_onDisposed = OnDisposed;
        m_signals.ObjectsCmdReceived.Add(m_onObjects);
        m_signals.InternalObjectsCmdReceived.Add(m_onObjects);
        m_signals.ObjectCacheEntriesDisposed.Add(m_onDisposed);
        m_signals.InternalObjectCacheEntriesDisposed.Add(m_onDisposed);
    }

    internal static VdbObjectHandler Of(hkVdbObjectHandler* p) { return Native.Get<VdbObjectHandler>(p); }

    internal int LiveCount { get { return m_live.Count; } }
    internal int Count { get { return m_cached.Count; } }
    internal bool IsLive(ulong id) { return m_live.Contains(id); }

    void OnObjectsCmd(hkVdbObjectsCmdType type, hkObjectIdArray* ids, int tag)
    {
        var a = (NativeArray*)ids;
        for (int i = 0; i < a->Size; i++)
        {
            var id = ((ulong*)a->Data)[i];
            if (type == hkVdbObjectsCmdType.ADDED) { m_cached.Add(id); m_live.Add(id); }
            else if (type == hkVdbObjectsCmdType.REMOVED) m_live.Remove(id);
        }
    }

    void OnDisposed(hkObjectIdArray* ids)
    {
        var a = (NativeArray*)ids;
        for (int i = 0; i < a->Size; i++)
        {
            var id = ((ulong*)a->Data)[i];
            m_cached.Remove(id);
            m_live.Remove(id);
        }
    }

    internal override void Destroy()
    {
        m_signals.ObjectsCmdReceived.Remove(m_onObjects);
        m_signals.InternalObjectsCmdReceived.Remove(m_onObjects);
        m_signals.ObjectCacheEntriesDisposed.Remove(m_onDisposed);
        m_signals.InternalObjectCacheEntriesDisposed.Remove(m_onDisposed);
    }
}

internal static unsafe partial class VdbInterop
{
    internal static hkVdbObjectHandler* hkVdbClient_getObjectHandler(hkVdbClient* client)
    {
        var state = VdbClientState.Of(client);
        return state.Handler<hkVdbObjectHandler>(() => new VdbObjectHandler(state));
    }

    internal static int hkVdbObjectHandler_getLiveObjectCount(hkVdbObjectHandler* handler) { return VdbObjectHandler.Of(handler).LiveCount; }
    internal static int hkVdbObjectHandler_getObjectCount(hkVdbObjectHandler* handler) { return VdbObjectHandler.Of(handler).Count; }
    internal static int hkVdbObjectHandler_isObjectLive(hkVdbObjectHandler* handler, ulong id) { return VdbObjectHandler.Of(handler).IsLive(id) ? 1 : 0; }
    internal static int get_tweaksUseActiveSnapshot(hkVdbObjectHandler* handler) { return VdbObjectHandler.Of(handler).TweaksUseActiveSnapshot ? 1 : 0; }
}

/// <summary>
/// The server's object commands. Objects the server marks internal come through the client's
/// Internal* signals.
/// </summary>
internal sealed unsafe partial class ServerFeed
{
    internal void AddObjects(int tag, ulong[] ids, bool internalObjects = false) { SendObjects(hkVdbObjectsCmdType.ADDED, ids, tag, internalObjects); }
    internal void UpdateObjects(ulong[] ids, bool internalObjects = false) { SendObjects(hkVdbObjectsCmdType.UPDATED, ids, 0, internalObjects); }
    internal void RemoveObjects(ulong[] ids, bool internalObjects = false) { SendObjects(hkVdbObjectsCmdType.REMOVED, ids, 0, internalObjects); }

    internal void ConnectObjects(int tag, ulong fromId, ulong[] toIds)
    {
        Send(c =>
        {
            var a = NativeArray.NewUlongs(toIds);
            c.Raise<ConnectivityCmdReceivedHandler>(s => s.ConnectivityCmdReceived, d => d(fromId, a, tag));
            NativeArray.Delete(a);
        });
    }

    internal void DisposeObjects(ulong[] ids, bool internalObjects = false)
    {
        Send(c =>
        {
            var a = NativeArray.NewUlongs(ids);
            c.Raise<ObjectCacheEntriesDisposedHandler>(s => internalObjects ? s.InternalObjectCacheEntriesDisposed : s.ObjectCacheEntriesDisposed, d => d(a));
            NativeArray.Delete(a);
        });
    }

    /// <summary>Whether the client's object handler applies tweaks to the active snapshot.</summary>
    internal void SetTweaksUseActiveSnapshot(bool value)
    {
        VdbObjectHandler.Of(VdbInterop.hkVdbClient_getObjectHandler(m_client)).TweaksUseActiveSnapshot = value;
    }

    void SendObjects(hkVdbObjectsCmdType type, ulong[] ids, int tag, bool internalObjects)
    {
        Send(c =>
        {
            var a = NativeArray.NewUlongs(ids);
            c.Raise<ObjectsCmdReceivedHandler>(s => internalObjects ? s.InternalObjectsCmdReceived : s.ObjectsCmdReceived, d => d(type, a, tag));
            NativeArray.Delete(a);
        });
    }
}
