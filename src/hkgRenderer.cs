/// <summary>
/// Reserves 312 bytes for hkgRenderer, 8-byte aligned, with no exposed members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 312)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgRenderer {
	long opaque;
}
