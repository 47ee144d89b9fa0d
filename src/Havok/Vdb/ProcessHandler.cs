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
/// Provides the event arguments for ProcessRegistered.
/// </summary>
public sealed class ProcessRegisteredEventArgs : ProcessEventArgs
{
  /// <summary>
  /// The native side fills these fields before the event is raised; listeners only see them through
  /// the read-only properties.
  /// </summary>
  internal int _Tag;
  internal string _Name;
  internal Object _Options;

  public int   Tag      { get { return _Tag;      } }
  public string Name    { get { return _Name;     } }
  public Object Options { get { return _Options;  } }
}

/// <summary>
/// Provides the event arguments for ProcessUpdated.
/// </summary>
public sealed class ProcessUpdatedEventArgs : ProcessEventArgs
{
  internal int _Tag;
  internal Object _Options;

  public int   Tag      { get { return _Tag;     } }
  public Object Options { get { return _Options; } }
}

/// <summary>
/// Provides the event arguments for ProcessSelectionChanged.
/// </summary>
public sealed class ProcessSelectionChangedEventArgs : ProcessEventArgs
{
  internal int _Tag;
  internal bool _Selected;

  public int Tag
  {
    get { return _Tag; }
  }

  public bool Selected
  {
    // Marshalled as a one-byte boolean to match the native bool.
    [return: MarshalAs(UnmanagedType.U1)]
    get { return _Selected; }
  }
}

/// <summary>
/// Process provides basic information about the current process that is being monitored.
/// NOTE: There may be events in the process that we know about before we know about the process itself.
/// </summary>
public sealed class Process
{
  public int    Tag             { get { return _Tag;    } }
  public string Name            { get { return _Name;   } }

  /// <summary>
  /// Events for a process can arrive before its registration, so Tag may be known before Name is
  /// filled in.
  /// </summary>
  internal int    _Tag; // This is only to be modified by the native logic...
  internal string _Name; // This is only to be modified by the native logic...

  #region Internal and Private Members

  internal unsafe hkVdbProcessHandler* m_processHandler;
  internal unsafe NativeProcessOptionsTweaker* m_tweaker;
  internal ObjectHandler m_cliObjectHandler;

  /// <summary>
  /// Keeps the pointers as given and takes no native references, so the handler that created this
  /// Process must outlive it.
  /// </summary>
  internal unsafe Process(hkVdbProcessHandler* processHandler, NativeProcessOptionsTweaker* tweaker, ObjectHandler cliObjectHandler)
  {
    m_processHandler = processHandler;
    m_tweaker = tweaker;
    m_cliObjectHandler = cliObjectHandler;
  }
  #endregion
}

/// <summary>
/// Holds one delegate for ProcessRegistered; raising with no subscribers does nothing.
/// </summary>
public class ProcessRegisteredEventSource
{
  private ProcessRegisteredEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(ProcessHandler a1, ProcessRegisteredEventArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event ProcessRegisteredEventHandler Event
  {
    add    { m_delegate = (ProcessRegisteredEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (ProcessRegisteredEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public class ProcessUpdatedEventSource
{
  private ProcessUpdatedEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(ProcessHandler a1, ProcessUpdatedEventArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event ProcessUpdatedEventHandler Event
  {
    add    { m_delegate = (ProcessUpdatedEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (ProcessUpdatedEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

/// <summary>
/// Raised when the user selects or deselects a process; Selected gives the new state.
/// </summary>
public class ProcessSelectionChangedEventSource
{
  private ProcessSelectionChangedEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(ProcessHandler a1, ProcessSelectionChangedEventArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event ProcessSelectionChangedEventHandler Event
  {
    add    { m_delegate = (ProcessSelectionChangedEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (ProcessSelectionChangedEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public sealed partial class ProcessHandler : IDisposable
{
  /// <summary>
  /// Reports when a new process registers or is registered in the service.
  /// </summary>
  public readonly ProcessRegisteredEventSource ProcessRegistered;
  internal void OnProcessRegistered(ProcessRegisteredEventArgs args)
  {
    ProcessRegistered.raise_Event(this, args);
  }

  /// <summary>
  /// Reports an update to a process we know of.
  /// </summary>
  public readonly ProcessUpdatedEventSource ProcessUpdated;
  internal void OnProcessUpdated(ProcessUpdatedEventArgs args)
  {
    ProcessUpdated.raise_Event(this, args);
  }

  /// <summary>
  /// Reports when the user clicks the options (gear) button in the viewer
  /// to select a single process allows us to fully utilize the single tweakable
  /// that each process has. Certain processes may disallow tweaking.
  /// </summary>
  public readonly ProcessSelectionChangedEventSource ProcessSelectionChanged;
  internal void OnProcessSelectionChanged(ProcessSelectionChangedEventArgs args)
  {
    ProcessSelectionChanged.raise_Event(this, args);
  }

  #region Internal and Private Members

  ObjectHandler m_cliObjectHandler;
  unsafe NativeProcessOptionsTweaker* m_tweaker;
  unsafe ProcessHandlerSignaler* m_signaler;
  unsafe hkVdbProcessHandler* m_processHandler;

  /// <summary>
  /// Forwards the object handler's tweakability change to the native signaler. canTweakObjects is
  /// not passed on; the signaler is only told that something changed.
  /// </summary>
  internal unsafe void OnCanTweakObjectsChanged(ObjectHandler sender, [MarshalAs(UnmanagedType.U1)] bool canTweakObjects)
  {
    // Read once into a local so the null check and the call use the same pointer.
    ProcessHandlerSignaler* signaler = m_signaler;

    // Before the signaler is created, or if its allocation failed, the notification is dropped.
    if (signaler != null)
    {
        ProcessHandlerSignaler_CanTweakObjectsChanged(signaler);
    }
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
      // The empty finally keeps the same shape as the other handlers; any exception from
      // DisposeImpl still propagates.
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
