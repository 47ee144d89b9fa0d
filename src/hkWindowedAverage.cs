/// <summary>
/// 32 bytes, 8-byte aligned, with contents hidden from managed code.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkWindowedAverage {
	long opaque;
}
