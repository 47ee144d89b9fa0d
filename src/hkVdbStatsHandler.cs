/// <summary>
/// Sized to 448 bytes to match the native hkVdbStatsHandler layout.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 448)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVdbStatsHandler {
	long opaque;
}
