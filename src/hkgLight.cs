/// <summary>
/// 200 bytes of native hkgLight state with no managed members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 200)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgLight {
	long opaque;
}
