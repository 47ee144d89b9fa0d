/*
 * Forwards the client's DisplayOptionsUpdated command signal to managed listeners. A
 * DisplayHandler builds a 104-byte native signaler whose handle at offset 0 points back to the
 * handler. When the signal fires, the static callback reads the up vector, display bounds and unit
 * size into a DisplayOptionsImpl, wraps it in DisplayOptionsSetEventArgs and raises
 * DisplayOptionsSet on the handler. The handler also holds a reference on the client's native
 * display handler. Dispose releases the signaler first, then that reference, and nulls both
 * fields, so a repeated call does nothing.
 */
#region Using Directives

using System;
using Havok.Vdb;

#endregion

namespace Havok.Vdb
{
public class DisplayOptionsSetEventSource
{
  /// <summary>
  /// Null means no listeners, and HasListeners reports exactly this.
  /// </summary>
  private DisplayOptionsSetEventHandler m_delegate = null;

  public void raise_Event(DisplayHandler a1, DisplayOptionsSetEventArgs a0)
  {
    // Raising with no listeners does nothing.
    if (m_delegate != null)
    {
      m_delegate(a1, a0);
    }
  }

  public event DisplayOptionsSetEventHandler Event
  {
    // Combine and Remove return new delegates. Removing the last handler sets the field back to
    // null, and removing one that was never added leaves it unchanged.
    add    { m_delegate = (DisplayOptionsSetEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (DisplayOptionsSetEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public sealed class DisplayOptionsSetEventArgs
{
  internal DisplayOptions _DisplayOptions;

  public DisplayOptions DisplayOptions { get { return _DisplayOptions; } }
}

/// <summary>
/// The display options the server set, read from the native display options.
/// </summary>
internal sealed class DisplayOptionsImpl : DisplayOptions
{
  public Vector Up { get; set; }
  public float UnitSize { get; set; }
  public Aabb DisplayBounds { get; set; }
}

public sealed partial class DisplayHandler : IDisposable
{
  #region Events

  public readonly DisplayOptionsSetEventSource DisplayOptionsSet;
  internal void OnDisplayOptionsSet(DisplayOptionsSetEventArgs args)
  {
    DisplayOptionsSet.raise_Event(this, args);
  }

  #endregion

  #region Internal and Private Members

  unsafe DisplayHandlerSignaler* m_signaler;
  unsafe hkVdbDisplayHandler* m_displayHandler;

  internal unsafe DisplayHandler(hkVdbClient* client)
  {
    // The event source is created before the signaler exists, because every callback ends in
    // OnDisplayOptionsSet, which raises on this field.
    this.DisplayOptionsSet = new DisplayOptionsSetEventSource();
    m_displayHandler = VdbInterop.hkVdbClient_getDisplayHandler(client);

    // The signaler is built in place in 104 bytes from the native allocator; the same size must
    // be passed when freeing it.
    DisplayHandlerSignaler* signaler = (DisplayHandlerSignaler*)VdbInterop.hkMemory_bufAlloc(104);
    // If the allocation returns null, m_signaler stays null. The handler then never raises
    // DisplayOptionsSet, and Dispose skips the signaler.
    if (signaler != null)
    {
      try
      {
        m_signaler = VdbInterop.DisplayHandlerSignaler_construct(signaler, this, client);
      }
      catch
      {
        // On a failed construction the raw block is freed here and the exception rethrown;
        // m_signaler was never assigned.
        VdbInterop.hkMemory_bufFree(signaler, 104);
        throw;
      }
    }

    // Dispose removes exactly this one reference.
    VdbInterop.hkReferencedObject_addReference((hkReferencedObject*)m_displayHandler);
  }

  public unsafe void Dispose()
  {
    if (m_signaler != null)
    {
      VdbInterop.DisplayHandlerSignaler_destruct(m_signaler);
      VdbInterop.hkMemory_bufFree(m_signaler, 104);
      m_signaler = null;
    }
    if (m_displayHandler != null)
    {
      VdbInterop.hkReferencedObject_removeReference((hkReferencedObject*)m_displayHandler);
      m_displayHandler = null;
    }
  }

  #endregion
}
}

/// <summary>
/// DisplayHandlerSignaler, in its 104 bytes: a handle to the owning DisplayHandler at 0, the
/// subscription to the client's DisplayOptionsUpdated signal at 8.
/// </summary>
internal static unsafe partial class VdbInterop
{
  internal static DisplayHandlerSignaler* DisplayHandlerSignaler_construct(DisplayHandlerSignaler* mem, DisplayHandler owner, hkVdbClient* client)
  {
    // The handle at offset 0 holds the DisplayHandler itself, which is how the callback finds its
    // owner again.
    Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)mem), owner);
    // The subscription is on the client state's command signals, not on the native display handler
    // object.
    var signals = CmdSignals.Of(VdbClientState.Of(client).Signals);
    Native.Connect((byte*)mem + 8, signals.DisplayOptionsUpdated, new DisplayOptionsUpdatedHandler(
      (context, options) => DisplayHandlerSignaler_displayOptionsUpdated(mem, options)));
    return mem;
  }

  /// <summary>
  /// Runs inside the native signal. The values are read from the options pointer before the event
  /// is raised.
  /// </summary>
  internal static void DisplayHandlerSignaler_displayOptionsUpdated(DisplayHandlerSignaler* signaler, hkVdbDisplayOptions* options)
  {
    var displayOptions = new DisplayOptionsImpl();
    displayOptions.Up = Module1.ReadVector(&options->m_up);
    // The bounds are built from the two corner fields, min and max.
    displayOptions.DisplayBounds = Module1.ReadAabb((float*)&options->m_displayBoundsMin, (float*)&options->m_displayBoundsMax);
    displayOptions.UnitSize = options->m_unitSize;
    var args = new DisplayOptionsSetEventArgs();
    args._DisplayOptions = displayOptions;
    ((DisplayHandler)Module1.GetObjectTarget((ObjectSlot*)signaler)).OnDisplayOptionsSet(args);
  }

  internal static void DisplayHandlerSignaler_destruct(DisplayHandlerSignaler* signaler)
  {
    // Releases the subscription at offset 8, then the handle at offset 0. The 104-byte block
    // itself is freed by DisplayHandler.Dispose.
    Native.ReleaseSlot((byte*)signaler + 8);
    Module1.FreeObjectHandle((ObjectSlot*)signaler);
  }
}
