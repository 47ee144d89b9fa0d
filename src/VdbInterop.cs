using Havok.Vdb;
using Color = System.Windows.Media.Color;

internal static unsafe partial class VdbInterop
{
    /// <summary>
    /// The native default colour, packed ARGB: opaque white.
    /// </summary>
    internal static uint _clr = 0xFFFFFFFFu;

    internal static Color ReadColorCopy(uint hkcolor) { return Module1.ReadColor(hkcolor); }
    internal static Vector ReadVector(hkVector4f* hkvec) { return Module1.ReadVector(hkvec); }
}
