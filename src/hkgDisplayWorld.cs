/// <summary>
/// 672 bytes, 8-byte aligned, with nothing exposed to managed code beyond copying.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 672)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgDisplayWorld {
	long opaque;
}
