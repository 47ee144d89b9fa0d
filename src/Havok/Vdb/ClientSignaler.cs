using System;
using System.Runtime.InteropServices;
using Havok.Vdb;

/// <summary>
/// A ClientSignaler is 16 bytes: a GCHandle to a WeakReference to its Client (what Module1's
/// Raise* functions read), then a pointer to a block of its subscription slots, one per signal
/// of the native client that it forwards to Module1.
/// </summary>
internal static unsafe partial class VdbInterop
{
    const int ClientSignalerSlots = 5;

    internal static ClientSignaler* ClientSignaler_new(ClientSignaler* mem, Client owner, hkVdbClient* client)
    {
        Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)mem), new WeakReference(owner));

        var slots = (byte*)hkMemory_bufAlloc(8 * ClientSignalerSlots);
        *(byte**)((byte*)mem + 8) = slots;

        var state = VdbClientState.Of(client);
        Native.Connect(slots, state.Connecting, (ConnectionChangingHandler)((c, use, connection, result) => Module1.RaiseConnecting(mem, c, use, connection, result)));
        Native.Connect(slots + 8, state.Connected, (ConnectionChangedHandler)((c, use, connection) => Module1.RaiseConnected(mem, c, use, connection)));
        Native.Connect(slots + 16, state.Disconnecting, (ConnectionChangingHandler)((c, use, connection, result) => Module1.RaiseDisconnecting(mem, c, use, connection, result)));
        Native.Connect(slots + 24, state.Disconnected, (ConnectionChangedHandler)((c, use, connection) => Module1.RaiseDisconnected(mem, c, use, connection)));
        Native.Connect(slots + 32, state.FrameCompleted, (FrameCompletedHandler)((context, frame, cmd) => Module1.RaiseFrameCompleted(mem, context, frame, cmd)));
        return mem;
    }

    /// <summary>Unsubscribes, frees the slot block and the weak handle; mem itself stays allocated.</summary>
    internal static void ClientSignaler_dispose(ClientSignaler* signaler)
    {
        var slots = *(byte**)((byte*)signaler + 8);
        for (int i = 0; i < ClientSignalerSlots; i++)
        {
            Native.ReleaseSlot(slots + 8 * i);
        }
        hkMemory_bufFree(slots, 8 * ClientSignalerSlots);
        Module1.FreeSignalerHandle((WeakClientSlot*)signaler);
    }
}
