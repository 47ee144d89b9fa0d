/// <summary>
/// Reserves 16 bytes, int-aligned; UnsafeValueType marks it as holding a fixed native buffer.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct tagRECT {
	int opaque;
}
