// Stands in for the native engine SDK, which is not available here; this is not its code.
// The hk* base: allocation, reference counts, per-thread memory routers, the monitor stream,
// arrays, strings, vectors, transforms, packed colours and the destructors Module1 calls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Havok.Vdb;

/// <summary>A native array: data pointer, int size, int capacity.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct NativeArray
{
    internal void* Data;
    internal int Size;
    /// <summary>
    /// This stub keeps the capacity as a plain element count, while the engine's array packs flag
    /// bits into the top of this int, such as one marking data it must not free; this stub neither
    /// sets nor checks those bits.
    /// </summary>
    internal int Capacity;

    /// <summary>Resizes to n elements of elementSize bytes, keeping the first ones.</summary>
    internal static void Resize(void* array, int n, int elementSize)
    {
        var a = (NativeArray*)array;
        if (n > a->Capacity)
        {
            var data = Native.Alloc(n * elementSize);
            if (a->Data != null)
            {
                Buffer.MemoryCopy(a->Data, data, (long)n * elementSize, (long)a->Size * elementSize);
                Native.Free(a->Data);
            }
            a->Data = data;
            a->Capacity = n;
        }
        a->Size = n;
    }

    internal static hkObjectIdArray* NewUlongs(IList<ulong> values)
    {
        var a = (hkObjectIdArray*)Native.Alloc(sizeof(NativeArray));
        Resize(a, values.Count, sizeof(ulong));
        for (int i = 0; i < values.Count; i++) ((ulong*)((NativeArray*)a)->Data)[i] = values[i];
        return a;
    }

    /// <summary>An array of hkStringPtr (UTF-8, zero-terminated).</summary>
    internal static hkStringPtrArray* NewStrings(IList<string> values)
    {
        var a = (hkStringPtrArray*)Native.Alloc(sizeof(NativeArray));
        Resize(a, values.Count, sizeof(IntPtr));
        for (int i = 0; i < values.Count; i++) ((hkStringPtr*)((NativeArray*)a)->Data)[i] = NativeString.New(values[i]);
        return a;
    }

    /// <summary>Frees the array block and its data (not what the elements point to).</summary>
    internal static void Delete(void* array)
    {
        if (array == null) return;
        Native.Free(((NativeArray*)array)->Data);
        Native.Free(array);
    }
}

/// <summary>hkStringPtr: a pointer to a zero-terminated UTF-8 string.</summary>
internal static unsafe class NativeString
{
    internal static hkStringPtr New(string s)
    {
        var r = default(hkStringPtr);
        if (s != null)
        {
            var bytes = Encoding.UTF8.GetBytes(s);
            var p = (byte*)Native.Alloc(bytes.Length + 1);
            Marshal.Copy(bytes, 0, (IntPtr)p, bytes.Length);
            *(byte**)&r = p;
        }
        // This stub stores the bare address with no flag bits, while the engine's hkStringPtr
        // keeps an ownership flag in the low bit of the pointer; Read and Free here take the
        // stored value as the address itself.
        return r;
    }

    internal static string Read(hkStringPtr* s)
    {
        var p = *(sbyte**)s;
        return p == null ? null : Marshal.PtrToStringUTF8((IntPtr)p);
    }

    internal static void Free(hkStringPtr* s)
    {
        Native.Free(*(void**)s);
        *(void**)s = null;
    }
}

/// <summary>A per-thread memory router; the default memory system hands them out.</summary>
internal sealed class MemoryRouter : NativeObject { }

/// <summary>The default memory system; its router is what a thread falls back to.</summary>
internal sealed unsafe class MemorySystem : NativeObject
{
    internal static readonly hkMemorySystem* Instance = Native.New<hkMemorySystem>(new MemorySystem());
    internal readonly hkMemoryRouter* DefaultRouter = Native.New<hkMemoryRouter>(new MemoryRouter());

    [ThreadStatic] internal static IntPtr t_router;
}

/// <summary>The monitor stream; nothing is recorded here, so a pause only counts its open scopes.</summary>
internal sealed class MonitorStream : NativeObject
{
    internal static readonly unsafe hkMonitorStream* Instance = Native.New<hkMonitorStream>(new MonitorStream());

    internal int Pauses;
}

internal static unsafe partial class VdbInterop
{
    internal static void* hkMemory_bufAlloc(int size) { return Native.Alloc(size); }
    internal static void hkMemory_bufFree(void* p, int size) { Native.Free(p); }

    internal static void hkReferencedObject_addReference(hkReferencedObject* obj) { Native.AddReference(obj); }
    internal static void hkReferencedObject_removeReference(hkReferencedObject* obj) { Native.RemoveReference(obj); }

    internal static hkMemorySystem* hkDefaultMemory_instance() { return MemorySystem.Instance; }

    /// <summary>The calling thread's router: its own once set up, else the default one.</summary>
    internal static hkMemoryRouter* hkMemory_getMemoryRouter()
    {
        var r = (hkMemoryRouter*)MemorySystem.t_router;
        return r != null ? r : Native.Get<MemorySystem>(MemorySystem.Instance).DefaultRouter;
    }

    /// <summary>Gives the calling thread a router of its own, unless it already has one.</summary>
    internal static void hkMemory_setDefaultAllocatorForCurrentThread(hkMemorySystem* memory)
    {
        if (MemorySystem.t_router == IntPtr.Zero)
        {
            MemorySystem.t_router = (IntPtr)Native.New<hkMemoryRouter>(new MemoryRouter());
        }
    }

    /// <summary>Frees router and puts the calling thread back on memory's default router.</summary>
    internal static void hkMemory_setThreadLocalRouter(hkMemorySystem* memory, hkMemoryRouter* router)
    {
        if (router != Native.Get<MemorySystem>(memory).DefaultRouter)
        {
            Native.Delete(router);
        }
        MemorySystem.t_router = IntPtr.Zero;
    }
}

internal static unsafe partial class Hkg
{
    internal static void* vdbAlloc(int size) { return VdbInterop.hkMemory_bufAlloc(size); }
    internal static void vdbFree(void* p, int size) { VdbInterop.hkMemory_bufFree(p, size); }
    internal static void hkReferencedObject_addReference(hkReferencedObject* obj) { VdbInterop.hkReferencedObject_addReference(obj); }
    internal static void hkReferencedObject_removeReference(hkReferencedObject* obj) { VdbInterop.hkReferencedObject_removeReference(obj); }
}

namespace Havok.Vdb
{
    internal static unsafe partial class NativeMethods
    {
        internal static void* hkMemUtil_Allocate(int size) { return VdbInterop.hkMemory_bufAlloc(size); }
        internal static void hkMemUtil_Free(void* p, int size) { VdbInterop.hkMemory_bufFree(p, size); }
        internal static void hkReferencedObject_addReference(hkReferencedObject* obj) { VdbInterop.hkReferencedObject_addReference(obj); }
        internal static void hkReferencedObject_removeReference(hkReferencedObject* obj) { VdbInterop.hkReferencedObject_removeReference(obj); }

        internal static hkMonitorStream* hkMonitorStream_getInstance() { return MonitorStream.Instance; }
        internal static void hkMonitorStream_AutoPause_AutoPause(hkMonitorStream* stream) { Native.Get<MonitorStream>(stream).Pauses++; }
        internal static void hkMonitorStream_AutoPause_destruct(hkMonitorStream* stream) { Native.Get<MonitorStream>(stream).Pauses--; }
    }
}

internal unsafe partial class Module1
{
    // Sized frees of the deleting destructors; the array path frees the same way.
    internal static void hkVdbCmdBlock_free(void* p, int size) { VdbInterop.hkMemory_bufFree(p, size); }
    internal static void hkTransformf_free(void* p, int size) { VdbInterop.hkMemory_bufFree(p, size); }
    internal static void hkVdbCmdSignals_free(void* p, int size) { VdbInterop.hkMemory_bufFree(p, size); }
    internal static void hkUlongArrayStorage_free(void* p, int size) { VdbInterop.hkMemory_bufFree(p, size); }
    internal static void hkMemorySystem_MemoryStatistics_Entry_free(void* p, int size) { VdbInterop.hkMemory_bufFree(p, size); }
    internal static void delete(void* p, int size) { VdbInterop.hkMemory_bufFree(p, size); }

    // Destructors: a command block and a 16-byte block own their data buffer; a transform owns
    // nothing; a memory-statistics entry owns its name.
    internal static void hkVdbCmdBlock_destruct(hkVdbCmdBlock* block) { Native.Free(((NativeArray*)block)->Data); ((NativeArray*)block)->Data = null; }
    internal static void hkTransformf_destruct(hkTransformf* transform) { }
    internal static void hkUlongArrayStorage_destruct(hkUlongArrayStorage* block) { Native.Free(((NativeArray*)block)->Data); ((NativeArray*)block)->Data = null; }
    internal static void hkStringPtr_destruct(hkStringPtr* str) { NativeString.Free(str); }
    internal static void hkUtf8_Utf8FromWide_destruct(Utf8FromWideStorage* utf8) { NativeString.Free((hkStringPtr*)utf8); }

    // hkVector4f components; both names give the address of component i.
    internal static float* hkVector4f_getComponent(hkVector4f* v, int i) { return (float*)v + i; }
    internal static float* hkVector4f_getWritableComponent(hkVector4f* v, int i) { return hkVector4f_getComponent(v, i); }

    // hkTransformf: three rotation columns, then the translation.
    internal static hkVector4f* hkTransformf_getTranslation(hkTransformf* t) { return (hkVector4f*)((byte*)t + 48); }
    internal static hkRotationf* hkTransformf_getRotation(hkTransformf* t) { return (hkRotationf*)t; }

    // Packed ARGB colour channels.
    internal static byte hkColor_getAlpha(uint color) { return (byte)(color >> 24); }
    internal static byte hkColor_getRed(uint color) { return (byte)(color >> 16); }
    internal static byte hkColor_getGreen(uint color) { return (byte)(color >> 8); }
    internal static byte hkColor_getBlue(uint color) { return (byte)color; }
    internal static uint hkColor_fromArgb(byte a, byte r, byte g, byte b) { return (uint)a << 24 | (uint)r << 16 | (uint)g << 8 | b; }

    // Arrays of ids: hkUlongArray, hkUlongArrayBase and hkObjectIdArray are the same layout.
    internal static void hkUlongArray_setSize(hkUlongArray* array, int size) { NativeArray.Resize(array, size, sizeof(ulong)); }
    internal static int hkUlongArrayBase_getSize(hkUlongArrayBase* array) { return ((NativeArray*)array)->Size; }
    internal static ulong* hkUlongArrayBase_getElement(hkUlongArrayBase* array, int i) { return (ulong*)((NativeArray*)array)->Data + i; }
    internal static int hkObjectIdArray_getSize(hkObjectIdArray* array) { return hkUlongArrayBase_getSize((hkUlongArrayBase*)array); }
    internal static ulong* hkObjectIdArray_getElement(hkObjectIdArray* array, int i) { return hkUlongArrayBase_getElement((hkUlongArrayBase*)array, i); }

    internal static IList<string> ReadStringListInto(hkStringPtrArray* array, Havok.Vdb.Convert.Array.ReadStringList.__l2.HkStringToStringConverter convert)
    {
        var a = (NativeArray*)array;
        var list = new List<string>(a->Size);
        for (int i = 0; i < a->Size; i++) list.Add(NativeString.Read((hkStringPtr*)a->Data + i));
        return list;
    }

    // Subscription slots: every name releases the same way.
    internal static void bom(ce.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void bon(cc.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void boo(ca.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void bxp(gs.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void cch(bz.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void ccx(br.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void ccy(bq.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void cdj(bx.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void cer(bk.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void ceo(bv.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void cep(bu.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void cen(bw.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void ceq(bt.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void cge(bl.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void che(bm.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void cia(bj.Slot* slot) { Native.ReleaseSlot(slot); }
    internal static void cib(bi.Slot* slot) { Native.ReleaseSlot(slot); }

    // Embedded command signals of hkVdbCmdSignals.
    internal static void SetupInfoUpdatedSignalBlock_destruct(SetupInfoUpdatedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void ServerSettingsUpdatedSignalBlock_destruct(ServerSettingsUpdatedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void PlaybackInfoUpdatedSignalBlock_destruct(PlaybackInfoUpdatedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void PlaybackSaveSignalBlock_destruct(PlaybackSaveSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void ProcessesUpdatedSignalBlock_destruct(ProcessesUpdatedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void PerfStatsUpdatedSignalBlock_destruct(PerfStatsUpdatedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void MemStatsUpdatedSignalBlock_destruct(MemStatsUpdatedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void FrameStatsUpdatedSignalBlock_destruct(FrameStatsUpdatedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void DisplayOptionsUpdatedSignalBlock_destruct(DisplayOptionsUpdatedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void GeometryCmdReceivedSignalBlock_destruct(GeometryCmdReceivedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void DisplayCmdReceivedSignalBlock_destruct(DisplayCmdReceivedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void FlushDisplaySignalBlock_destruct(FlushDisplaySignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void CameraCmdReceivedSignalBlock_destruct(CameraCmdReceivedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void TextCmdReceivedSignalBlock_destruct(TextCmdReceivedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void ObjectTypeRegisteredSignalBlock_destruct(ObjectTypeRegisteredSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void ObjectsCmdReceivedSignalBlock_destruct(ObjectsCmdReceivedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void ConnectivityCmdReceivedSignalBlock_destruct(ConnectivityCmdReceivedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void ObjectCacheEntriesDisposedSignalBlock_destruct(ObjectCacheEntriesDisposedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void InternalObjectsCmdReceivedSignalBlock_destruct(InternalObjectsCmdReceivedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void InternalObjectCacheEntriesDisposedSignalBlock_destruct(InternalObjectCacheEntriesDisposedSignalBlock* signal) { Native.DisposeSignal(signal); }
    internal static void FileReceivedSignalBlock_destruct(FileReceivedSignalBlock* signal) { Native.DisposeSignal(signal); }

    /// <summary>Disposes the 21 embedded signals, then the set's own handle.</summary>
    internal static void hkVdbCmdSignals_destruct(hkVdbCmdSignals* signals)
    {
        var p = (byte*)signals;
        DisposeSetupInfoUpdatedSignal((hkVdbCmdSignals.SetupInfoUpdatedSignal*)(p + 16 * 1));
        DisposeServerSettingsUpdatedSignal((hkVdbCmdSignals.ServerSettingsUpdatedSignal*)(p + 16 * 2));
        DisposePlaybackInfoUpdatedSignal((hkVdbCmdSignals.PlaybackInfoUpdatedSignal*)(p + 16 * 3));
        DisposePlaybackSaveSignal((hkVdbCmdSignals.PlaybackSaveSignal*)(p + 16 * 4));
        DisposeProcessesUpdatedSignal((hkVdbCmdSignals.ProcessesUpdatedSignal*)(p + 16 * 5));
        DisposePerfStatsUpdatedSignal((hkVdbCmdSignals.PerfStatsUpdatedSignal*)(p + 16 * 6));
        DisposeMemStatsUpdatedSignal((hkVdbCmdSignals.MemStatsUpdatedSignal*)(p + 16 * 7));
        DisposeFrameStatsUpdatedSignal((hkVdbCmdSignals.FrameStatsUpdatedSignal*)(p + 16 * 8));
        DisposeDisplayOptionsUpdatedSignal((hkVdbCmdSignals.DisplayOptionsUpdatedSignal*)(p + 16 * 9));
        DisposeGeometryCmdReceivedSignal((hkVdbCmdSignals.GeometryCmdReceivedSignal*)(p + 16 * 10));
        DisposeDisplayCmdReceivedSignal((hkVdbCmdSignals.DisplayCmdReceivedSignal*)(p + 16 * 11));
        DisposeFlushDisplaySignal((hkVdbCmdSignals.FlushDisplaySignal*)(p + 16 * 12));
        DisposeCameraCmdReceivedSignal((hkVdbCmdSignals.CameraCmdReceivedSignal*)(p + 16 * 13));
        DisposeTextCmdReceivedSignal((hkVdbCmdSignals.TextCmdReceivedSignal*)(p + 16 * 14));
        DisposeObjectTypeRegisteredSignal((hkVdbCmdSignals.ObjectTypeRegisteredSignal*)(p + 16 * 15));
        DisposeObjectsCmdReceivedSignal((hkVdbCmdSignals.ObjectsCmdReceivedSignal*)(p + 16 * 16));
        DisposeConnectivityCmdReceivedSignal((hkVdbCmdSignals.ConnectivityCmdReceivedSignal*)(p + 16 * 17));
        DisposeObjectCacheEntriesDisposedSignal((hkVdbCmdSignals.ObjectCacheEntriesDisposedSignal*)(p + 16 * 18));
        DisposeInternalObjectsCmdReceivedSignal((hkVdbCmdSignals.InternalObjectsCmdReceivedSignal*)(p + 16 * 19));
        DisposeInternalObjectCacheEntriesDisposedSignal((hkVdbCmdSignals.InternalObjectCacheEntriesDisposedSignal*)(p + 16 * 20));
        DisposeFileReceivedSignal((hkVdbCmdSignals.FileReceivedSignal*)(p + 16 * 21));
        Native.Unbind(signals);
    }
}
