#region Using Directives

using System;
using System.IO;
using System.Runtime.InteropServices;

using static Havok.Vdb.NativeMethods;

#endregion

namespace Havok.Vdb
{
public sealed partial class FileHandler
{
    #region Internal and Private Members

    /// <summary>
    /// Releases what the constructor took, in reverse: the file handler reference, then the
    /// signaler (unsubscribed, then its 72 bytes freed).
    /// </summary>
    private unsafe void DisposeImpl()
    {
      if (m_fileHandler != null)
      {
        hkReferencedObject_removeReference((hkReferencedObject*)m_fileHandler);
        m_fileHandler = null;
      }
      if (m_signaler != null)
      {
        FileHandlerSignaler_Dispose(m_signaler);
        hkMemUtil_Free(m_signaler, 72);
        m_signaler = null;
      }
    }

    #endregion
}

/// <summary>
/// The signalers of the session handlers start with a GCHandle to their handler, followed by the
/// subscription slots of the command signals they forward. A FileHandlerSignaler (72 bytes) has one
/// slot, FileReceived, at 8.
/// </summary>
internal static unsafe partial class NativeMethods
{
    internal static FileHandlerSignaler* FileHandlerSignaler_Construct(FileHandlerSignaler* mem, FileHandler owner, hkVdbClient* client)
    {
      Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)mem), owner);
      var signals = CmdSignals.Of(VdbClientState.Of(client).Signals);
      Native.Connect((byte*)mem + 8, signals.FileReceived, (FileReceivedSignalHandler)((tag, typeName, extensions, data, size) =>
        FileHandlerSignaler_FileReceived(mem, tag, typeName, extensions, data, size)));
      return mem;
    }

    /// <summary>
    /// Unsubscribes and frees the handle; the block itself is freed by its owner.
    /// </summary>
    internal static void FileHandlerSignaler_Dispose(FileHandlerSignaler* signaler)
    {
      Native.ReleaseSlot((byte*)signaler + 8);
      Module1.FreeGCHandle((GCHandleSlot*)signaler);
    }

    /// <summary>
    /// The native buffer lives only for the signal, so the stream is over a copy of it.
    /// </summary>
    static void FileHandlerSignaler_FileReceived(FileHandlerSignaler* signaler, int tag, hkStringPtr* typeName, hkStringPtrArray* extensions, byte* data, int size)
    {
      var bytes = new byte[size];
      Marshal.Copy((IntPtr)data, bytes, 0, size);

      var args = new FileCmdReceivedArgs();
      args._Tag = tag;
      args._TypeName = ReadStringPtr(typeName);
      args._Extensions = Module1.ReadStringList(extensions);
      args._MemoryStream = new MemoryStream(bytes);
      SignalerOwner<FileHandler>(signaler).OnFileCmdReceived(args);
    }

    /// <summary>
    /// The handler whose GCHandle starts a signaler block.
    /// </summary>
    internal static T SignalerOwner<T>(void* signaler) where T : class
    {
      return (T)Module1.GetObjectTarget((ObjectSlot*)signaler);
    }

    /// <summary>
    /// An hkStringPtr's UTF-8 text; a null string stays null.
    /// </summary>
    internal static string ReadStringPtr(hkStringPtr* str)
    {
      return Marshal.PtrToStringUTF8(*(IntPtr*)str);
    }
}
}
