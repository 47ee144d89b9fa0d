/// <summary>
/// Reserves 368 bytes; the nested Stats type adds nothing to that total.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 368)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgDisplayObject {
	long opaque;
	/// <summary>
	/// Stats is 28 bytes, 4-byte aligned by its int field.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct Stats {
		int opaque;
	}
}
