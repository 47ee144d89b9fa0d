/// <summary>
/// Reserves 6144 bytes, the largest size among the structs here, with 8-byte alignment.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 6144)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgWindowWpf {
	long opaque;
	/// <summary>
	/// RenderTarget is internal and 72 bytes; unlike the other nested structs, it carries no
	/// CLSCompliant attribute.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 72)]
	[System.Runtime.CompilerServices.NativeCppClass]
	internal struct RenderTarget {
		long opaque;
	}
}
