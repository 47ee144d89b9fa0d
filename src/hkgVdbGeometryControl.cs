/// <summary>
/// Reserves 256 bytes; the two nested types sit beside it, not inside it.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 256)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbGeometryControl {
	long opaque;
	/// <summary>
	/// RenderStats is 16 bytes, with 4-byte alignment from its int field.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct RenderStats {
		int opaque;
	}

	/// <summary>
	/// FindGeometryResults is 64 bytes and 8-byte aligned, independent of the outer 256.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct FindGeometryResults {
		long opaque;
	}
}
