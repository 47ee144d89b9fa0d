/*
 * Wraps a native file handler so managed code can observe file commands. The constructor takes the
 * handler from the client, builds a native signaler bound to this object and the client, and adds
 * a reference to the handler, all while the monitor stream is paused. Calls to OnFileCmdReceived
 * go through FileCmdReceived to its subscribers, with this handler as sender. Destroy and both
 * Dispose overloads end in DisposeImpl.
 */
#region Using Directives

using System;
using System.Net.Sockets;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Runtime.ExceptionServices;

using EventSet = System.Collections.Generic.List<System.WeakReference>;
using EventNode = System.Collections.Generic.LinkedListNode<System.WeakReference>;

using static Havok.Vdb.NativeMethods;

#endregion

namespace Havok.Vdb
{
/// <summary>
/// Keeps one multicast delegate; raising calls each subscriber in the order added, and does nothing
/// when none is attached.
/// </summary>
public class FileCmdReceivedEventSource
{
  private FileCmdReceivedEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(FileHandler a1, FileCmdReceivedArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event FileCmdReceivedEventHandler Event
  {
    // Combine and Remove return new delegates, and removing the last handler yields null, so
    // HasListeners turns false again.
    add    { m_delegate = (FileCmdReceivedEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (FileCmdReceivedEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public sealed partial class FileHandler : IDisposable
{
    /// <summary>
    /// Reports when a user applies a timestamp command to the given stream file.
    /// </summary>
    public readonly FileCmdReceivedEventSource FileCmdReceived;
    internal void OnFileCmdReceived(FileCmdReceivedArgs args)
    {
      FileCmdReceived.raise_Event(this, args);
    }

    #region Internal and Private Members

    unsafe FileHandlerSignaler* m_signaler;
    unsafe hkVdbFileHandler* m_fileHandler;

    internal unsafe FileHandler(hkVdbClient* client)
    {
      this.FileCmdReceived = new FileCmdReceivedEventSource();
      m_fileHandler = hkVdbClient_getFileHandler(client);

      hkMonitorStream_AutoPause_AutoPause(hkMonitorStream_getInstance());

      // The byte count given to Allocate is also given to Free, so both must change together.
      FileHandlerSignaler* signaler = (FileHandlerSignaler*)hkMemUtil_Allocate(72);
      bool constructed = false;
      FileHandlerSignaler* result;
      try
      {
        // A failed allocation leaves m_signaler null instead of throwing.
        result = (signaler != null) ? FileHandlerSignaler_Construct(signaler, this, client) : null;
        constructed = true;
      }
      finally
      {
        // Constructed is still false only when the construct call threw; the block is then freed
        // and the exception still propagates.
        if (!constructed)
        {
          hkMemUtil_Free(signaler, 72);
        }
      }
      m_signaler = result;

      hkReferencedObject_addReference((hkReferencedObject*)m_fileHandler);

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
