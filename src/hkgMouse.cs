/// <summary>
/// 40 bytes, with 4-byte alignment from the int field.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgMouse {
	int opaque;
}
