/// <summary>
/// Reserves 384 bytes for native hkVdbStatsDeprecatedTree data and exposes no members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 384)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVdbStatsDeprecatedTree {
	long opaque;
}
