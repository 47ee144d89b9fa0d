namespace Havok {
namespace Vdb {
/// Display coordinate up vector and bounds
public interface DisplayOptions {
	/// Up vector
	Havok.Vdb.Vector Up { get; set; }

	/// Size of a world unit
	float UnitSize { get; set; }

	/// Display bounds to include
	Havok.Vdb.Aabb DisplayBounds { get; set; }
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public interface CameraController {
	string Name { get; }
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void CameraEventHandler(Havok.Vdb.DisplayHandler sender, Havok.Vdb.CameraEventArgs e);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
internal interface IResurrectableWithPayload {
	bool Resurrect(object payload);
	bool IsDormant { get; set; }
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Flag bits may be combined. Default is zero, so it sets no bit, and HasFlag(Default) is true for
/// any value.
/// </summary>
[System.FlagsAttribute]
public enum CameraFlags : uint {
	LookAtPrimaryPointOfInterest = 0x00000001,
	LookAtPrimaryGeometryCenter = 0x00000002,
	KeepRelativeToPrimaryPointOfInterest = 0x00000004,
	KeepRelativeToPrimaryGeometryCenter = 0x00000008,
	/// <summary>
	/// Zero means the camera neither looks at nor follows any point of interest or geometry center.
	/// </summary>
	Default = 0x00000000,
} // enum CameraFlags
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void CameraInputDragThresholdCrossedEventHandler(Havok.Vdb.RenderSurface sender);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void CanTweakObjectsChangedEventHandler(Havok.Vdb.ObjectHandler sender, bool e);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
[System.FlagsAttribute]
public enum Capabilities : uint {
	/// <summary>
	/// None is zero and Unknown is a real bit (1), so "no capabilities" and "unknown capabilities"
	/// can be told apart.
	/// </summary>
	None = 0x00000000,
	Unknown = 0x00000001,
	SaveCommandInputBuffer = 0x00000002,
	QuickStartRecording = 0x00000004,
} // enum Capabilities
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ClientSignaler {
	long opaque;
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Errored is a separate value from Disconnected, so callers can tell a failed connection from a
/// closed one.
/// </summary>
public enum ConnectedState : int {
	Disconnected = 0x00000000,
	Connecting = 0x00000001,
	Connected = 0x00000002,
	Errored = 0x00000003,
} // enum ConnectedState
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void ConnectionEventHandler(Havok.Vdb.Client sender, Havok.Vdb.ConnectionInfo e);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public enum ConnectionType : int {
	None = 0x00000000,
	File = 0x00000001,
	Network = 0x00000002,
} // enum ConnectionType
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// All equals IncomingConnections | OutgoingConnections (1 | 2 = 3).
/// </summary>
[System.FlagsAttribute]
public enum ConnectivityFlags : uint {
	IncomingConnections = 0x00000001,
	OutgoingConnections = 0x00000002,
	All = 0x00000003,
} // enum ConnectivityFlags
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void CustomCmdReceivedEventHandler(Havok.Vdb.CustomHandler sender, Havok.Vdb.CustomCmdReceivedArgs e);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 72)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CustomHandlerSignaler {
	long opaque;
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 104)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct DisplayHandlerSignaler {
	long opaque;
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void DisplayOptionsSetEventHandler(Havok.Vdb.DisplayHandler sender, Havok.Vdb.DisplayOptionsSetEventArgs e);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Default is 0xF, which sets all four drawing bits (1 | 2 | 4 | 8).
/// </summary>
[System.FlagsAttribute]
public enum DrawFlags : uint {
	DrawPointsOfInterest = 0x00000001,
	DrawHighlightedBox = 0x00000002,
	DrawSelectedBox = 0x00000004,
	VisualizeDisplaySelection = 0x00000008,
	Default = 0x0000000f,
} // enum DrawFlags
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void FileCmdReceivedEventHandler(Havok.Vdb.FileHandler sender, Havok.Vdb.FileCmdReceivedArgs e);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 72)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct FileHandlerSignaler {
	long opaque;
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void FrameCompletedEventHandler(Havok.Vdb.Client sender, Havok.Vdb.FrameCompletedEventArgs e);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void FrameStatsReceivedEventHandler(Havok.Vdb.StatsHandler sender, Havok.Vdb.FrameStatsReceivedEventArgs e);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Values 3 to 8 fit the camera along one signed axis each; values 0 to 2 are not tied to an axis.
/// </summary>
public enum FitCameraOperation : int {
	UnitCubeFromAndTo = 0x00000000,
	DefaultFromAndTo = 0x00000001,
	DefaultTo = 0x00000002,
	PositiveX = 0x00000003,
	NegativeX = 0x00000004,
	PositiveY = 0x00000005,
	NegativeY = 0x00000006,
	PositiveZ = 0x00000007,
	NegativeZ = 0x00000008,
} // enum FitCameraOperation
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public enum FitCameraTarget : int {
	World = 0x00000000,
	Selection = 0x00000001,
} // enum FitCameraTarget
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// A frame moves from NotStarted to Started to Completed.
/// </summary>
public enum FrameState : int {
	NotStarted = 0x00000000,
	Started = 0x00000001,
	Completed = 0x00000002,
} // enum FrameState
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public enum GeometryFileFormat : int {
	BinaryTagfileFormat = 0x00000000,
	TextTagfileFormat = 0x00000001,
} // enum GeometryFileFormat
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public delegate void HasRenderObjectsChangedEventHandler(Havok.Vdb.RenderSurface sender, bool e);
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// All memory figures are byte counts held as long, so they can exceed 4 GB.
/// </summary>
public interface IMemoryNode {
	string Name { get; }
	long Mem_Allocated { get; }
	long Mem_Available { get; }
	long Mem_InUse { get; }
	long Mem_LargestBlock { get; }
	long Mem_PeakInUse { get; }
	long Mem_TotalAvailable { get; }
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public interface IProperty {
	string Name { get; }
	object Value { get; }
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Implementations can be marked dormant through IsDormant and later revived through Resurrect; the
/// bool result reports whether revival succeeded.
/// </summary>
internal interface IResurrectable {
	bool Resurrect();
	bool IsDormant { get; set; }
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Same dormant and revive contract as IResurrectable, but Resurrect takes a native record pointer
/// and so needs an unsafe context.
/// </summary>
internal interface IRecordVarResurrectable {
	unsafe bool Resurrect(hkReflect.RecordVar* recordVar);
	bool IsDormant { get; set; }
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
internal interface IRecordResurrectable {
	unsafe bool Resurrect(hkReflect.RecordVar* recordVar, bool flag);
	bool IsDormant { get; set; }
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Resurrect also receives the object id and flags, so a revived object can take back its identity.
/// </summary>
internal interface IFlaggedObjectResurrectable {
	unsafe bool Resurrect(ulong id, hkReflect.RecordVar* recordVar, Havok.Vdb.ObjectFlags flags);
	bool IsDormant { get; set; }
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Path and Name are strings; FindChild and FindOrCreateChild take a path to a node below this one.
/// </summary>
public interface ITimerNode {
	Havok.Vdb.ITimerNode.NodeType Type { get; }
	string Path { get; }
	string Name { get; }
	float ValueSum { get; }
	uint CountSum { get; }
	uint TotalChildCallCount { get; }
	System.Collections.Generic.IReadOnlyList<float> ThreadData { get; }
	/// <summary>
	/// ThreadData and ThreadDataCount are separate lists of per-thread values and counts.
	/// </summary>
	System.Collections.Generic.IReadOnlyList<uint> ThreadDataCount { get; }
	Havok.Vdb.ITimerNode.EnabledFlags Enabled { get; set; }
	System.Windows.Media.Color Color { get; set; }
	System.Collections.Generic.IReadOnlyList<Havok.Vdb.ITimerNode> Children { get; }
	Havok.Vdb.ITimerNode FindChild(string pathToNode);
	Havok.Vdb.ITimerNode FindOrCreateChild(string pathToNode);
	public enum NodeType : int {
		Timer = 0x00000000,
		TimerDrawCall = 0x00000001,
		Directory = 0x00000002,
		Single = 0x00000003,
		MetaData = 0x00000004,
		GpuHandle = 0x00000005,
		TimerDeduction = 0x00000006,
	} // enum NodeType

	/// <summary>
	/// Default is 7 (StatText | DeprecatedStatBarGraph | StatBarGraph), so StatLineGraph is off
	/// unless set explicitly.
	/// </summary>
	[System.FlagsAttribute]
	public enum EnabledFlags : uint {
		StatText = 0x00000001,
		DeprecatedStatBarGraph = 0x00000002,
		StatBarGraph = 0x00000004,
		StatLineGraph = 0x00000008,
		Default = 0x00000007,
	} // enum EnabledFlags
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Value adds a setter to IProperty.Value, and INotifyPropertyChanged lets bound WPF views refresh
/// after a write.
/// </summary>
public interface IWritableProperty : IProperty, System.ComponentModel.INotifyPropertyChanged {
	object Value { get; set; }
}
} // namespace Vdb
} // namespace Havok

namespace b {
/// <summary>
/// Size fixes this struct at 8 bytes to match the native layout.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct LanguageSupport {
	long opaque;
}
} // namespace b

namespace Havok {
namespace Vdb {
public enum KeyNavigationDirection : int {
	StrafeLeft = 0x00000000,
	StrafeRight = 0x00000001,
	MoveForward = 0x00000002,
	MoveBackward = 0x00000003,
	MoveUp = 0x00000004,
	MoveDown = 0x00000005,
} // enum KeyNavigationDirection
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
/// <summary>
/// Values start at 1, so default(LogLevel), which is 0, has no name. A larger value means more
/// detail.
/// </summary>
public enum LogLevel : int {
	Error = 0x00000001,
	Warning = 0x00000002,
	Info = 0x00000003,
	Debug = 0x00000004,
} // enum LogLevel
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public enum LogSource : int {
	Server = 0x00000000,
	Client = 0x00000001,
} // enum LogSource
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public sealed class CameraEventArgs {
}
} // namespace Vdb
} // namespace Havok

namespace Havok {
namespace Vdb {
public enum ObjectFlags : uint {
} // enum ObjectFlags
} // namespace Vdb
} // namespace Havok
