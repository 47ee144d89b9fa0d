using Havok.Vdb;
using Color = System.Windows.Media.Color;

internal static unsafe partial class VdbInterop
{
    /// <summary>
    /// The native default colour, packed ARGB: opaque white.
    /// </summary>
    internal static uint DefaultColor = 0xFFFFFFFFu;

    internal static Color ReadColor(uint hkcolor) { return Module1.ReadColor(hkcolor); }
    internal static Vector ReadVector(hkVector4f* hkvec) { return Module1.ReadVector(hkvec); }
}
