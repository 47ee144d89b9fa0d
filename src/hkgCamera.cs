/// <summary>
/// Reserves 512 bytes for hkgCamera, none of them exposed as members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 512)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgCamera {
	long opaque;
}
