/// <summary>
/// 376 bytes, 64 more than hkgRenderer's 312, and opaque to managed code.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 376)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgRendererDX9S {
	long opaque;
}
