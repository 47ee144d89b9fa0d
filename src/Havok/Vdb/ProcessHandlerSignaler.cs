/*
 * Wraps the native process handler for managed code and turns its ProcessesUpdated signal into
 * three managed events: registered, updated and selection changed. The ProcessHandler constructor
 * takes the native handler and its options tweaker, builds a ProcessHandlerSignaler in native
 * memory, adds a reference to the handler and subscribes to the object handler's
 * CanTweakObjectsChanged. When the signal fires, the signaler resolves its owner and switches on
 * the change kind. For registrations and updates it builds a fresh Process through NewOptions.
 * DisposeImpl undoes the constructor's steps in reverse order.
 */
#region Using Directives

using System;
using System.Runtime.InteropServices;

using static Havok.Vdb.NativeMethods;

#endregion

namespace Havok.Vdb
{
public delegate void ProcessRegisteredEventHandler(ProcessHandler sender, ProcessRegisteredEventArgs e);
public delegate void ProcessUpdatedEventHandler(ProcessHandler sender, ProcessUpdatedEventArgs e);
public delegate void ProcessSelectionChangedEventHandler(ProcessHandler sender, ProcessSelectionChangedEventArgs e);

/// <summary>
/// The base of the ProcessHandler event args.
/// </summary>
public abstract class ProcessEventArgs
{
}

public sealed partial class ProcessHandler
{
  #region Internal and Private Members

  internal unsafe ProcessHandler(hkVdbClient* client, ObjectHandler objectHandler)
  {
    // The event sources are created before the signaler is connected, so they already exist when
    // the first signal is forwarded.
    this.ProcessRegistered = new ProcessRegisteredEventSource();
    this.ProcessUpdated = new ProcessUpdatedEventSource();
    this.ProcessSelectionChanged = new ProcessSelectionChangedEventSource();
    m_cliObjectHandler = objectHandler;

    m_processHandler = hkVdbClient_getProcessHandler(client);
    m_tweaker = hkVdbProcessHandler_getOptionsTweaker(m_processHandler);

    // If the allocation returns null, Construct is skipped and m_signaler ends up null; no process
    // signals are forwarded, and DisposeImpl skips the signaler.
    ProcessHandlerSignaler* signaler = (ProcessHandlerSignaler*)hkMemUtil_Allocate(sizeof(ProcessHandlerSignaler));
    // The flag tells the finally block whether Construct threw: the memory is freed only then. On
    // success the block belongs to m_signaler until DisposeImpl.
    bool constructed = false;
    ProcessHandlerSignaler* result;
    try
    {
      result = (signaler != null) ? ProcessHandlerSignaler_Construct(signaler, this, client) : null;
      constructed = true;
    }
    finally
    {
      if (!constructed)
      {
        hkMemUtil_Free(signaler, sizeof(ProcessHandlerSignaler));
      }
    }
    m_signaler = result;

    // This reference is balanced by the removeReference call in DisposeImpl.
    hkReferencedObject_addReference((hkReferencedObject*)m_processHandler);

    // DisposeImpl removes this subscription first, so the object handler no longer calls into a
    // handler that is being disposed.
    m_cliObjectHandler.CanTweakObjectsChanged.Event += OnCanTweakObjectsChanged;
  }

  /// <summary>
  /// A process's options: a Process on this handler's native process handler, tweaker and object
  /// handler.
  /// </summary>
  internal unsafe Process NewOptions(int tag, string name)
  {
    // Each call builds a new Process, so two events for the same tag carry distinct options
    // objects.
    var process = new Process(m_processHandler, m_tweaker, m_cliObjectHandler);
    process._Tag = tag;
    process._Name = name;
    return process;
  }

  /// <summary>
  /// Releases what the constructor took, in reverse: the object handler subscription, the process
  /// handler reference, then the signaler.
  /// </summary>
  private unsafe void DisposeImpl()
  {
    if (m_cliObjectHandler != null)
    {
      m_cliObjectHandler.CanTweakObjectsChanged.Event -= OnCanTweakObjectsChanged;
      m_cliObjectHandler = null;
    }
    if (m_processHandler != null)
    {
      hkReferencedObject_removeReference((hkReferencedObject*)m_processHandler);
      m_processHandler = null;
    }
    if (m_signaler != null)
    {
      ProcessHandlerSignaler_Dispose(m_signaler);
      hkMemUtil_Free(m_signaler, sizeof(ProcessHandlerSignaler));
      m_signaler = null;
    }
  }

  #endregion
}

/// <summary>
/// A GCHandle to its ProcessHandler, the ProcessesUpdated slot, then the native process handler.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct ProcessHandlerSignaler
{
  internal long m_owner;
  internal long m_processesUpdated;
  internal hkVdbProcessHandler* m_processHandler;
}

internal static unsafe partial class NativeMethods
{
  internal static ProcessHandlerSignaler* ProcessHandlerSignaler_Construct(ProcessHandlerSignaler* mem, ProcessHandler owner, hkVdbClient* client)
  {
    Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)&mem->m_owner), owner);
    // The signaler keeps its own pointer to the process handler, so
    // ProcessHandlerSignaler_CanTweakObjectsChanged can reach it without going through the owner.
    // This pointer does not add a reference.
    mem->m_processHandler = hkVdbClient_getProcessHandler(client);
    var signals = CmdSignals.Of(VdbClientState.Of(client).Signals);
    // The lambda captures the block pointer, so the block must not move or be freed before
    // ProcessHandlerSignaler_Dispose releases the slot.
    Native.Connect(&mem->m_processesUpdated, signals.ProcessesUpdated, (ProcessesUpdatedSignalHandler)((change, tag, name, selected) =>
      ProcessHandlerSignaler_ProcessesUpdated(mem, change, tag, name, selected)));
    return mem;
  }

  internal static void ProcessHandlerSignaler_Dispose(ProcessHandlerSignaler* signaler)
  {
    // The slot is released before the owner handle is freed, so no forwarded signal looks up a
    // freed handle.
    Native.ReleaseSlot(&signaler->m_processesUpdated);
    Module1.FreeGCHandle((GCHandleSlot*)&signaler->m_owner);
  }

  /// <summary>
  /// Whether objects can be tweaked changes what the processes' options allow, so the native
  /// process handler reports every process as updated.
  /// </summary>
  internal static void ProcessHandlerSignaler_CanTweakObjectsChanged(ProcessHandlerSignaler* signaler)
  {
    hkVdbProcessHandler_reportProcesses(signaler->m_processHandler);
  }

  static void ProcessHandlerSignaler_ProcessesUpdated(ProcessHandlerSignaler* signaler, hkVdbProcessHandler.Change change, int tag, hkStringPtr* name, int selected)
  {
    var owner = SignalerOwner<ProcessHandler>(signaler);
    // A change value with no matching case raises no event.
    switch (change)
    {
      case hkVdbProcessHandler.Change.Registered:
      {
        var args = new ProcessRegisteredEventArgs();
        args._Tag = tag;
        // The name is read once, then used for both the args and the options.
        args._Name = ReadStringPtr(name);
        args._Options = owner.NewOptions(tag, args._Name);
        owner.OnProcessRegistered(args);
        break;
      }
      case hkVdbProcessHandler.Change.Updated:
      {
        var args = new ProcessUpdatedEventArgs();
        args._Tag = tag;
        // Updated args carry only the tag and the options; the name is stored in the options
        // alone.
        args._Options = owner.NewOptions(tag, ReadStringPtr(name));
        owner.OnProcessUpdated(args);
        break;
      }
      case hkVdbProcessHandler.Change.SelectionChanged:
      {
        var args = new ProcessSelectionChangedEventArgs();
        args._Tag = tag;
        // Any nonzero native value counts as selected.
        args._Selected = selected != 0;
        owner.OnProcessSelectionChanged(args);
        break;
      }
    }
  }
}
}
