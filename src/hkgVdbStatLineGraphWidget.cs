/// <summary>
/// Reserves 488 bytes, 8-byte aligned, with no managed members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 488)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbStatLineGraphWidget {
	long opaque;
}
