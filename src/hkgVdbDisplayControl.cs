/// <summary>
/// Reserves 304 bytes for hkgVdbDisplayControl and has no managed members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 304)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbDisplayControl {
	long opaque;
}
