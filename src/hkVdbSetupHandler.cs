/// <summary>
/// Holds 296 opaque bytes that managed code can copy but not inspect.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 296)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVdbSetupHandler {
	long opaque;
}
