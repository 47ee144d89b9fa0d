/// <summary>
/// 8 bytes and int-aligned; the one int field fills half of it.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct tagPOINT {
	int opaque;
}
