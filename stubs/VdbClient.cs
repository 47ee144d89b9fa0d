// Stands in for the native engine SDK's viewer client, which is not available here; this is not
// its code. It owns the command signals, connections by use, the frame list, the timer task and
// the handlers, and its step hands what its connection received to the signals.
using System;
using System.Collections.Generic;
using Havok.Vdb;

/// <summary>
/// hkVdbCmdSignals: a 352-byte block; its 21 command signals are 16-byte native signals at
/// 16 * (index + 1), in the order that Module1's Dispose*Signal functions list them.
/// </summary>
internal sealed unsafe class CmdSignals : NativeObject
{
    internal readonly Signal[] All = new Signal[21];

    internal Signal SetupInfoUpdated { get { return All[0]; } }
    internal Signal ServerSettingsUpdated { get { return All[1]; } }
    internal Signal PlaybackInfoUpdated { get { return All[2]; } }
    internal Signal PlaybackSave { get { return All[3]; } }
    internal Signal ProcessesUpdated { get { return All[4]; } }
    internal Signal PerfStatsUpdated { get { return All[5]; } }
    internal Signal MemStatsUpdated { get { return All[6]; } }
    internal Signal FrameStatsUpdated { get { return All[7]; } }
    internal Signal DisplayOptionsUpdated { get { return All[8]; } }
    internal Signal GeometryCmdReceived { get { return All[9]; } }
    internal Signal DisplayCmdReceived { get { return All[10]; } }
    internal Signal FlushDisplay { get { return All[11]; } }
    internal Signal CameraCmdReceived { get { return All[12]; } }
    internal Signal TextCmdReceived { get { return All[13]; } }
    internal Signal ObjectTypeRegistered { get { return All[14]; } }
    internal Signal ObjectsCmdReceived { get { return All[15]; } }
    internal Signal ConnectivityCmdReceived { get { return All[16]; } }
    internal Signal ObjectCacheEntriesDisposed { get { return All[17]; } }
    internal Signal InternalObjectsCmdReceived { get { return All[18]; } }
    internal Signal InternalObjectCacheEntriesDisposed { get { return All[19]; } }
    internal Signal FileReceived { get { return All[20]; } }

    internal static hkVdbCmdSignals* Create()
    {
        var state = new CmdSignals();
        var p = Native.New<hkVdbCmdSignals>(state);
        for (int i = 0; i < state.All.Length; i++)
        {
            state.All[i] = new Signal();
            Native.Bind((byte*)p + 16 * (i + 1), state.All[i]);
        }
        return p;
    }

    internal static CmdSignals Of(hkVdbCmdSignals* p) { return Native.Get<CmdSignals>(p); }
}

internal enum ConnectionKind { Network, File, NoOp }

/// <summary>
/// A connection; a no-op one wraps Next. Received holds what the server sent. Remote is the
/// remote end's address as a zero-terminated UTF-8 string (null without an address).
/// </summary>
internal sealed unsafe class VdbConnection : NativeObject
{
    internal ConnectionKind Kind;
    internal hkVdbConnection* Next;
    internal void* Remote;
    internal readonly Queue<Action<VdbClientState>> Received = new Queue<Action<VdbClientState>>();

    internal static hkVdbConnection* Create(ConnectionKind kind, string address, hkVdbConnection* next)
    {
        var remote = NativeString.New(address);
        return Native.New<hkVdbConnection>(new VdbConnection { Kind = kind, Next = next, Remote = *(void**)&remote });
    }

    internal static VdbConnection Of(hkVdbConnection* p) { return Native.Get<VdbConnection>(p); }

    /// <summary>p as T when this connection is of that kind, else null.</summary>
    internal static T* As<T>(hkVdbConnection* p, ConnectionKind kind) where T : unmanaged
    {
        return Of(p).Kind == kind ? (T*)p : null;
    }

    internal override void Destroy() { Native.Free(Remote); }
}

internal sealed class VdbFrame : NativeObject
{
    internal long Number;
    internal long StartTime;
    internal long Duration;
    internal bool Partial;
}

internal sealed unsafe class VdbFrameList : NativeObject
{
    internal readonly List<IntPtr> Frames = new List<IntPtr>();

    internal hkVdbFrame* Get(long frame)
    {
        return frame >= 0 && frame < Frames.Count ? (hkVdbFrame*)Frames[(int)frame] : null;
    }

    internal override void Destroy()
    {
        foreach (var f in Frames) Native.Delete((void*)f);
    }
}

/// <summary>The client's timer task: the signal sets that hear each step besides the client's own.</summary>
internal sealed class VdbTimerTask : NativeObject
{
    internal readonly List<IntPtr> SignalSets = new List<IntPtr>();
}

// Connection signal subscribers, as the client raises them.
internal unsafe delegate void ConnectionChangingHandler(hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection, hkVdbSignalResult* result);
internal unsafe delegate void ConnectionChangedHandler(hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection);
internal unsafe delegate void FrameCompletedHandler(hkVdbCmdSignalContext* context, hkVdbFrame* frame, hkVdbCmd* cmd);

internal sealed unsafe class VdbClientState : NativeObject
{
    internal readonly hkVdbCmdSignals* Signals = CmdSignals.Create();
    internal readonly hkVdbFrameList* FrameList = Native.New<hkVdbFrameList>(new VdbFrameList());
    internal readonly hkVdbTimerTask* TimerTask = Native.New<hkVdbTimerTask>(new VdbTimerTask());
    internal readonly hkVdbCmdSignalContext* Context = Native.New<hkVdbCmdSignalContext>(new NativeObject());
    internal readonly Dictionary<hkVdbConnectionUse.Enum, IntPtr> Connections = new Dictionary<hkVdbConnectionUse.Enum, IntPtr>();
    internal FrameState FrameState = FrameState.NotStarted;

    internal readonly Signal Connecting = new Signal();
    internal readonly Signal Connected = new Signal();
    internal readonly Signal Disconnecting = new Signal();
    internal readonly Signal Disconnected = new Signal();
    internal readonly Signal FrameCompleted = new Signal();

    /// <summary>Server discovery: listens for advertisements on this port at this interval.</summary>
    internal bool DiscoveryEnabled;
    internal ushort DiscoveryPort;
    internal float DiscoveryIntervalMs;

    /// <summary>The handlers the client owns, made on first request, by native type.</summary>
    readonly Dictionary<Type, IntPtr> m_handlers = new Dictionary<Type, IntPtr>();

    internal static hkVdbClient* Create() { return Native.New<hkVdbClient>(new VdbClientState()); }

    internal static VdbClientState Of(hkVdbClient* p) { return Native.Get<VdbClientState>(p); }

    internal VdbFrameList Frames { get { return Native.Get<VdbFrameList>(FrameList); } }

    /// <summary>The client's handler of native type T; make builds its state the first time.</summary>
    internal T* Handler<T>(Func<NativeObject> make) where T : unmanaged
    {
        if (!m_handlers.TryGetValue(typeof(T), out var p))
        {
            p = (IntPtr)Native.New<T>(make());
            m_handlers[typeof(T)] = p;
        }
        return (T*)p;
    }

    internal hkVdbConnection* GetConnection(hkVdbConnectionUse.Enum use)
    {
        if (use == hkVdbConnectionUse.Enum.ALL)
        {
            foreach (var c in Connections.Values) return (hkVdbConnection*)c;
            return null;
        }
        return Connections.TryGetValue(use, out var p) ? (hkVdbConnection*)p : null;
    }

    /// <summary>Raises a command signal on the client's set and on each set of the timer task.</summary>
    internal void Raise<T>(Func<CmdSignals, Signal> pick, Action<T> invoke) where T : Delegate
    {
        var sets = new List<IntPtr> { (IntPtr)Signals };
        sets.AddRange(Native.Get<VdbTimerTask>(TimerTask).SignalSets);
        foreach (var set in sets)
        {
            foreach (var d in pick(CmdSignals.Of((hkVdbCmdSignals*)set)).Subscribers<T>()) invoke(d);
        }
    }

    internal void Connect(hkVdbConnectionUse.Enum use, hkVdbConnection* connection)
    {
        var self = (hkVdbClient*)Self;
        var result = Native.New<hkVdbSignalResult>(new NativeObject());
        foreach (var d in Connecting.Subscribers<ConnectionChangingHandler>()) d(self, use, connection, result);
        Native.Delete(result);
        Connections[use] = (IntPtr)connection;
        foreach (var d in Connected.Subscribers<ConnectionChangedHandler>()) d(self, use, connection);
    }

    internal void Disconnect(hkVdbConnectionUse.Enum use)
    {
        var self = (hkVdbClient*)Self;
        var connection = GetConnection(use);
        if (connection == null) return;
        var result = Native.New<hkVdbSignalResult>(new NativeObject());
        foreach (var d in Disconnecting.Subscribers<ConnectionChangingHandler>()) d(self, use, connection, result);
        Native.Delete(result);
        Connections.Remove(use);
        foreach (var d in Disconnected.Subscribers<ConnectionChangedHandler>()) d(self, use, connection);
    }

    /// <summary>
    /// Runs what the active connection received, in order. A completed frame starts the next
    /// step at NotStarted; the first command of a frame makes it Started.
    /// </summary>
    internal FrameState Step(float timeout)
    {
        if (FrameState == FrameState.Completed) FrameState = FrameState.NotStarted;
        var connection = VdbConnection.Of(GetConnection(hkVdbConnectionUse.Enum.ACTIVE));
        while (connection != null && connection.Received.Count > 0)
        {
            if (FrameState != FrameState.Started) FrameState = FrameState.Started;
            connection.Received.Dequeue()(this);
        }
        return FrameState;
    }

    /// <summary>Ends the current frame: the frame list grows and FrameCompleted carries the frame.</summary>
    internal void CompleteFrame(long startTime, long duration, bool partial)
    {
        var frames = Frames;
        var frame = Native.New<hkVdbFrame>(new VdbFrame { Number = frames.Frames.Count, StartTime = startTime, Duration = duration, Partial = partial });
        frames.Frames.Add((IntPtr)frame);
        FrameState = FrameState.Completed;
        foreach (var d in FrameCompleted.Subscribers<FrameCompletedHandler>()) d(Context, frame, null);
    }

    internal override void Destroy()
    {
        foreach (var use in new List<hkVdbConnectionUse.Enum>(Connections.Keys)) Disconnect(use);
        foreach (var h in m_handlers.Values) Native.RemoveReference((void*)h);
        Native.RemoveReference(FrameList);
        Native.RemoveReference(TimerTask);
        Native.Delete(Context);
        Module1.DestroyCmdSignals(Signals, 1);
    }
}

/// <summary>
/// Plays the server's part, which is not rebuilt: attaches a network or a file connection to a
/// client and queues commands and frame ends for the client's next step. It computes nothing for
/// the project; each area adds the commands it sends in its own partial file.
/// </summary>
internal sealed unsafe partial class ServerFeed
{
    readonly hkVdbClient* m_client;
    hkVdbConnection* m_connection;

    internal ServerFeed(hkVdbClient* client) { m_client = client; }

    internal VdbClientState Client { get { return VdbClientState.Of(m_client); } }

    /// <summary>
    /// Attaches a connection of this kind as the active one; the playback use sees it through a
    /// no-op wrapper.
    /// </summary>
    internal void Attach(ConnectionKind kind, string address)
    {
        m_connection = VdbConnection.Create(kind, address, null);
        Client.Connect(hkVdbConnectionUse.Enum.ACTIVE, m_connection);
        Client.Connect(hkVdbConnectionUse.Enum.kPlayback, VdbConnection.Create(ConnectionKind.NoOp, address, m_connection));
    }

    internal void Detach()
    {
        var playback = Client.GetConnection(hkVdbConnectionUse.Enum.kPlayback);
        Client.Disconnect(hkVdbConnectionUse.Enum.kPlayback);
        Client.Disconnect(hkVdbConnectionUse.Enum.ACTIVE);
        Native.RemoveReference(playback);
        Native.RemoveReference(m_connection);
        m_connection = null;
    }

    /// <summary>Queues a command for the client's next step.</summary>
    internal void Send(Action<VdbClientState> command)
    {
        VdbConnection.Of(m_connection).Received.Enqueue(command);
    }

    internal void EndFrame(long startTime, long duration, bool partial = false)
    {
        Send(c => c.CompleteFrame(startTime, duration, partial));
    }
}

internal static unsafe partial class VdbInterop
{
    /// <summary>Creates a native client; the caller holds its one reference.</summary>
    internal static hkVdbClient* hkVdbClient_create() { return VdbClientState.Create(); }

    internal static int get_frameState(hkVdbClient* client) { return (int)VdbClientState.Of(client).FrameState; }

    internal static hkVdbConnection* get_connection(hkVdbClient* client, hkVdbConnectionUse.Enum use) { return Hkg.hkVdbClient_getConnection(client, use); }

    internal static int hkVdbClient_step(hkVdbClient* client, float timeout) { return (int)VdbClientState.Of(client).Step(timeout); }

    internal static void hkVdbClient_enableServerDiscovery(hkVdbClient* client, ushort port, float intervalMs)
    {
        var state = VdbClientState.Of(client);
        state.DiscoveryEnabled = true;
        state.DiscoveryPort = port;
        state.DiscoveryIntervalMs = intervalMs;
    }

    internal static hkVdbNetworkConnection* downcast_to_hkVdbNetworkConnection(hkVdbConnection* connection) { return VdbConnection.As<hkVdbNetworkConnection>(connection, ConnectionKind.Network); }
    internal static hkVdbPlaybackConnection* downcast_to_hkVdbPlaybackConnection(hkVdbConnection* connection) { return VdbConnection.As<hkVdbPlaybackConnection>(connection, ConnectionKind.File); }
    internal static hkVdbNoOpConnection* downcast_to_hkVdbNoOpConnection(hkVdbConnection* connection) { return VdbConnection.As<hkVdbNoOpConnection>(connection, ConnectionKind.NoOp); }

    internal static hkVdbConnection* get_next(hkVdbNoOpConnection* connection) { return VdbConnection.Of((hkVdbConnection*)connection).Next; }
}

internal static unsafe partial class Hkg
{
    internal static hkVdbConnection* hkVdbClient_getConnection(hkVdbClient* client, hkVdbConnectionUse.Enum use) { return VdbClientState.Of(client).GetConnection(use); }

    internal static hkVdbTimerTask* hkVdbClient_getTimerTask(hkVdbClient* client) { return VdbClientState.Of(client).TimerTask; }

    internal static void* hkVdbConnection_getRemote(hkVdbConnection* connection) { return VdbConnection.Of(connection).Remote; }

    internal static void hkVdbTimerTask_addSignalSet(hkVdbTimerTask* task, hkVdbCmdSignals* signals) { Native.Get<VdbTimerTask>(task).SignalSets.Add((IntPtr)signals); }

    internal static void hkVdbTimerTask_removeSignalSet(hkVdbTimerTask* task, hkVdbCmdSignals* signals) { Native.Get<VdbTimerTask>(task).SignalSets.Remove((IntPtr)signals); }
}

namespace Havok.Vdb
{
    internal static unsafe partial class NativeMethods
    {
        internal static hkVdbFrameList* hkVdbClient_getFrameList(hkVdbClient* client) { return VdbClientState.Of(client).FrameList; }

        internal static hkVdbFrame* hkVdbFrameList_getFrame(hkVdbFrameList* frameList, long frame) { return Native.Get<VdbFrameList>(frameList).Get(frame); }

        internal static int hkVdbFrame_isPartial(hkVdbFrame* frame) { return Native.Get<VdbFrame>(frame).Partial ? 1 : 0; }
    }
}

internal unsafe partial class Module1
{
    internal static long hkVdbFrame_getFrameNumber(hkVdbFrame* frame) { return Native.Get<VdbFrame>(frame).Number; }
    internal static long hkVdbFrame_getStartTime(hkVdbFrame* frame) { return Native.Get<VdbFrame>(frame).StartTime; }
    internal static long hkVdbFrame_getDuration(hkVdbFrame* frame) { return Native.Get<VdbFrame>(frame).Duration; }
}
