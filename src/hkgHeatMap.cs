/// <summary>
/// Reserves 32 bytes; the nested RenderConfig is a separate type, not a field.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgHeatMap {
	long opaque;
	/// <summary>
	/// RenderConfig is 20 bytes and int-aligned, so arrays of it pack at a 20-byte stride.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 20)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct RenderConfig {
		int opaque;
	}
}
