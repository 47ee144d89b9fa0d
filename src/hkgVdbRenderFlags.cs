/// <summary>
/// Just 2 bytes; the short field fills the whole Size exactly.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 2)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbRenderFlags {
	short opaque;
}
