using System;
using System.Runtime.InteropServices;
using Havok.Vdb;

namespace Havok.Vdb
{
    /// <summary>
    /// What a connection event carries: the kind of the connection and the address of its remote
    /// end (a server address or a file path).
    /// </summary>
    public sealed class ConnectionInfo
    {
        internal ConnectionType _Type;
        public ConnectionType Type { get => _Type; }

        internal string _Address;
        public string Address { get => _Address; }
    }
}

internal unsafe partial class Module1
{
    /// <summary>
    /// A network connection is a Network source and a playback connection a File source; any
    /// other connection (a no-op wrapper) gives None.
    /// </summary>
    internal static ConnectionInfo CreateConnectionInfo(hkVdbConnection* connection)
    {
        var info = new ConnectionInfo();
        if (VdbInterop.downcast_to_hkVdbNetworkConnection(connection) != null)
        {
            info._Type = ConnectionType.Network;
        }
        else if (VdbInterop.downcast_to_hkVdbPlaybackConnection(connection) != null)
        {
            info._Type = ConnectionType.File;
        }
        info._Address = Marshal.PtrToStringUTF8((IntPtr)Hkg.hkVdbConnection_getRemote(connection));
        return info;
    }
}
