/// <summary>
/// Reserves 88 bytes, 8-byte aligned, with no fields visible to managed code.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 88)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbPlugin {
	long opaque;
}
