/*
 * Defines the argument types and event sources used to report performance, memory and frame
 * statistics from a StatsHandler to managed subscribers. Each event source keeps a single
 * multicast delegate that raise_Event invokes with the handler as sender, skipping the call when
 * nobody is subscribed. The args classes hold internal fields filled before raising and expose
 * them read-only, except the memory children list, which also has a public setter.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Windows;

using EventSet = System.Collections.Generic.List<System.WeakReference>;
using EventNode = System.Collections.Generic.LinkedListNode<System.WeakReference>;

#endregion

namespace Havok.Vdb
{
/// <summary>
/// Provides the event arguments for PerfStatsReceived.
/// </summary>
public sealed class PerfStatsReceivedEventArgs
{
  internal ITimerNode _RootTimerNode;

  public ITimerNode RootTimerNode { get { return _RootTimerNode; } }
}

/// <summary>
/// Provides the event arguments for MemStatsReceived.
/// </summary>
public sealed class MemStatsReceivedEventArgs
{
  internal IList<IMemoryNode> _Children;

  /// <summary>
  /// Because one args object is passed to every subscriber in turn, a list set here by one handler
  /// is what later handlers of the same raise read.
  /// </summary>
  public IList<IMemoryNode> Children { get { return _Children; } set { _Children = value; } }
}

/// <summary>
/// Provides the event arguments for FrameStatsReceived.
/// </summary>
public sealed class FrameStatsReceivedEventArgs
{
  /// <summary>
  /// Backs FrameCount; as a UInt64 it cannot be negative.
  /// </summary>
  internal UInt64 _Count;
  /// <summary>
  /// UInt16, so the window size ranges from 0 to 65535.
  /// </summary>
  internal UInt16 _SampleWindowSize;
  /// <summary>
  /// The four fields without a prefix, the Frame ones and the Step ones each form a mean, standard
  /// deviation, max and min group, exposed by matching properties without the underscore.
  /// </summary>
  internal Double _Mean;
  internal Double _StandardDeviation;
  internal Double _Max;
  internal Double _Min;
  internal Double _FrameMean;
  internal Double _FrameStandardDeviation;
  internal Double _FrameMax;
  internal Double _FrameMin;
  internal Double _StepMean;
  internal Double _StepStandardDeviation;
  internal Double _StepMax;
  internal Double _StepMin;
  /// <summary>
  /// The only single-value timing field; it belongs to none of the three groups.
  /// </summary>
  internal Double _LastStepElapsedSeconds;

  public UInt64 FrameCount                { get { return _Count; } }

  public UInt16 SampleWindowSize          { get { return _SampleWindowSize; } }

  public Double Mean                      { get { return _Mean; } }
  public Double StandardDeviation         { get { return _StandardDeviation; } }
  public Double Max                       { get { return _Max; } }
  public Double Min                       { get { return _Min; } }

  public Double FrameMean                 { get { return _FrameMean; } }
  public Double FrameStandardDeviation    { get { return _FrameStandardDeviation; } }
  public Double FrameMax                  { get { return _FrameMax; } }
  public Double FrameMin                  { get { return _FrameMin; } }

  public Double StepMean                  { get { return _StepMean; } }
  public Double StepStandardDeviation     { get { return _StepStandardDeviation; } }
  public Double StepMax                   { get { return _StepMax; } }
  public Double StepMin                   { get { return _StepMin; } }

  public Double LastStepElapsedSeconds    { get { return _LastStepElapsedSeconds; } }
}

public class PerfStatsReceivedEventSource
{
  private PerfStatsReceivedEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(StatsHandler a1, PerfStatsReceivedEventArgs a0)
  {
    // Raising with no subscribers is a no-op, so callers need not check HasListeners first.
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event PerfStatsReceivedEventHandler Event
  {
    // Combining a null delegate with a handler yields that handler, so the first subscription
    // needs no special case.
    add    { m_delegate = (PerfStatsReceivedEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (PerfStatsReceivedEventHandler)Delegate.Remove(m_delegate, value); }
  }

  /// <summary>
  /// True while at least one handler is attached; removing every handler resets the delegate to
  /// null.
  /// </summary>
  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public class MemStatsReceivedEventSource
{
  private MemStatsReceivedEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(StatsHandler a1, MemStatsReceivedEventArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event MemStatsReceivedEventHandler Event
  {
    add    { m_delegate = (MemStatsReceivedEventHandler)Delegate.Combine(m_delegate, value); }
    // Removing a handler that was never added leaves the delegate unchanged and does not throw.
    remove { m_delegate = (MemStatsReceivedEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public class FrameStatsReceivedEventSource
{
  private FrameStatsReceivedEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(StatsHandler a1, FrameStatsReceivedEventArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event FrameStatsReceivedEventHandler Event
  {
    add    { m_delegate = (FrameStatsReceivedEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (FrameStatsReceivedEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}
}
