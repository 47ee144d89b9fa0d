#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Color = System.Windows.Media.Color;

using static Havok.Vdb.NativeMethods;

#endregion

namespace Havok.Vdb
{
public delegate void PerfStatsReceivedEventHandler(StatsHandler sender, PerfStatsReceivedEventArgs e);
public delegate void MemStatsReceivedEventHandler(StatsHandler sender, MemStatsReceivedEventArgs e);
public delegate void TimerNodeChangedEventHandler(StatsHandler sender, ITimerNode node);
public delegate void TimerNodesClearedEventHandler(StatsHandler sender);

/// <summary>
/// Raises the perf, memory and frame statistics the client receives. It keeps the last timer
/// tree until the client disconnects; a new tree keeps the Enabled of the nodes whose paths were
/// in the tree before, and their Color where the user set it.
/// </summary>
public sealed unsafe partial class StatsHandler : IDisposable
{
  #region Events

  public readonly PerfStatsReceivedEventSource PerfStatsReceived;
  public readonly MemStatsReceivedEventSource MemStatsReceived;
  public readonly FrameStatsReceivedEventSource FrameStatsReceived;

  /// <summary>
  /// Raised when a timer node's Enabled or Color changes.
  /// </summary>
  public event TimerNodeChangedEventHandler TimerNodeChanged;

  /// <summary>
  /// Raised when the client disconnects and the timer tree is dropped.
  /// </summary>
  public event TimerNodesClearedEventHandler TimerNodesCleared;

  internal void OnTimerNodeChanged(ITimerNode node)
  {
    if (TimerNodeChanged != null)
    {
      TimerNodeChanged(this, node);
    }
  }

  internal void OnTimerNodesCleared()
  {
    m_rootTimerNode = null;
    if (TimerNodesCleared != null)
    {
      TimerNodesCleared(this);
    }
  }

  #endregion

  #region Internal and Private Members

  StatsHandlerSignaler* m_signaler;
  hkVdbStatsHandler* m_statsHandler;
  internal TimerNode m_rootTimerNode;

  internal StatsHandler(hkVdbClient* client)
  {
    this.PerfStatsReceived = new PerfStatsReceivedEventSource();
    this.MemStatsReceived = new MemStatsReceivedEventSource();
    this.FrameStatsReceived = new FrameStatsReceivedEventSource();
    m_statsHandler = hkVdbClient_getStatsHandler(client);

    // Built in place in 40 bytes from the native allocator; freed on failure and on Dispose.
    StatsHandlerSignaler* signaler = (StatsHandlerSignaler*)hkMemUtil_Allocate(40);
    try
    {
      m_signaler = (signaler != null) ? StatsHandlerSignaler_Construct(signaler, this, client) : null;
    }
    catch
    {
      hkMemUtil_Free(signaler, 40);
      throw;
    }

    hkReferencedObject_addReference((hkReferencedObject*)m_statsHandler);
  }

  #endregion

  #region IDisposable Implementations

  public void Dispose()
  {
    if (m_statsHandler == null)
    {
      return;
    }
    hkReferencedObject_removeReference((hkReferencedObject*)m_statsHandler);
    m_statsHandler = null;
    if (m_signaler != null)
    {
      StatsHandlerSignaler_Dispose(m_signaler);
      hkMemUtil_Free(m_signaler, 40);
      m_signaler = null;
    }
    m_rootTimerNode = null;
  }

  #endregion
}

/// <summary>
/// A node of the timer tree. Path is the parent's path, "/", then the name; FindChild and
/// FindOrCreateChild take a path relative to this node.
/// </summary>
internal sealed unsafe class TimerNode : ITimerNode
{
  #region Internal and Private Members

  readonly StatsHandler m_owner;
  readonly string m_name;
  readonly string m_path;
  ITimerNode.NodeType m_type;
  float m_valueSum;
  uint m_countSum;
  uint m_totalChildCallCount;
  float[] m_threadData = new float[0];
  uint[] m_threadDataCount = new uint[0];
  ITimerNode.EnabledFlags m_enabled = ITimerNode.EnabledFlags.Default;
  /// <summary>
  /// Packed ARGB.
  /// </summary>
  uint m_color;
  /// <summary>
  /// Set once the user picks a colour; only then does it outlast the server's next tree.
  /// </summary>
  bool m_colorSet;
  readonly List<ITimerNode> m_children = new List<ITimerNode>();

  internal TimerNode(StatsHandler owner, TimerNode parent, string name)
  {
    m_owner = owner;
    m_name = name;
    m_path = (parent == null) ? name : parent.m_path + "/" + name;
  }

  /// <summary>
  /// Copies node and the tree below it; the sums are taken over the threads, and the child call
  /// count over every node below.
  /// </summary>
  internal TimerNode(StatsHandler owner, TimerNode parent, hkVdbTimerNode* node)
    : this(owner, parent, ReadStringPtr(&node->m_name))
  {
    m_type = (ITimerNode.NodeType)node->m_type;
    m_color = node->m_color;
    m_threadData = new float[node->m_values.Size];
    for (int i = 0; i < m_threadData.Length; i++)
    {
      m_threadData[i] = ((float*)node->m_values.Data)[i];
      m_valueSum += m_threadData[i];
    }
    m_threadDataCount = new uint[node->m_counts.Size];
    for (int i = 0; i < m_threadDataCount.Length; i++)
    {
      m_threadDataCount[i] = ((uint*)node->m_counts.Data)[i];
      m_countSum += m_threadDataCount[i];
    }
    for (int i = 0; i < node->m_children.Size; i++)
    {
      var child = new TimerNode(owner, this, ((hkVdbTimerNode**)node->m_children.Data)[i]);
      m_totalChildCallCount += child.m_countSum + child.m_totalChildCallCount;
      m_children.Add(child);
    }
  }

  /// <summary>
  /// Takes over Enabled and a colour the user set from previous, and below it from the children with the same
  /// names, when previous has this node's path; raises nothing.
  /// </summary>
  internal void KeepSettings(TimerNode previous)
  {
    if (previous == null || previous.m_path != m_path)
    {
      return;
    }
    m_enabled = previous.m_enabled;
    if (previous.m_colorSet)
    {
      m_color = previous.m_color;
      m_colorSet = true;
    }
    foreach (TimerNode child in m_children)
    {
      child.KeepSettings(previous.ChildNamed(child.m_name));
    }
  }

  TimerNode ChildNamed(string name)
  {
    foreach (TimerNode child in m_children)
    {
      if (child.m_name == name)
      {
        return child;
      }
    }
    return null;
  }

  #endregion

  #region ITimerNode Implementations

  public ITimerNode.NodeType Type { get { return m_type; } }
  public string Path { get { return m_path; } }
  public string Name { get { return m_name; } }
  public float ValueSum { get { return m_valueSum; } }
  public uint CountSum { get { return m_countSum; } }
  public uint TotalChildCallCount { get { return m_totalChildCallCount; } }
  public IReadOnlyList<float> ThreadData { get { return m_threadData; } }
  public IReadOnlyList<uint> ThreadDataCount { get { return m_threadDataCount; } }
  public IReadOnlyList<ITimerNode> Children { get { return m_children; } }

  public ITimerNode.EnabledFlags Enabled
  {
    get { return m_enabled; }
    set
    {
      if (value != m_enabled)
      {
        m_enabled = value;
        m_owner.OnTimerNodeChanged(this);
      }
    }
  }

  public Color Color
  {
    get { return Module1.ReadColor(m_color); }
    set
    {
      uint color = Module1.WriteColor(value);
      if (color != m_color)
      {
        m_color = color;
        m_colorSet = true;
        m_owner.OnTimerNodeChanged(this);
      }
    }
  }

  public ITimerNode FindChild(string pathToNode)
  {
    TimerNode node = this;
    foreach (var name in pathToNode.Split('/'))
    {
      node = node.ChildNamed(name);
      if (node == null)
      {
        return null;
      }
    }
    return node;
  }

  public ITimerNode FindOrCreateChild(string pathToNode)
  {
    TimerNode node = this;
    foreach (var name in pathToNode.Split('/'))
    {
      var child = node.ChildNamed(name);
      if (child == null)
      {
        child = new TimerNode(m_owner, node, name);
        node.m_children.Add(child);
      }
      node = child;
    }
    return node;
  }

  #endregion
}

/// <summary>
/// One memory-statistics entry: its name and figures, copied from the native entry.
/// </summary>
internal sealed unsafe class MemoryNode : IMemoryNode
{
  readonly string m_name;
  readonly long m_allocated;
  readonly long m_available;
  readonly long m_inUse;
  readonly long m_largestBlock;
  readonly long m_peakInUse;
  readonly long m_totalAvailable;

  internal MemoryNode(StatsHandler owner, hkMemorySystem.MemoryStatistics.Entry* entry)
  {
    m_name = ReadStringPtr(&entry->m_name);
    m_allocated = entry->m_allocated;
    m_available = entry->m_available;
    m_inUse = entry->m_inUse;
    m_largestBlock = entry->m_largestBlock;
    m_peakInUse = entry->m_peakInUse;
    m_totalAvailable = entry->m_totalAvailable;
  }

  public string Name { get { return m_name; } }
  public long Mem_Allocated { get { return m_allocated; } }
  public long Mem_Available { get { return m_available; } }
  public long Mem_InUse { get { return m_inUse; } }
  public long Mem_LargestBlock { get { return m_largestBlock; } }
  public long Mem_PeakInUse { get { return m_peakInUse; } }
  public long Mem_TotalAvailable { get { return m_totalAvailable; } }
}

/// <summary>
/// A GCHandle to the StatsHandler, then the subscription slots for
/// PerfStatsUpdated, MemStatsUpdated, FrameStatsUpdated and the client's Disconnected.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct StatsHandlerSignaler
{
  long opaque;
}

internal static unsafe partial class NativeMethods
{
  internal static StatsHandlerSignaler* StatsHandlerSignaler_Construct(StatsHandlerSignaler* mem, StatsHandler owner, hkVdbClient* client)
  {
    Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)mem), owner);
    var state = VdbClientState.Of(client);
    var signals = CmdSignals.Of(state.Signals);
    var slots = (byte*)mem;
    Native.Connect(slots + 8, signals.PerfStatsUpdated, new PerfStatsUpdatedHandler((context, root) => StatsHandlerSignaler_PerfStatsUpdated(mem, root)));
    Native.Connect(slots + 16, signals.MemStatsUpdated, new MemStatsUpdatedHandler((context, stats) => StatsHandlerSignaler_MemStatsUpdated(mem, stats)));
    Native.Connect(slots + 24, signals.FrameStatsUpdated, new FrameStatsUpdatedHandler((context, stats) => StatsHandlerSignaler_FrameStatsUpdated(mem, stats)));
    Native.Connect(slots + 32, state.Disconnected, new ConnectionChangedHandler((c, use, connection) => StatsHandlerSignaler_Disconnected(mem, use)));
    return mem;
  }

  internal static void StatsHandlerSignaler_Dispose(StatsHandlerSignaler* signaler)
  {
    var slots = (byte*)signaler;
    Native.ReleaseSlot(slots + 32);
    Native.ReleaseSlot(slots + 24);
    Native.ReleaseSlot(slots + 16);
    Native.ReleaseSlot(slots + 8);
    Module1.FreeGCHandle((GCHandleSlot*)signaler);
  }

  /// <summary>
  /// The tree is built only when PerfStatsReceived has listeners.
  /// </summary>
  internal static void StatsHandlerSignaler_PerfStatsUpdated(StatsHandlerSignaler* signaler, hkVdbTimerNode* root)
  {
    var target = SignalerOwner<StatsHandler>(signaler);
    if (target.PerfStatsReceived.HasListeners)
    {
      var tree = new TimerNode(target, null, root);
      tree.KeepSettings(target.m_rootTimerNode);
      target.m_rootTimerNode = tree;
      var args = new PerfStatsReceivedEventArgs();
      args._RootTimerNode = tree;
      target.PerfStatsReceived.raise_Event(target, args);
    }
  }

  internal static void StatsHandlerSignaler_MemStatsUpdated(StatsHandlerSignaler* signaler, hkVdbMemStats* stats)
  {
    var target = SignalerOwner<StatsHandler>(signaler);
    if (target.MemStatsReceived.HasListeners)
    {
      var args = new MemStatsReceivedEventArgs();
      Module1.FillMemoryChildren(target, args, stats);
      target.MemStatsReceived.raise_Event(target, args);
    }
  }

  internal static void StatsHandlerSignaler_FrameStatsUpdated(StatsHandlerSignaler* signaler, hkVdbFrameStats* stats)
  {
    var target = SignalerOwner<StatsHandler>(signaler);
    if (target.FrameStatsReceived.HasListeners)
    {
      var args = new FrameStatsReceivedEventArgs();
      args._Count = stats->m_frameCount;
      args._SampleWindowSize = stats->m_sampleWindowSize;
      args._Mean = stats->m_mean;
      args._StandardDeviation = stats->m_standardDeviation;
      args._Max = stats->m_max;
      args._Min = stats->m_min;
      args._FrameMean = stats->m_frameMean;
      args._FrameStandardDeviation = stats->m_frameStandardDeviation;
      args._FrameMax = stats->m_frameMax;
      args._FrameMin = stats->m_frameMin;
      args._StepMean = stats->m_stepMean;
      args._StepStandardDeviation = stats->m_stepStandardDeviation;
      args._StepMax = stats->m_stepMax;
      args._StepMin = stats->m_stepMin;
      args._LastStepElapsedSeconds = stats->m_lastStepElapsedSeconds;
      target.FrameStatsReceived.raise_Event(target, args);
    }
  }

  /// <summary>
  /// Only the ACTIVE use clears the timer tree.
  /// </summary>
  internal static void StatsHandlerSignaler_Disconnected(StatsHandlerSignaler* signaler, hkVdbConnectionUse.Enum use)
  {
    if (use == hkVdbConnectionUse.Enum.ACTIVE)
    {
      SignalerOwner<StatsHandler>(signaler).OnTimerNodesCleared();
    }
  }
}
}
