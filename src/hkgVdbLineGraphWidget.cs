/// <summary>
/// Reserves 160 bytes for hkgVdbLineGraphWidget, none of them exposed as members.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 160)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbLineGraphWidget {
	long opaque;
}
