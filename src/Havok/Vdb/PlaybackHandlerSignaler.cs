/*
 * Forwards the native playback handler's two signals, playback-info updates and save start/stop,
 * to the managed PlaybackHandler. PlaybackHandlerSignaler_Construct fills a native block with a
 * handle to the owner and two connections whose callbacks capture the block's address. When a
 * signal fires, the callback copies the native values into fresh args and passes them to the
 * owner's On... method, finding the owner through that handle. DisposeImpl drops the native
 * references and then tears down the signaler: slots first, handle second, then the memory.
 */
#region Using Directives

using System;
using System.Runtime.InteropServices;

using static Havok.Vdb.NativeMethods;

#endregion

namespace Havok.Vdb
{
public delegate void PlaybackInfoUpdatedEventHandler(PlaybackHandler sender, PlaybackInfoUpdatedArgs e);
public delegate void PlaybackSaveEventHandler(PlaybackHandler sender, PlaybackSaveArgs e);

/// <summary>
/// The values below are the ones the native playback reports.
/// </summary>
public enum PlaybackState : int
{
  Paused = 0,
  Playing = 1,
}

public enum PlaybackDirection : int
{
  Forward = 0,
  Backward = 1,
}

/// <summary>
/// Values combine bit by bit: a native flags value of 0x3 casts to Recording | Looping, and 0x0
/// casts to None.
/// </summary>
[Flags]
public enum PlaybackFlags : uint
{
  None = 0x0,
  Recording = 0x1,
  Looping = 0x2,
}

public enum PlaybackSaveAction : int
{
  Start = 0,
  Stop = 1,
}

public sealed partial class PlaybackHandler
{
  /// <summary>
  /// The frame the native playback is at. Setting it moves the native playback, which reports the
  /// move through PlaybackInfoUpdated, even when the frame does not change.
  /// </summary>
  public unsafe long CurrentFrame
  {
    // Each read asks the native handler again, so nothing here holds a cached frame.
    get { return hkVdbPlaybackHandler_getCurrentFrame(m_playbackHandler); }
    set { hkVdbPlaybackHandler_setCurrentFrame(m_playbackHandler, value); }
  }

  #region Internal and Private Members

  /// <summary>
  /// Releases what the constructor took, in reverse: the playback handler and client references,
  /// then the signaler (unsubscribed, then its 88 bytes freed).
  /// </summary>
  private unsafe void DisposeImpl()
  {
    // Each release nulls its field, so a second DisposeImpl finds every field null and does
    // nothing.
    if (m_playbackHandler != null)
    {
      hkReferencedObject_removeReference((hkReferencedObject*)m_playbackHandler);
      m_playbackHandler = null;
    }
    if (m_client != null)
    {
      hkReferencedObject_removeReference((hkReferencedObject*)m_client);
      m_client = null;
    }
    if (m_signaler != null)
    {
      PlaybackHandlerSignaler_Dispose(m_signaler);
      // The 88 matches the struct's declared Size, which is the size the block is freed with.
      hkMemUtil_Free(m_signaler, 88);
      m_signaler = null;
    }
  }

  #endregion
}

/// <summary>
/// 88 bytes: a GCHandle to its PlaybackHandler, then the PlaybackInfoUpdated and PlaybackSave slots.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 88)]
internal struct PlaybackHandlerSignaler
{
  internal long m_owner;
  internal long m_playbackInfoUpdated;
  internal long m_playbackSave;
}

internal static unsafe partial class NativeMethods
{
  internal static PlaybackHandlerSignaler* PlaybackHandlerSignaler_Construct(PlaybackHandlerSignaler* mem, PlaybackHandler owner, hkVdbClient* client)
  {
    // The owner handle lives in the block's first slot, and both callbacks resolve the
    // PlaybackHandler through it with SignalerOwner. It must stay valid until both slots are
    // released.
    Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)&mem->m_owner), owner);
    var signals = CmdSignals.Of(VdbClientState.Of(client).Signals);
    // The lambdas capture the raw block pointer, so the block must stay at this address until
    // PlaybackHandlerSignaler_Dispose releases the slots.
    Native.Connect(&mem->m_playbackInfoUpdated, signals.PlaybackInfoUpdated, (PlaybackInfoUpdatedSignalHandler)((previous, target, frameEnded) =>
      PlaybackHandlerSignaler_PlaybackInfoUpdated(mem, previous, target, frameEnded)));
    Native.Connect(&mem->m_playbackSave, signals.PlaybackSave, (PlaybackSaveSignalHandler)((connection, action, startFrame, endFrame) =>
      PlaybackHandlerSignaler_PlaybackSave(mem, connection, action, startFrame, endFrame)));
    return mem;
  }

  internal static void PlaybackHandlerSignaler_Dispose(PlaybackHandlerSignaler* signaler)
  {
    // Both slots are released before the owner handle is freed, so a callback cannot run after its
    // handle is gone.
    Native.ReleaseSlot(&signaler->m_playbackInfoUpdated);
    Native.ReleaseSlot(&signaler->m_playbackSave);
    Module1.FreeGCHandle((GCHandleSlot*)&signaler->m_owner);
  }

  static void PlaybackHandlerSignaler_PlaybackInfoUpdated(PlaybackHandlerSignaler* signaler, hkVdbPlaybackInfo* previous, hkVdbPlaybackInfo* target, int frameEnded)
  {
    var args = new PlaybackInfoUpdatedArgs();
    // The enum casts do not check their input: a native state of 2 becomes an unnamed
    // PlaybackState value, and no exception is thrown.
    args._PreviousState = (PlaybackState)previous->m_state;
    args._TargetState = (PlaybackState)target->m_state;
    args._PreviousDirection = (PlaybackDirection)previous->m_direction;
    args._TargetDirection = (PlaybackDirection)target->m_direction;
    args._PreviousFlags = (PlaybackFlags)previous->m_flags;
    args._TargetFlags = (PlaybackFlags)target->m_flags;
    args._PreviousFrame = previous->m_frame;
    args._TargetFrame = target->m_frame;
    // Any nonzero value counts as true; for example, 1 and -1 both give FrameEnded = true.
    args._FrameEnded = frameEnded != 0;
    SignalerOwner<PlaybackHandler>(signaler).OnPlaybackInfoUpdated(args);
  }

  static void PlaybackHandlerSignaler_PlaybackSave(PlaybackHandlerSignaler* signaler, hkVdbConnection* connection, int action, long startFrame, long endFrame)
  {
    var args = new PlaybackSaveArgs();
    // A new connection info is built on each save signal, from the native connection pointer.
    args._Connection = Module1.CreateConnectionInfo(connection);
    args._Action = (PlaybackSaveAction)action;
    args._StartFrame = startFrame;
    args._EndFrame = endFrame;
    SignalerOwner<PlaybackHandler>(signaler).OnPlaybackSave(args);
  }
}
}
