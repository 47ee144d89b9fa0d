/*
 * Carries setup and server-settings notifications to managed subscribers. SetupHandler keeps one
 * SetupInfoUpdatedEventArgs in m_setupInfo, created with the object, and SetupInfo returns
 * whatever instance that field holds rather than a copy. OnSetupInfoUpdated and
 * OnServerSettingsUpdated pass this handler as sender to the matching event source, whose single
 * multicast delegate runs only when someone subscribed. Destroy and both Dispose overloads end in
 * DisposeImpl.
 */
#region Using Directives

using System;
using System.Net.Sockets;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Runtime.ExceptionServices;

using EventSet = System.Collections.Generic.List<System.WeakReference>;
using EventNode = System.Collections.Generic.LinkedListNode<System.WeakReference>;

#endregion

namespace Havok.Vdb
{
/// <summary>
/// Provides the event arguments for SetupInfoUpdated.
/// </summary>
public sealed class SetupInfoUpdatedEventArgs
{
  internal SetupInfo _ClientInfo;
  internal SetupInfo _ServerInfo;

  public SetupInfo       ClientInfo     { get { return _ClientInfo; } }
  public SetupInfo       ServerInfo     { get { return _ServerInfo; } }
  /// <summary>
  /// Reads Unknown until something assigns _Capabilities, because of the initializer below.
  /// </summary>
  public Capabilities    Capabilities   { get { return _Capabilities; } }

  internal Capabilities _Capabilities = Capabilities.Unknown;
}

/// <summary>
/// Provides the event arguments for ServerSettingsUpdated.
/// </summary>
public sealed class ServerSettingsUpdatedEventArgs
{
  /// <summary>
  /// Typed as Object, so handlers must cast it to the settings type they expect.
  /// </summary>
  internal Object _Settings;

  public Object Settings { get { return _Settings; } }
}

/// <summary>
/// Same pattern as the settings source below: one multicast delegate, invoked only when non-null,
/// since calling a null delegate throws NullReferenceException.
/// </summary>
public class SetupInfoUpdatedEventSource
{
  private SetupInfoUpdatedEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(SetupHandler a1, SetupInfoUpdatedEventArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event SetupInfoUpdatedEventHandler Event
  {
    // Adding the same handler twice makes it run twice per raise; Remove takes out only its last
    // occurrence.
    add    { m_delegate = (SetupInfoUpdatedEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (SetupInfoUpdatedEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public class ServerSettingsUpdatedEventSource
{
  private ServerSettingsUpdatedEventHandler m_delegate = null;

  [System.Runtime.CompilerServices.SpecialName]
  public void raise_Event(SetupHandler a1, ServerSettingsUpdatedEventArgs a0)
  {
    if (m_delegate != null)
    {
        m_delegate(a1, a0);
    }
  }

  public event ServerSettingsUpdatedEventHandler Event
  {
    add    { m_delegate = (ServerSettingsUpdatedEventHandler)Delegate.Combine(m_delegate, value); }
    remove { m_delegate = (ServerSettingsUpdatedEventHandler)Delegate.Remove(m_delegate, value); }
  }

  public bool HasListeners
  {
    get { return m_delegate != null; }
  }
}

public sealed partial class SetupHandler : IDisposable
{
  /// <summary>
  /// Reports when something in the process setup information has changed.
  /// </summary>
  public readonly SetupInfoUpdatedEventSource SetupInfoUpdated;
  internal void OnSetupInfoUpdated(SetupInfoUpdatedEventArgs args)
  {
    SetupInfoUpdated.raise_Event(this, args);
  }

  /// <summary>
  /// Returns the stored args object itself, so later changes to its fields show through to anyone
  /// who read it earlier.
  /// </summary>
  public SetupInfoUpdatedEventArgs SetupInfo { get { return m_setupInfo; } }

  /// <summary>
  /// Reports when the server settings have changed, but only if such settings are valid.
  /// </summary>
  public readonly ServerSettingsUpdatedEventSource ServerSettingsUpdated;
  internal void OnServerSettingsUpdated(ServerSettingsUpdatedEventArgs args)
  {
    ServerSettingsUpdated.raise_Event(this, args);
  }

  #region Internal and Private Members

  /// <summary>
  /// Created with the handler, so SetupInfo is non-null before the first update; its infos hold
  /// default values until set.
  /// </summary>
  internal SetupInfoUpdatedEventArgs m_setupInfo = new SetupInfoUpdatedEventArgs();

  ObjectHandler m_cliObjectHandler;
  unsafe NativeServerSettingsTweaker* m_tweaker;
  unsafe SetupHandlerSignaler* m_signaler;
  unsafe hkVdbSetupHandler* m_setupHandler;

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
    // Runs only after Dispose(true) returns, so it is skipped if DisposeImpl throws.
    System.GC.SuppressFinalize(this);
  }

  #endregion
}
}
