/// <summary>
/// Reserves 5608 bytes; the nested TrackTouch is a separate type, not a field.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 5608)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgWindow {
	long opaque;
	/// <summary>
	/// TrackTouch is 40 bytes, 4-byte aligned by its int field.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct TrackTouch {
		int opaque;
	}
}
