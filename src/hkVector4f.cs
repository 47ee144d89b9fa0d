/// <summary>
/// 16 bytes of native data; the long field sets the alignment to 8.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVector4f {
	long opaque;
}
