/// <summary>
/// Exactly 8 bytes: the long field fills the whole Size, so there is no padding.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVdbTweaker {
	long opaque;
}
