// Stands in for the native engine SDK's stats handler and its statistics data, which are not
// available here; this is not its code. The client's stats handler is a plain referenced object;
// the data the project reads keeps its layout: a timer tree node, memory-statistics entries in an
// array, and the frame statistics.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Havok.Vdb;

/// <summary>
/// One node of the native timer tree: name, type, packed ARGB colour, per-thread values and call
/// counts (float and uint arrays of the same size) and the child nodes (an array of pointers).
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct hkVdbTimerNode
{
    internal hkStringPtr m_name;
    internal int m_type;
    internal uint m_color;
    internal NativeArray m_values;
    internal NativeArray m_counts;
    internal NativeArray m_children;
}

/// <summary>The memory statistics: an array of 56-byte entries, seen by Module1 as hkMemoryStatisticsEntryArray.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct hkVdbMemStats
{
    long opaque;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct hkMemoryStatisticsEntryArray
{
    long opaque;
}

internal partial struct hkMemorySystem
{
    internal struct MemoryStatistics
    {
        [StructLayout(LayoutKind.Sequential, Size = 56)]
        internal struct Entry
        {
            internal hkStringPtr m_name;
            internal long m_allocated;
            internal long m_inUse;
            internal long m_peakInUse;
            internal long m_available;
            internal long m_totalAvailable;
            internal long m_largestBlock;
        }
    }
}

/// <summary>The frame statistics over the sample window, and the last step's time.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct hkVdbFrameStats
{
    internal ulong m_frameCount;
    internal ushort m_sampleWindowSize;
    internal double m_mean;
    internal double m_standardDeviation;
    internal double m_max;
    internal double m_min;
    internal double m_frameMean;
    internal double m_frameStandardDeviation;
    internal double m_frameMax;
    internal double m_frameMin;
    internal double m_stepMean;
    internal double m_stepStandardDeviation;
    internal double m_stepMax;
    internal double m_stepMin;
    internal double m_lastStepElapsedSeconds;
}

// Subscribers of the stats command signals, as the client raises them.
internal unsafe delegate void PerfStatsUpdatedHandler(hkVdbCmdSignalContext* context, hkVdbTimerNode* root);
internal unsafe delegate void MemStatsUpdatedHandler(hkVdbCmdSignalContext* context, hkVdbMemStats* stats);
internal unsafe delegate void FrameStatsUpdatedHandler(hkVdbCmdSignalContext* context, hkVdbFrameStats* stats);

/// <summary>A timer as the server sends it.</summary>
internal sealed class TimerData
{
    internal string Name;
    internal ITimerNode.NodeType Type;
    internal uint Color;
    internal float[] Values;
    internal uint[] Counts;
    internal TimerData[] Children;

    internal TimerData(string name, ITimerNode.NodeType type, uint color, float[] values, uint[] counts, params TimerData[] children)
    {
        Name = name; Type = type; Color = color; Values = values; Counts = counts; Children = children;
    }

    internal unsafe hkVdbTimerNode* ToNative()
    {
        var n = (hkVdbTimerNode*)Native.Alloc(sizeof(hkVdbTimerNode));
        n->m_name = NativeString.New(Name);
        n->m_type = (int)Type;
        n->m_color = Color;
        NativeArray.Resize(&n->m_values, Values.Length, sizeof(float));
        NativeArray.Resize(&n->m_counts, Counts.Length, sizeof(uint));
        NativeArray.Resize(&n->m_children, Children.Length, sizeof(IntPtr));
        for (int i = 0; i < Values.Length; i++) ((float*)n->m_values.Data)[i] = Values[i];
        for (int i = 0; i < Counts.Length; i++) ((uint*)n->m_counts.Data)[i] = Counts[i];
        for (int i = 0; i < Children.Length; i++) ((hkVdbTimerNode**)n->m_children.Data)[i] = Children[i].ToNative();
        return n;
    }

    internal static unsafe void Delete(hkVdbTimerNode* n)
    {
        for (int i = 0; i < n->m_children.Size; i++) Delete(((hkVdbTimerNode**)n->m_children.Data)[i]);
        NativeString.Free(&n->m_name);
        Native.Free(n->m_values.Data);
        Native.Free(n->m_counts.Data);
        Native.Free(n->m_children.Data);
        Native.Free(n);
    }
}

internal sealed unsafe partial class ServerFeed
{
    /// <summary>Queues a perf stats command: the timer tree under root.</summary>
    internal void SendPerfStats(TimerData root)
    {
        Send(c =>
        {
            var tree = root.ToNative();
            c.Raise<PerfStatsUpdatedHandler>(s => s.PerfStatsUpdated, d => d(c.Context, tree));
            TimerData.Delete(tree);
        });
    }

    /// <summary>
    /// Queues a memory stats command; each entry is a name and allocated, in use, peak in use,
    /// available, total available and largest block.
    /// </summary>
    internal void SendMemStats(params (string Name, long Allocated, long InUse, long PeakInUse, long Available, long TotalAvailable, long LargestBlock)[] entries)
    {
        Send(c =>
        {
            var stats = (hkVdbMemStats*)Native.Alloc(sizeof(hkVdbMemStats));
            NativeArray.Resize(stats, entries.Length, sizeof(hkMemorySystem.MemoryStatistics.Entry));
            var e = (hkMemorySystem.MemoryStatistics.Entry*)((NativeArray*)stats)->Data;
            for (int i = 0; i < entries.Length; i++)
            {
                var x = entries[i];
                e[i] = new hkMemorySystem.MemoryStatistics.Entry { m_name = NativeString.New(x.Name), m_allocated = x.Allocated, m_inUse = x.InUse, m_peakInUse = x.PeakInUse, m_available = x.Available, m_totalAvailable = x.TotalAvailable, m_largestBlock = x.LargestBlock };
            }
            c.Raise<MemStatsUpdatedHandler>(s => s.MemStatsUpdated, d => d(c.Context, stats));
            for (int i = 0; i < entries.Length; i++) Module1.DestroyMemoryStatisticsEntry(e + i, 0);
            NativeArray.Delete(stats);
        });
    }

    /// <summary>Queues a frame stats command carrying these figures.</summary>
    internal void SendFrameStats(hkVdbFrameStats figures)
    {
        Send(c =>
        {
            var stats = (hkVdbFrameStats*)Native.Alloc(sizeof(hkVdbFrameStats));
            *stats = figures;
            c.Raise<FrameStatsUpdatedHandler>(s => s.FrameStatsUpdated, d => d(c.Context, stats));
            Native.Free(stats);
        });
    }
}

namespace Havok.Vdb
{
    internal static unsafe partial class NativeMethods
    {
        /// <summary>The client's stats handler; the client holds one reference.</summary>
        internal static hkVdbStatsHandler* hkVdbClient_getStatsHandler(hkVdbClient* client)
        {
            return VdbClientState.Of(client).Handler<hkVdbStatsHandler>(() => new NativeObject());
        }
    }
}

internal unsafe partial class Module1
{
    internal static int hkMemoryStatisticsEntryArray_getSize(hkMemoryStatisticsEntryArray* stats) { return ((NativeArray*)stats)->Size; }
    internal static hkMemorySystem.MemoryStatistics.Entry* hkMemoryStatisticsEntryArray_getElement(hkMemoryStatisticsEntryArray* stats, int i) { return (hkMemorySystem.MemoryStatistics.Entry*)((NativeArray*)stats)->Data + i; }
}
