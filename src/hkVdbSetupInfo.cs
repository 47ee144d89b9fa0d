/// <summary>
/// Fixed at 144 bytes; Size pads well past the single 8-byte field.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 144)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVdbSetupInfo {
	long opaque;
}
