using System;
using System.IO;
using System.Runtime.InteropServices;
using Havok.Vdb;

namespace Havok.Vdb
{
    public unsafe sealed partial class CustomHandler
    {
        /// <summary>
        /// Releases what the constructor took: the signaler (72 bytes), the reference on the
        /// client's custom handler and the VdbSystem reference. The signaler goes first: its
        /// subscription sits on the custom handler, which the last reference frees.
        /// </summary>
        private void DisposeImpl()
        {
            if (m_signaler != null)
            {
                Hkg.CustomHandlerSignaler_destruct(m_signaler);
                Hkg.vdbFree(m_signaler, 72);
                m_signaler = null;
            }
            if (m_customHandler != null)
            {
                Hkg.hkReferencedObject_removeReference((hkReferencedObject*)m_customHandler);
                m_customHandler = null;
                Hkg.VdbSystem_removeReference(Hkg.VdbSystem_get());
            }
        }
    }
}

/// <summary>
/// CustomHandlerSignaler, in its 72 bytes: a handle to the owning CustomHandler at 0, the
/// subscription to the native custom handler's signal at 8.
/// </summary>
internal static unsafe partial class Hkg
{
    internal static CustomHandlerSignaler* CustomHandlerSignaler_construct(CustomHandlerSignaler* mem, CustomHandler owner, hkVdbClient* client)
    {
        Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)mem), owner);
        var handler = Native.Get<NativeCustomHandler>(hkVdbClient_getCustomHandler(client));
        Native.Connect((byte*)mem + 8, handler.CustomCmdReceived, new CustomCmdHandler(
            (protocol, customType, data, size) => CustomHandlerSignaler_customCmdReceived(mem, protocol, customType, data, size)));
        return mem;
    }

    internal static void CustomHandlerSignaler_customCmdReceived(CustomHandlerSignaler* signaler, int protocol, ushort customType, byte* data, int size)
    {
        // The payload is copied: the native buffer lives only for the signal.
        var payload = new byte[size];
        Marshal.Copy((IntPtr)data, payload, 0, size);
        var args = new CustomCmdReceivedArgs();
        args._Protocol = protocol;
        args._CustomType = customType;
        args._MemoryStream = new MemoryStream(payload, false);
        ((CustomHandler)Module1.GetObjectTarget((ObjectSlot*)signaler)).OnCustomCmdReceived(args);
    }

    internal static void CustomHandlerSignaler_destruct(CustomHandlerSignaler* signaler)
    {
        Native.ReleaseSlot((byte*)signaler + 8);
        Module1.FreeObjectHandle((ObjectSlot*)signaler);
    }
}
