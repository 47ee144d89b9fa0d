/// <summary>
/// hkVersionReporter itself has no Size and no fields; only its nested PlatformInfo reserves bytes,
/// 40 of them.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVersionReporter {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct PlatformInfo {
		long opaque;
	}
}
