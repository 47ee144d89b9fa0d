/// <summary>
/// Reserves 104 bytes, 8-byte aligned, with no members visible to managed code.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 104)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVdbServerDiscoveryConnection {
	long opaque;
}
