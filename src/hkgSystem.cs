/// <summary>
/// Fixed at 48 bytes; Size pads past the single long field.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgSystem {
	long opaque;
}
