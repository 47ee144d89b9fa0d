/*
 * Wraps the client's native setup handler and forwards its two signals as managed events. The
 * constructor takes the handler and its server-settings tweaker from the client and builds a
 * SetupHandlerSignaler in natively allocated memory, holding a GCHandle to this object plus two
 * subscriptions. Only then does it add a reference, and DisposeImpl undoes both in reverse. Each
 * callback gets the SetupHandler back through the signaler's handle and raises the matching event.
 */
#region Using Directives

using System;
using System.Runtime.InteropServices;

using static Havok.Vdb.NativeMethods;

#endregion

namespace Havok.Vdb
{
public delegate void SetupInfoUpdatedEventHandler(SetupHandler sender, SetupInfoUpdatedEventArgs e);
public delegate void ServerSettingsUpdatedEventHandler(SetupHandler sender, ServerSettingsUpdatedEventArgs e);

public sealed partial class SetupHandler
{
  #region Internal and Private Members

  internal unsafe SetupHandler(hkVdbClient* client, ObjectHandler objectHandler)
  {
    this.SetupInfoUpdated = new SetupInfoUpdatedEventSource();
    this.ServerSettingsUpdated = new ServerSettingsUpdatedEventSource();
    m_cliObjectHandler = objectHandler;

    m_setupHandler = hkVdbClient_getSetupHandler(client);
    m_tweaker = hkVdbSetupHandler_getServerSettingsTweaker(m_setupHandler);

    // If the allocation returns null, no signaler is built and m_signaler stays null, so no signal
    // reaches this handler.
    SetupHandlerSignaler* signaler = (SetupHandlerSignaler*)hkMemUtil_Allocate(sizeof(SetupHandlerSignaler));
    bool constructed = false;
    SetupHandlerSignaler* result;
    try
    {
      result = (signaler != null) ? SetupHandlerSignaler_Construct(signaler, this, client) : null;
      constructed = true;
    }
    finally
    {
      // Constructed is still false only when construction threw; the memory is freed here and the
      // exception carries on.
      if (!constructed)
      {
        hkMemUtil_Free(signaler, sizeof(SetupHandlerSignaler));
      }
    }
    m_signaler = result;

    // Taken last, so a throw during signaler construction leaves no reference to release.
    hkReferencedObject_addReference((hkReferencedObject*)m_setupHandler);
  }

  /// <summary>
  /// Releases what the constructor took, in reverse: the setup handler reference, then the signaler.
  /// </summary>
  private unsafe void DisposeImpl()
  {
    if (m_setupHandler != null)
    {
      hkReferencedObject_removeReference((hkReferencedObject*)m_setupHandler);
      m_setupHandler = null;
    }
    if (m_signaler != null)
    {
      // Slots and handle are released before the block that holds them is freed; the null checks
      // make a second call do nothing.
      SetupHandlerSignaler_Dispose(m_signaler);
      hkMemUtil_Free(m_signaler, sizeof(SetupHandlerSignaler));
      m_signaler = null;
    }
  }

  #endregion
}

/// <summary>
/// A GCHandle to its SetupHandler, then the SetupInfoUpdated and ServerSettingsUpdated slots.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct SetupHandlerSignaler
{
  internal long m_owner;
  internal long m_setupInfoUpdated;
  internal long m_serverSettingsUpdated;
}

internal static unsafe partial class NativeMethods
{
  internal static SetupHandlerSignaler* SetupHandlerSignaler_Construct(SetupHandlerSignaler* mem, SetupHandler owner, hkVdbClient* client)
  {
    Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)&mem->m_owner), owner);
    var signals = CmdSignals.Of(VdbClientState.Of(client).Signals);
    // The handlers capture mem itself, so the struct must stay at this address and stay allocated
    // until Dispose releases the slots.
    Native.Connect(&mem->m_setupInfoUpdated, signals.SetupInfoUpdated, (SetupInfoUpdatedSignalHandler)((clientInfo, serverInfo, capabilities) =>
      SetupHandlerSignaler_SetupInfoUpdated(mem, clientInfo, serverInfo, capabilities)));
    Native.Connect(&mem->m_serverSettingsUpdated, signals.ServerSettingsUpdated, (ServerSettingsUpdatedSignalHandler)((settings, valid) =>
      SetupHandlerSignaler_ServerSettingsUpdated(mem, settings, valid)));
    return mem;
  }

  internal static void SetupHandlerSignaler_Dispose(SetupHandlerSignaler* signaler)
  {
    Native.ReleaseSlot(&signaler->m_setupInfoUpdated);
    Native.ReleaseSlot(&signaler->m_serverSettingsUpdated);
    // Freed last, the reverse of construction, where the handle was set before either
    // subscription.
    Module1.FreeGCHandle((GCHandleSlot*)&signaler->m_owner);
  }

  /// <summary>
  /// Updates the handler's one SetupInfo args in place; the capabilities stay as they were (Unknown
  /// at first) until the server reports them.
  /// </summary>
  static void SetupHandlerSignaler_SetupInfoUpdated(SetupHandlerSignaler* signaler, hkVdbClientInfo* clientInfo, hkVdbServerInfo* serverInfo, uint* capabilities)
  {
    var owner = SignalerOwner<SetupHandler>(signaler);
    // The same args instance is updated every time, which is how a capability reported earlier
    // carries over to a later update that passes none.
    var args = owner.m_setupInfo;
    args._ClientInfo = new SetupInfo((hkVersionReporter.PlatformInfo*)clientInfo);
    args._ServerInfo = new SetupInfo((hkVersionReporter.PlatformInfo*)serverInfo);
    if (capabilities != null)
    {
      args._Capabilities = (Capabilities)(*capabilities);
    }
    owner.OnSetupInfoUpdated(args);
  }

  /// <summary>
  /// Settings that the server reports as not valid raise nothing. The settings object is the list
  /// of the server's setting entries.
  /// </summary>
  static void SetupHandlerSignaler_ServerSettingsUpdated(SetupHandlerSignaler* signaler, hkStringPtrArray* settings, int valid)
  {
    // With valid 0 the settings list is not even read.
    if (valid == 0)
    {
      return;
    }
    var args = new ServerSettingsUpdatedEventArgs();
    args._Settings = Module1.ReadStringList(settings);
    SignalerOwner<SetupHandler>(signaler).OnServerSettingsUpdated(args);
  }
}
}
