// Skeleton of the declarations that the first commit uses and nobody declared; each member
// that still throws belongs to a later issue and moves to its own file when it is done.
using System;
using System.Collections.Generic;
using Color = System.Windows.Media.Color;

namespace Havok.Vdb
{
    // Managed enums (Havok.Vdb)
    public enum ObjectFlags : uint
    {
    }

    // Delegates, event sources, event args
    public sealed class CameraEventArgs
    {
    }

    // Native structs: Havok.Vdb

    // Havok.Vdb.NativeMethods
    internal static unsafe partial class NativeMethods
    {
    }

}
