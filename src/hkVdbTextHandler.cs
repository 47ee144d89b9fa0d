/// <summary>
/// Reserves 104 bytes, 8-byte aligned, for native hkVdbTextHandler data.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 104)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVdbTextHandler {
	long opaque;
}
