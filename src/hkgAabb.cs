/// <summary>
/// 24 bytes; the float field gives 4-byte alignment, not 8.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgAabb {
	float opaque;
}
