/// <summary>
/// 5728 bytes, 120 more than hkgWindow's 5608, with no managed members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 5728)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgWindowDX11Base {
	long opaque;
}
