/// <summary>
/// 400 bytes, 8-byte aligned, with its contents not exposed as managed members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 400)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbCameraControl {
	long opaque;
}
