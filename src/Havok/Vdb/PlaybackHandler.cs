#region Using Directives

using System;
using System.Net.Sockets;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using EventSet = System.Collections.Generic.List<System.WeakReference>;
using EventNode = System.Collections.Generic.LinkedListNode<System.WeakReference>;

using static Havok.Vdb.NativeMethods;

#endregion

namespace Havok.Vdb
{
/// <summary>
/// A container for the frame rates supported by the PlaybackHandler and all its derived interfaces.
/// </summary>
public sealed class PlaybackFrameRates
{
  /// <summary>
  /// The only time that hkVdbPlaybackInterface will be valid is if it was connected to a server.
  /// In such a case, this magic number tells us that we should defer our choice of time-scale to
  /// that of the server.
  /// </summary>
  public const double ServerFrameRate = 0.0;

  /// <summary>
  /// Play back roughly at 20 frames-per-second (50ms per frame).
  /// </summary>
  public const double TwentyFps = 20.0;
  /// <summary>
  /// Play back roughly at 30 frames-per-second (33.333ms per frame).
  /// </summary>
  public const double ThirtyFps = 30.0;
  /// <summary>
  /// Play back roughly at 60 frames-per-second (16.666ms per frame).
  /// </summary>
  public const double SixtyFps = 60.0;

  /// <summary>
  /// Play back at a clock divider frequency of 40 Hz (25ms per step).
  /// </summary>
  public const double FortyHertz = 40.0;
  /// <summary>
  /// Play back at a clock divider frequency of 60 Hz (16.666ms per step).
  /// </summary>
  public const double SixtyHertz = 60.0;
  /// <summary>
  /// Play back at a clock divider frequency of 120 Hz (8.333ms per step).
  /// </summary>
  public const double OneTwentyHertz = 120.0;

  /// <summary>
  /// Play back at the pace of 50 Meters-Per-Second (20ms per meter).
  /// </summary>
  public const double FiftyMpf = 50.0;
  /// <summary>
  /// Play back at the pace of 30 Meters-Per-Second (33.333ms per meter).
  /// </summary>
  public const double ThirtyMpf = 30.0;
  /// <summary>
  /// Play back at the pace of 15 Meters-Per-Second (66.666ms per meter).
  /// </summary>
  public const double FifteenMpf = 15.0;
}

/// <summary>
/// Provides the event arguments for PlaybackInfoUpdated.
/// </summary>
public sealed class PlaybackInfoUpdatedArgs
{
  internal PlaybackState _PreviousState;
  internal PlaybackState _TargetState;
  internal PlaybackDirection _PreviousDirection;
  internal PlaybackDirection _TargetDirection;
  internal PlaybackFlags _PreviousFlags;
  internal PlaybackFlags _TargetFlags;
  internal long _PreviousFrame;
  internal long _TargetFrame;
  internal bool _FrameEnded;

  public PlaybackState PreviousState { get { return _PreviousState; } }
  public PlaybackState TargetState { get { return _TargetState; } }
  public PlaybackDirection PreviousDirection { get { return _PreviousDirection; } }
  public PlaybackDirection TargetDirection { get { return _TargetDirection; } }
  public PlaybackFlags PreviousFlags { get { return _PreviousFlags; } }
  public PlaybackFlags TargetFlags { get { return _TargetFlags; } }
  public long PreviousFrame { get { return _PreviousFrame; } }
  public long TargetFrame { get { return _TargetFrame; } }

  /// <summary>
  /// The return is marshalled as a one-byte boolean for native callers.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public bool FlagWasSet(PlaybackFlags flag) { return ((_PreviousFlags & flag) == 0) && ((_TargetFlags & flag) != 0); }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool FlagWasCleared(PlaybackFlags flag) { return ((_PreviousFlags & flag) != 0) && ((_TargetFlags & flag) == 0); }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool FlagChanged(PlaybackFlags flag) { return ((_PreviousFlags & flag) != (_TargetFlags & flag)); }
}

/// <summary>
/// Provides the event arguments for PlaybackSave.
/// </summary>
public sealed class PlaybackSaveArgs
{
  internal ConnectionInfo _Connection;
  internal PlaybackSaveAction _Action;
  internal long _StartFrame;
  internal long _EndFrame;

  public ConnectionInfo Connection { get { return _Connection; } }
  public PlaybackSaveAction Action { get { return _Action; } }
  public long StartFrame { get { return _StartFrame; } }
  public long EndFrame { get { return _EndFrame; } }
}

/// <summary>
/// Same single-delegate pattern as the other event sources; not synchronized, so subscribing and
/// raising should happen on one thread.
/// </summary>
public class PlaybackInfoUpdatedEventSource
{
  private PlaybackInfoUpdatedEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(PlaybackHandler a1, PlaybackInfoUpdatedArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event PlaybackInfoUpdatedEventHandler Event
  {
    add    { m_delegate = (PlaybackInfoUpdatedEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (PlaybackInfoUpdatedEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public class PlaybackSaveEventSource
{
  private PlaybackSaveEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(PlaybackHandler a1, PlaybackSaveArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event PlaybackSaveEventHandler Event
  {
    add    { m_delegate = (PlaybackSaveEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (PlaybackSaveEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public sealed partial class PlaybackHandler : IDisposable
{
  /// <summary>
  /// Reports when some aspect of playback has changed (current state, direction, etc.).
  /// </summary>
  public readonly PlaybackInfoUpdatedEventSource PlaybackInfoUpdated;
  internal void OnPlaybackInfoUpdated(PlaybackInfoUpdatedArgs args)
  {
    PlaybackInfoUpdated.raise_Event(this, args);
  }

  /// <summary>
  /// Reports when a user applies a save command (outside of the current playback range) to the given instance.
  /// </summary>
  public readonly PlaybackSaveEventSource PlaybackSave;
  internal void OnPlaybackSave(PlaybackSaveArgs args)
  {
    PlaybackSave.raise_Event(this, args);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public unsafe bool IsPartial(long frame)
  {
    // Looks up the frame in the client's frame list by index.
    hkVdbFrame* frm = hkVdbFrameList_getFrame(hkVdbClient_getFrameList(m_client), frame);

    // A frame that is not in the list also counts as partial, so callers treat unknown frames as
    // incomplete.
    return (frm != null) ? (hkVdbFrame_isPartial(frm) != 0) : true;
  }

  /// <summary>
  /// Lets all frontends know that they can complete a clean, full update of data pertaining
  /// to a frame for as much data that they can possibly show at once.
  /// </summary>
  public void ResumeNormalFrameUpdates()
  {
    m_expensiveFrameUpdateSuspended = false;

    // Assigning the property to itself pushes the current frame through the setter again, so
    // frontends redo the full update that was suppressed.
    CurrentFrame = CurrentFrame;
  }

  /// <summary>
  /// Asks all frontends to only update small parts of their data models when the overall frame
  /// changes, that way we avoid a lot of slow color and tree computations while scrubbing.
  /// </summary>
  public void SuspendExpensiveFrameUpdates()
  {
    // Only sets the flag; nothing is refreshed until ResumeNormalFrameUpdates runs.
    m_expensiveFrameUpdateSuspended = true;
  }

  #region Internal and Private Members

  unsafe PlaybackHandlerSignaler* m_signaler;
  unsafe hkVdbClient* m_client;
  unsafe hkVdbPlaybackHandler* m_playbackHandler;

  bool m_expensiveFrameUpdateSuspended;

  internal unsafe PlaybackHandler(hkVdbClient* client)
  {
    this.PlaybackInfoUpdated = new PlaybackInfoUpdatedEventSource();
    this.PlaybackSave = new PlaybackSaveEventSource();
    m_client = client;

    m_playbackHandler = hkVdbClient_getPlaybackHandler(client);

    m_expensiveFrameUpdateSuspended = false;

    hkMonitorStream_AutoPause_AutoPause(hkMonitorStream_getInstance());

    // The signaler gets 88 bytes from the native allocator, and the free below must use the same
    // size.
    PlaybackHandlerSignaler* signaler = (PlaybackHandlerSignaler*)hkMemUtil_Allocate(88);
    bool constructed = false;
    PlaybackHandlerSignaler* result;
    try
    {
      result = (signaler != null) ? PlaybackHandlerSignaler_Construct(signaler, this, m_client) : null;
      constructed = true;
    }
    finally
    {
      // Frees the block only when construction threw; on success the signaler owns it.
      if (!constructed)
      {
        hkMemUtil_Free(signaler, 88);
      }
    }
    m_signaler = result;

    // Both the client and its playback handler are referenced, because this object keeps pointers
    // to both.
    hkReferencedObject_addReference((hkReferencedObject*)m_client);
    hkReferencedObject_addReference((hkReferencedObject*)m_playbackHandler);

    // The monitor stream was paused only while this constructor ran.
    hkMonitorStream_AutoPause_destruct(hkMonitorStream_getInstance());
  }

  private void Destroy()
  {
    DisposeImpl();
  }

  [HandleProcessCorruptedStateExceptions()]
  protected void Dispose(bool disposing)
  {
    if (disposing)
    {
      DisposeImpl();
    }
    else if (true)
    {
      try
      {
        DisposeImpl();
      }
      finally
      {
      }
    }
  }
  #endregion

  #region IDisposable Implementations

  public void Dispose()
  {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  #endregion
}
}
