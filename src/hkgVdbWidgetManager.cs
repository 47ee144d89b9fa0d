/// <summary>
/// Reserves 272 bytes for hkgVdbWidgetManager, none of them named as fields.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 272)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbWidgetManager {
	long opaque;
}
