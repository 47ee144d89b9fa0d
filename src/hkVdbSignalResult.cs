/// <summary>
/// Occupies 16 bytes: the 8-byte field plus 8 bytes of padding from Size.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVdbSignalResult {
	long opaque;
}
