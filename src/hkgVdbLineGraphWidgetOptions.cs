/// <summary>
/// 40 bytes; the long field makes the type 8-byte aligned.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbLineGraphWidgetOptions {
	long opaque;
}
