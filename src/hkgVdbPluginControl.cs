/// <summary>
/// 1680 bytes of native hkgVdbPluginControl state, opaque to managed code beyond copying.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1680)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbPluginControl {
	long opaque;
}
