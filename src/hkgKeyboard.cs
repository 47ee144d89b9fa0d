/// <summary>
/// Reserves 2568 bytes; the long field forces 8-byte alignment, and 2568 divides evenly by 8.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 2568)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgKeyboard {
	long opaque;
}
