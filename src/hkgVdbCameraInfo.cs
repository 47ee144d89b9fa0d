/// <summary>
/// Size pins the managed layout to the native 96 bytes; the fields fill only the start.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 96)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbCameraInfo {
	long opaque;
	internal hkgVdbCameraType type;
}
