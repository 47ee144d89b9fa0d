/// <summary>
/// 120 bytes for hkgVdbStatHeatMapWidget, with contents not exposed to managed code.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 120)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbStatHeatMapWidget {
	long opaque;
}
