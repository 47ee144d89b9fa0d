// Stands in for the native engine SDK, which is not available here; this is not its code.
// The client's custom handler, progress reporter, display handler and text handler, their
// accessors on the client, and the feed commands that reach them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Havok.Vdb;

internal struct hkVdbCustomHandler
{
    long opaque;
}
internal struct hkVdbProgressReporter
{
    long opaque;
}
internal struct hkVdbDisplayHandler
{
    long opaque;
}

/// <summary>The display options as the display handler keeps them: up, bounds min and max, unit size.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct hkVdbDisplayOptions
{
    internal hkVector4f m_up;
    internal hkVector4f m_displayBoundsMin;
    internal hkVector4f m_displayBoundsMax;
    internal float m_unitSize;
}

/// <summary>A work estimate: how much of the work is done out of its total.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct hkVdbWorkEstimate
{
    internal long m_completed;
    internal long m_total;
}

// Signal subscribers, as the handlers raise them.
internal unsafe delegate void CustomCmdHandler(int protocol, ushort customType, byte* data, int size);
internal unsafe delegate void WorkEstimateHandler(hkVdbProgressReporter* reporter, hkVdbWorkEstimate* estimate);
internal unsafe delegate void DisplayOptionsUpdatedHandler(hkVdbCmdSignalContext* context, hkVdbDisplayOptions* options);

/// <summary>
/// The custom handler: a custom command of a registered protocol goes to its subscribers with
/// its payload in native memory; other protocols are dropped.
/// </summary>
internal sealed unsafe class NativeCustomHandler : NativeObject
{
    internal readonly HashSet<int> Protocols = new HashSet<int>();
    internal readonly Signal CustomCmdReceived = new Signal();

    internal static hkVdbCustomHandler* On(VdbClientState client) { return client.Handler<hkVdbCustomHandler>(() => new NativeCustomHandler()); }
    internal static NativeCustomHandler Of(VdbClientState client) { return Native.Get<NativeCustomHandler>(On(client)); }

    internal void RegisterProtocol(int protocol) { Protocols.Add(protocol); }

    internal void Receive(int protocol, ushort customType, byte[] payload)
    {
        if (!Protocols.Contains(protocol)) return;
        var data = (byte*)Native.Alloc(Math.Max(payload.Length, 1));
        Marshal.Copy(payload, 0, (IntPtr)data, payload.Length);
        foreach (var d in CustomCmdReceived.Subscribers<CustomCmdHandler>()) d(protocol, customType, data, payload.Length);
        Native.Free(data);
    }
}

/// <summary>The progress reporter: keeps its notify settings and its current estimate.</summary>
internal sealed unsafe class NativeProgressReporter : NativeObject
{
    internal float StartNotifyDelay;
    internal float StartNotifyCooldown;
    internal float NotifyFrequency;
    internal readonly hkVdbWorkEstimate* Estimate = (hkVdbWorkEstimate*)Native.Alloc(sizeof(hkVdbWorkEstimate));
    internal readonly Signal WorkEstimateUpdated = new Signal();

    internal static hkVdbProgressReporter* On(VdbClientState client) { return client.Handler<hkVdbProgressReporter>(() => new NativeProgressReporter()); }
    internal static NativeProgressReporter Of(VdbClientState client) { return Native.Get<NativeProgressReporter>(On(client)); }

    internal void Update(long completed, long total)
    {
        Estimate->m_completed = completed;
        Estimate->m_total = total;
        foreach (var d in WorkEstimateUpdated.Subscribers<WorkEstimateHandler>()) d((hkVdbProgressReporter*)Self, Estimate);
    }

    internal override void Destroy() { Native.Free(Estimate); }
}

/// <summary>The display handler: keeps the display options and signals them on the client's set.</summary>
internal sealed unsafe class NativeDisplayHandler : NativeObject
{
    internal readonly hkVdbDisplayOptions* Options = (hkVdbDisplayOptions*)Native.Alloc(sizeof(hkVdbDisplayOptions));

    internal static hkVdbDisplayHandler* On(VdbClientState client) { return client.Handler<hkVdbDisplayHandler>(() => new NativeDisplayHandler()); }
    internal static NativeDisplayHandler Of(VdbClientState client) { return Native.Get<NativeDisplayHandler>(On(client)); }

    internal void Set(VdbClientState client, Vector up, Aabb bounds, float unitSize)
    {
        Write(&Options->m_up, up);
        Write(&Options->m_displayBoundsMin, bounds.Min);
        Write(&Options->m_displayBoundsMax, bounds.Max);
        Options->m_unitSize = unitSize;
        var options = Options;
        client.Raise<DisplayOptionsUpdatedHandler>(s => s.DisplayOptionsUpdated, d => d(client.Context, options));
    }

    static void Write(hkVector4f* v, Vector value)
    {
        var f = (float*)v;
        f[0] = value.X; f[1] = value.Y; f[2] = value.Z; f[3] = value.W;
    }

    internal override void Destroy() { Native.Free(Options); }
}

internal static unsafe partial class Hkg
{
    internal static hkVdbCustomHandler* hkVdbClient_getCustomHandler(hkVdbClient* client) { return NativeCustomHandler.On(VdbClientState.Of(client)); }

    internal static hkVdbProgressReporter* hkVdbClient_getProgressReporter(hkVdbClient* client) { return NativeProgressReporter.On(VdbClientState.Of(client)); }
    internal static void hkVdbProgressReporter_setStartNotifyDelay(hkVdbProgressReporter* reporter, float seconds) { Native.Get<NativeProgressReporter>(reporter).StartNotifyDelay = seconds; }
    internal static void hkVdbProgressReporter_setStartNotifyCooldown(hkVdbProgressReporter* reporter, float seconds) { Native.Get<NativeProgressReporter>(reporter).StartNotifyCooldown = seconds; }
    internal static void hkVdbProgressReporter_setNotifyFrequency(hkVdbProgressReporter* reporter, float frequency) { Native.Get<NativeProgressReporter>(reporter).NotifyFrequency = frequency; }
}

internal static unsafe partial class VdbInterop
{
    internal static hkVdbDisplayHandler* hkVdbClient_getDisplayHandler(hkVdbClient* client) { return NativeDisplayHandler.On(VdbClientState.Of(client)); }

    internal static hkVdbTextHandler* hkVdbClient_getTextHandler(hkVdbClient* client) { return VdbClientState.Of(client).Handler<hkVdbTextHandler>(() => new NativeObject()); }
}

internal sealed unsafe partial class ServerFeed
{
    /// <summary>A custom command of this protocol and type, with its payload.</summary>
    internal void CustomCmd(int protocol, ushort customType, byte[] payload)
    {
        Send(c => NativeCustomHandler.Of(c).Receive(protocol, customType, payload));
    }

    /// <summary>A new estimate of the work in progress.</summary>
    internal void WorkEstimate(long completed, long total)
    {
        Send(c => NativeProgressReporter.Of(c).Update(completed, total));
    }

    internal void DisplayOptions(Vector up, Aabb bounds, float unitSize)
    {
        Send(c => NativeDisplayHandler.Of(c).Set(c, up, bounds, unitSize));
    }
}
