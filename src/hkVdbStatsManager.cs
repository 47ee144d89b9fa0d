/// <summary>
/// Fixed at 112 bytes; only the first 8 are named by a field.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 112)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVdbStatsManager {
	long opaque;
}
