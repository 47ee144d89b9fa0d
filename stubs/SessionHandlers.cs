// Stands in for the native engine SDK's file, setup, process and playback handlers, which are not
// available here; this is not its code. Each is a referenced object that the client owns and that
// raises its command signals on the client's signal sets with native data (strings as hkStringPtr,
// string lists as arrays of them, byte buffers, connection pointers); the server feed's commands
// at the end drive them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Havok.Vdb;

internal struct hkVdbFileHandler
{
    long opaque;
}

internal struct hkVdbProcessHandler
{
    long opaque;

    /// <summary>What a ProcessesUpdated signal reports about one process.</summary>
    internal enum Change : int
    {
        Registered,
        Updated,
        SelectionChanged,
    }
}

internal struct hkVdbPlaybackHandler
{
    long opaque;
}

/// <summary>The client's own info: a platform info (40 bytes) and nothing more.</summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct hkVdbClientInfo
{
    long opaque;
}

/// <summary>
/// The fields of hkVersionReporter.PlatformInfo, which starts hkVdbClientInfo and hkVdbServerInfo.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PlatformInfoFields
{
    internal hkStringPtr m_platform;
    internal int m_pointerSize;
    internal int m_littleEndian;
}

/// <summary>A playback position: state, direction, flags and frame.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct hkVdbPlaybackInfo
{
    internal int m_state;
    internal int m_direction;
    internal uint m_flags;
    internal long m_frame;
}

namespace Havok.Vdb
{
    /// <summary>The tweaker through which the setup handler writes server settings.</summary>
    internal struct NativeServerSettingsTweaker
    {
        long opaque;
    }

    /// <summary>The tweaker through which the process handler writes process options.</summary>
    internal struct NativeProcessOptionsTweaker
    {
        long opaque;
    }
}

// Command signal subscribers, as the handlers raise them.
internal unsafe delegate void FileReceivedSignalHandler(int tag, hkStringPtr* typeName, hkStringPtrArray* extensions, byte* data, int size);
internal unsafe delegate void SetupInfoUpdatedSignalHandler(hkVdbClientInfo* clientInfo, hkVdbServerInfo* serverInfo, uint* capabilities);
internal unsafe delegate void ServerSettingsUpdatedSignalHandler(hkStringPtrArray* settings, int valid);
internal unsafe delegate void ProcessesUpdatedSignalHandler(hkVdbProcessHandler.Change change, int tag, hkStringPtr* name, int selected);
internal unsafe delegate void PlaybackInfoUpdatedSignalHandler(hkVdbPlaybackInfo* previous, hkVdbPlaybackInfo* target, int frameEnded);
internal unsafe delegate void PlaybackSaveSignalHandler(hkVdbConnection* connection, int action, long startFrame, long endFrame);

internal static unsafe class SessionData
{
    /// <summary>A native copy of a string for the length of one raise.</summary>
    internal static hkStringPtr* NewString(string s)
    {
        var p = (hkStringPtr*)Native.Alloc(sizeof(hkStringPtr));
        *p = NativeString.New(s);
        return p;
    }

    internal static void FreeString(hkStringPtr* p)
    {
        NativeString.Free(p);
        Native.Free(p);
    }

    /// <summary>Frees an array of strings and the strings.</summary>
    internal static void FreeStrings(hkStringPtrArray* array)
    {
        var a = (NativeArray*)array;
        for (int i = 0; i < a->Size; i++) NativeString.Free((hkStringPtr*)a->Data + i);
        NativeArray.Delete(array);
    }
}

/// <summary>Hands each received file to FileReceived.</summary>
internal sealed unsafe class VdbFileHandler : NativeObject
{
    readonly VdbClientState m_client;

    internal VdbFileHandler(VdbClientState client) { m_client = client; }

    internal void Receive(int tag, string typeName, IList<string> extensions, byte[] data)
    {
        var name = SessionData.NewString(typeName);
        var exts = NativeArray.NewStrings(extensions);
        var buffer = (byte*)Native.Alloc(Math.Max(data.Length, 1));
        Marshal.Copy(data, 0, (IntPtr)buffer, data.Length);
        m_client.Raise<FileReceivedSignalHandler>(s => s.FileReceived, d => d(tag, name, exts, buffer, data.Length));
        Native.Free(buffer);
        SessionData.FreeStrings(exts);
        SessionData.FreeString(name);
    }
}

/// <summary>
/// Holds the client's and the server's info (made by their constructors, so both start as this
/// platform), the capabilities once the server reports them, and the server settings tweaker.
/// </summary>
internal sealed unsafe class VdbSetupHandler : NativeObject
{
    readonly VdbClientState m_client;
    internal readonly hkVdbClientInfo* ClientInfo = Module1.InitClientInfo((hkVdbClientInfo*)Native.Alloc(sizeof(hkVdbClientInfo)));
    internal readonly hkVdbServerInfo* ServerInfo = Module1.InitServerInfo((hkVdbServerInfo*)Native.Alloc(sizeof(hkVdbServerInfo)));
    internal readonly NativeServerSettingsTweaker* Tweaker = Native.New<NativeServerSettingsTweaker>(new NativeObject());
    uint* m_capabilities;

    internal VdbSetupHandler(VdbClientState client) { m_client = client; }

    internal void ReportServerInfo(string platform, int pointerSize, bool littleEndian)
    {
        var info = (PlatformInfoFields*)ServerInfo;
        NativeString.Free(&info->m_platform);
        info->m_platform = NativeString.New(platform);
        info->m_pointerSize = pointerSize;
        info->m_littleEndian = littleEndian ? 1 : 0;
        RaiseSetupInfo();
    }

    internal void ReportCapabilities(uint capabilities)
    {
        if (m_capabilities == null) m_capabilities = (uint*)Native.Alloc(sizeof(uint));
        *m_capabilities = capabilities;
        RaiseSetupInfo();
    }

    internal void ReportServerSettings(IList<string> settings, bool valid)
    {
        var array = NativeArray.NewStrings(settings);
        m_client.Raise<ServerSettingsUpdatedSignalHandler>(s => s.ServerSettingsUpdated, d => d(array, valid ? 1 : 0));
        SessionData.FreeStrings(array);
    }

    void RaiseSetupInfo()
    {
        m_client.Raise<SetupInfoUpdatedSignalHandler>(s => s.SetupInfoUpdated, d => d(ClientInfo, ServerInfo, m_capabilities));
    }

    internal override void Destroy()
    {
        Module1.hkStringPtr_destruct((hkStringPtr*)ClientInfo);
        Module1.hkStringPtr_destruct((hkStringPtr*)ServerInfo);
        Native.Free(ClientInfo);
        Native.Free(ServerInfo);
        Native.Free(m_capabilities);
        Native.RemoveReference(Tweaker);
    }
}

/// <summary>Knows the processes' names by tag and reports registrations, updates and selections.</summary>
internal sealed unsafe class VdbProcessHandler : NativeObject
{
    readonly VdbClientState m_client;
    readonly SortedDictionary<int, string> m_names = new SortedDictionary<int, string>();
    internal readonly NativeProcessOptionsTweaker* Tweaker = Native.New<NativeProcessOptionsTweaker>(new NativeObject());

    internal VdbProcessHandler(VdbClientState client) { m_client = client; }

    internal void Register(int tag, string name)
    {
        m_names[tag] = name;
        Report(hkVdbProcessHandler.Change.Registered, tag, false);
    }

    /// <summary>A process not registered yet is reported without a name.</summary>
    internal void Update(int tag) { Report(hkVdbProcessHandler.Change.Updated, tag, false); }

    internal void Select(int tag, bool selected) { Report(hkVdbProcessHandler.Change.SelectionChanged, tag, selected); }

    /// <summary>Reports every registered process as updated, so its options are read again.</summary>
    internal void ReportAll()
    {
        foreach (var tag in new List<int>(m_names.Keys)) Update(tag);
    }

    void Report(hkVdbProcessHandler.Change change, int tag, bool selected)
    {
        m_names.TryGetValue(tag, out var n);
        var name = SessionData.NewString(n);
        m_client.Raise<ProcessesUpdatedSignalHandler>(s => s.ProcessesUpdated, d => d(change, tag, name, selected ? 1 : 0));
        SessionData.FreeString(name);
    }

    internal override void Destroy()
    {
        Native.RemoveReference(Tweaker);
    }
}

/// <summary>
/// The playback position; each change is reported with the position before and after it.
/// </summary>
internal sealed unsafe class VdbPlaybackHandler : NativeObject
{
    readonly VdbClientState m_client;
    readonly hkVdbPlaybackInfo* m_info = (hkVdbPlaybackInfo*)Native.Alloc(sizeof(hkVdbPlaybackInfo));

    internal VdbPlaybackHandler(VdbClientState client) { m_client = client; }

    internal long Frame { get { return m_info->m_frame; } }

    internal void Change(int state, int direction, uint flags, long frame, bool frameEnded)
    {
        var previous = (hkVdbPlaybackInfo*)Native.Alloc(sizeof(hkVdbPlaybackInfo));
        *previous = *m_info;
        m_info->m_state = state;
        m_info->m_direction = direction;
        m_info->m_flags = flags;
        m_info->m_frame = frame;
        m_client.Raise<PlaybackInfoUpdatedSignalHandler>(s => s.PlaybackInfoUpdated, d => d(previous, m_info, frameEnded ? 1 : 0));
        Native.Free(previous);
    }

    internal void SetFrame(long frame) { Change(m_info->m_state, m_info->m_direction, m_info->m_flags, frame, false); }

    /// <summary>A save of a frame range of the active connection.</summary>
    internal void Save(int action, long startFrame, long endFrame)
    {
        var connection = m_client.GetConnection(hkVdbConnectionUse.Enum.ACTIVE);
        m_client.Raise<PlaybackSaveSignalHandler>(s => s.PlaybackSave, d => d(connection, action, startFrame, endFrame));
    }

    internal override void Destroy()
    {
        Native.Free(m_info);
    }
}

namespace Havok.Vdb
{
    internal static unsafe partial class NativeMethods
    {
        internal static hkVdbFileHandler* hkVdbClient_getFileHandler(hkVdbClient* client)
        {
            var c = VdbClientState.Of(client);
            return c.Handler<hkVdbFileHandler>(() => new VdbFileHandler(c));
        }

        internal static hkVdbSetupHandler* hkVdbClient_getSetupHandler(hkVdbClient* client)
        {
            var c = VdbClientState.Of(client);
            return c.Handler<hkVdbSetupHandler>(() => new VdbSetupHandler(c));
        }

        internal static hkVdbProcessHandler* hkVdbClient_getProcessHandler(hkVdbClient* client)
        {
            var c = VdbClientState.Of(client);
            return c.Handler<hkVdbProcessHandler>(() => new VdbProcessHandler(c));
        }

        internal static hkVdbPlaybackHandler* hkVdbClient_getPlaybackHandler(hkVdbClient* client)
        {
            var c = VdbClientState.Of(client);
            return c.Handler<hkVdbPlaybackHandler>(() => new VdbPlaybackHandler(c));
        }

        internal static NativeServerSettingsTweaker* hkVdbSetupHandler_getServerSettingsTweaker(hkVdbSetupHandler* handler) { return Native.Get<VdbSetupHandler>(handler).Tweaker; }

        internal static NativeProcessOptionsTweaker* hkVdbProcessHandler_getOptionsTweaker(hkVdbProcessHandler* handler) { return Native.Get<VdbProcessHandler>(handler).Tweaker; }

        internal static void hkVdbProcessHandler_reportProcesses(hkVdbProcessHandler* handler) { Native.Get<VdbProcessHandler>(handler).ReportAll(); }

        internal static long hkVdbPlaybackHandler_getCurrentFrame(hkVdbPlaybackHandler* handler) { return Native.Get<VdbPlaybackHandler>(handler).Frame; }

        internal static void hkVdbPlaybackHandler_setCurrentFrame(hkVdbPlaybackHandler* handler, long frame) { Native.Get<VdbPlaybackHandler>(handler).SetFrame(frame); }
    }
}

internal unsafe partial class Module1
{
    /// <summary>PlatformInfo's constructor: the platform this process runs on.</summary>
    internal static void hkVersionReporter_PlatformInfo_construct(hkVersionReporter.PlatformInfo* info)
    {
        var fields = (PlatformInfoFields*)info;
        fields->m_platform = NativeString.New(RuntimeInformation.RuntimeIdentifier);
        fields->m_pointerSize = IntPtr.Size;
        fields->m_littleEndian = BitConverter.IsLittleEndian ? 1 : 0;
    }
}

/// <summary>The server's file, setup, process and playback commands.</summary>
internal sealed unsafe partial class ServerFeed
{
    internal void SendFile(int tag, string typeName, IList<string> extensions, byte[] data)
    {
        Send(c => Files.Receive(tag, typeName, extensions, data));
    }

    internal void SendServerInfo(string platform, int pointerSize, bool littleEndian)
    {
        Send(c => Setup.ReportServerInfo(platform, pointerSize, littleEndian));
    }

    internal void SendCapabilities(uint capabilities)
    {
        Send(c => Setup.ReportCapabilities(capabilities));
    }

    internal void SendServerSettings(IList<string> settings, bool valid)
    {
        Send(c => Setup.ReportServerSettings(settings, valid));
    }

    internal void SendProcessRegistered(int tag, string name) { Send(c => Processes.Register(tag, name)); }

    internal void SendProcessUpdated(int tag) { Send(c => Processes.Update(tag)); }

    internal void SendProcessSelected(int tag, bool selected) { Send(c => Processes.Select(tag, selected)); }

    internal void SendPlaybackInfo(int state, int direction, uint flags, long frame, bool frameEnded)
    {
        Send(c => Playback.Change(state, direction, flags, frame, frameEnded));
    }

    internal void SendPlaybackSave(int action, long startFrame, long endFrame)
    {
        Send(c => Playback.Save(action, startFrame, endFrame));
    }

    VdbFileHandler Files { get { return Native.Get<VdbFileHandler>(NativeMethods.hkVdbClient_getFileHandler(m_client)); } }
    VdbSetupHandler Setup { get { return Native.Get<VdbSetupHandler>(NativeMethods.hkVdbClient_getSetupHandler(m_client)); } }
    VdbProcessHandler Processes { get { return Native.Get<VdbProcessHandler>(NativeMethods.hkVdbClient_getProcessHandler(m_client)); } }
    VdbPlaybackHandler Playback { get { return Native.Get<VdbPlaybackHandler>(NativeMethods.hkVdbClient_getPlaybackHandler(m_client)); } }
}
