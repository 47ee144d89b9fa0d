// Stands in for the native engine SDK, which is not available here; this is not its code.
// The engine's native types that the project holds only by pointer, and their layouts.

// Viewer client, memory and command types
internal struct hkVdbClient
{
    long opaque;
}
internal struct hkVdbConnection
{
    long opaque;
}
internal struct hkVdbNetworkConnection
{
    long opaque;
}
internal struct hkVdbPlaybackConnection
{
    long opaque;
}
internal struct hkVdbNoOpConnection
{
    long opaque;
}
internal struct hkVdbConnectionUse
{
    internal enum Enum : int
    {
        kPlayback,
        ACTIVE,
        ALL,
    }
}
internal struct hkVdbObjectHandler
{
    long opaque;
}
internal struct hkVdbFrame
{
    long opaque;
}
internal struct hkVdbFrameList
{
    long opaque;
}
internal struct hkVdbCmd
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
internal struct hkVdbCmdBlock
{
    long opaque;
}
internal struct hkVdbCmdSignalContext
{
    long opaque;
}
internal struct hkVdbTimerTask
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 352)]
internal struct hkVdbCmdSignals
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct SetupInfoUpdatedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct ServerSettingsUpdatedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct PlaybackInfoUpdatedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct PlaybackSaveSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct ProcessesUpdatedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct PerfStatsUpdatedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct MemStatsUpdatedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct FrameStatsUpdatedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct DisplayOptionsUpdatedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct GeometryCmdReceivedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct DisplayCmdReceivedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct FlushDisplaySignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct CameraCmdReceivedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct TextCmdReceivedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct ObjectTypeRegisteredSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct ObjectsCmdReceivedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct ConnectivityCmdReceivedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct ObjectCacheEntriesDisposedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct InternalObjectsCmdReceivedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct InternalObjectCacheEntriesDisposedSignal
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct FileReceivedSignal
    {
        long opaque;
    }
}
internal struct hkAsyncThreadPool
{
    long opaque;
}
internal struct hkTaskQueue
{
    long opaque;
}
internal struct hkMemoryRouter
{
    long opaque;
}
internal partial struct hkMemorySystem
{
}
internal struct hkReferencedObject
{
    long opaque;
}
internal struct hkMonitorStream
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
internal struct hkTransformf
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 48)]
internal struct hkRotationf
{
    long opaque;
}
internal struct hkStringPtr
{
    long opaque;
}
namespace hkReflect
{
    internal struct RecordVar
    {
        long opaque;
    }
}
namespace hkUtf8
{
    internal struct Utf8FromWide
    {
        long opaque;
    }
}

// Helper types that Module1 casts to: arrays, subscription slots, signal blocks
internal struct Utf8FromWideStorage
{
    long opaque;
}
internal struct ce
{
    internal struct cf
    {
        long opaque;
    }
    internal struct ia
    {
        long opaque;
    }
    internal struct ja
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct cc
{
    internal struct cd
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct ca
{
    internal struct cb
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct gw
{
    long opaque;
}
internal struct gs
{
    internal struct gt
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct hkObjectIdArray
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct hkUlongArray
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct hkUlongArrayBase
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct hkUlongArrayStorage
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct hkStringPtrArray
{
    long opaque;
}
internal struct bz
{
    internal struct hu
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct br
{
    internal struct hz
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bq
{
    internal struct hy
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bx
{
    internal struct ih
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bk
{
    internal struct iv
    {
        long opaque;
    }
    internal struct js
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bv
{
    internal struct iy
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bu
{
    internal struct ix
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bw
{
    internal struct iz
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bt
{
    internal struct iw
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bl
{
    internal struct jt
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bm
{
    internal struct jz
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bj
{
    internal struct ke
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
internal struct bi
{
    internal struct kd
    {
        long opaque;
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct Slot
    {
        long opaque;
    }
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct FlushDisplaySignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct FrameStatsUpdatedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct ServerSettingsUpdatedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct CameraCmdReceivedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct ConnectivityCmdReceivedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct DisplayCmdReceivedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct FileReceivedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct GeometryCmdReceivedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct ObjectCacheEntriesDisposedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct ObjectsCmdReceivedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct ProcessesUpdatedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct TextCmdReceivedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct DisplayOptionsUpdatedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct MemStatsUpdatedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct PerfStatsUpdatedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct PlaybackInfoUpdatedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct PlaybackSaveSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct SetupInfoUpdatedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct InternalObjectCacheEntriesDisposedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct InternalObjectsCmdReceivedSignalBlock
{
    long opaque;
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
internal struct ObjectTypeRegisteredSignalBlock
{
    long opaque;
}
