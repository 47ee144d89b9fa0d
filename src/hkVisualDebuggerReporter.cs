/// <summary>
/// Reserves 48 bytes for hkVisualDebuggerReporter and scopes three separately sized native structs
/// under its name.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkVisualDebuggerReporter {
	long opaque;
	/// <summary>
	/// Output is 8 bytes, exactly its one long field; nesting it adds nothing to the outer 48.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct Output {
		long opaque;
	}

	/// <summary>
	/// ErrorReporter reserves 136 bytes; "public" here still reaches only this assembly, because
	/// the enclosing struct is internal.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 136)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct ErrorReporter {
		long opaque;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct LogReporter {
		long opaque;
	}
}
