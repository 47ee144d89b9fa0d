/// <summary>
/// Reserves 232 bytes and scopes four nested types, each sized on its own.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 232)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct hkgVdbSelectionWidget {
	long opaque;
	/// <summary>
	/// SelectionChangedSignal is 8 bytes, exactly its long field, with no padding.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct SelectionChangedSignal {
		long opaque;
	}

	/// <summary>
	/// SelectionChangedInfo reserves 64 bytes; nesting it adds nothing to the outer 232.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct SelectionChangedInfo {
		long opaque;
	}

	/// <summary>
	/// SelectionSet is 16 bytes and 8-byte aligned.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct SelectionSet {
		long opaque;
	}

	/// <summary>
	/// SelectionSets is 32 bytes, twice SelectionSet's 16, and is public only within this assembly.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32)]
	[System.Runtime.CompilerServices.NativeCppClass]
	[System.CLSCompliantAttribute(false)]
	public struct SelectionSets {
		long opaque;
	}
}
