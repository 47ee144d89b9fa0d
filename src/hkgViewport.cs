/// <summary>
/// 176 bytes, 8-byte aligned, and opaque to managed code beyond copying.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 176)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgViewport {
	long opaque;
}
