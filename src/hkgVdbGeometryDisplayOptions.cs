/// <summary>
/// 20 bytes and int-aligned, so its size stays a multiple of 4.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 20)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbGeometryDisplayOptions {
	int opaque;
}
