// Skeleton of the declarations that the first commit uses and nobody declared; each member
// that still throws belongs to a later issue and moves to its own file when it is done.
using System;
using System.Collections.Generic;
using Color = System.Windows.Media.Color;

namespace Havok.Vdb
{
    unsafe partial class Client
    {
        public FrameState Process(float timeout) => throw new System.NotImplementedException();
        public void EnableServerDiscovery(ushort port, float intervalMs) => throw new System.NotImplementedException();
        private void DisposeCore() => throw new System.NotImplementedException();
    }

    unsafe partial class ObjectHandler
    {
        private void DisposeSignaler() => throw new System.NotImplementedException();
    }

    unsafe partial class FileHandler
    {
        private void DisposeImpl() => throw new System.NotImplementedException();
    }

    unsafe partial class SetupHandler
    {
        internal SetupHandler(hkVdbClient* client, ObjectHandler objectHandler) => throw new System.NotImplementedException();
        private void DisposeImpl() => throw new System.NotImplementedException();
    }

    unsafe partial class PlaybackHandler
    {
        public long CurrentFrame { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        private void DisposeImpl() => throw new System.NotImplementedException();
    }

    unsafe partial class ProcessHandler
    {
        internal ProcessHandler(hkVdbClient* client, ObjectHandler objectHandler) => throw new System.NotImplementedException();
        private void DisposeImpl() => throw new System.NotImplementedException();
    }

    unsafe partial class RenderSurface
    {
        internal void OnTimerNodeChanged(StatsHandler sender, ITimerNode node) => throw new System.NotImplementedException();
        private void CleanupHkgRenderSurface() => throw new System.NotImplementedException();
        private void ResetLighting() => throw new System.NotImplementedException();
        private void SetClearColor(Color color) => throw new System.NotImplementedException();
        private hkgVdbCameraInfo* GetCameraInfo(string cameraName) => throw new System.NotImplementedException();
        public void ClearHighlightedObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        public int HighlightObjects(IList<RenderObject> renderObjects) => throw new System.NotImplementedException();
        public int HighlightObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        public void ClearSelectedObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        public int SelectObjects(IList<RenderObject> renderObjects) => throw new System.NotImplementedException();
        public int SelectObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        public void ClearHighlightedAndSelectedObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        private void ExtractDisplayableIds(IList<VdbReadOnlyObject> displayables, ref IList<ulong> ids) => throw new System.NotImplementedException();
    }

    unsafe partial class CameraProperties
    {
        internal CameraProperties(RenderSurface owner, string name) => throw new System.NotImplementedException();
        private hkgCamera* getCamera() => throw new System.NotImplementedException();
        private void UpdateCameraProperty(hkgCamera* camera, hkgViewport* viewport, string propertyName, object value) => throw new System.NotImplementedException();
    }

    unsafe partial class ProgressReporter
    {
        internal ProgressReporter(hkVdbClient* client) => throw new System.NotImplementedException();
        private void AssertDisposed_Free() => throw new System.NotImplementedException();
    }

    unsafe partial class CustomHandler
    {
        private void AssertDisposed_Free() => throw new System.NotImplementedException();
    }

    // StatsHandler
    public sealed partial class StatsHandler
    {
        public event TimerNodeChangedEventHandler TimerNodeChanged;
        public event TimerNodesClearedEventHandler TimerNodesCleared;
        internal unsafe StatsHandler(hkVdbClient* client) => throw new System.NotImplementedException();
        public void Dispose() => throw new System.NotImplementedException();
    }

    // DisplayHandler
    public sealed partial class DisplayHandler
    {
        public readonly DisplayOptionsSetEventSource DisplayOptionsSet;
        internal unsafe DisplayHandler(hkVdbClient* client) => throw new System.NotImplementedException();
        public void Dispose() => throw new System.NotImplementedException();
    }

    // TextHandler
    public sealed partial class TextHandler
    {
        internal unsafe TextHandler(hkVdbClient* client) => throw new System.NotImplementedException();
        public void Dispose() => throw new System.NotImplementedException();
    }

    // Object model types
    public abstract class VdbObject
    {
        public ulong Id { get { throw new System.NotImplementedException(); } }
    }
    public interface VdbReadOnlyObject
    {
    }
    public interface TweakableObject
    {
    }
    public abstract class VdbLiveObject : TweakableObject
    {
        public bool IsAlive { get { throw new System.NotImplementedException(); } }
    }
    internal sealed unsafe class NativeVdbLiveObject : VdbLiveObject
    {
        internal NativeVdbLiveObject(ulong id, hkVdbObjectHandler* objectHandler) => throw new System.NotImplementedException();
    }
    public abstract class Tweaker
    {
    }
    public interface RenderObject
    {
    }
    internal sealed unsafe class RenderObjectImpl : RenderObject
    {
        internal RenderObjectImpl(hkgVdbGeometryControl* geometryControl, hkgVdbSelectionWidget* selectionWidget, ulong id, int index) => throw new System.NotImplementedException();
    }
    public interface RenderWidget
    {
    }
    public abstract class CameraControllerBase : CameraController
    {
        public abstract string Name { get; }
        internal void SetEnabled(bool enabled) => throw new System.NotImplementedException();
    }
    internal sealed class PropertyBag
    {
        internal IReadOnlyCollection<WritableProperty> GetInterface() => throw new System.NotImplementedException();
        internal object GetPropertyValue(string name) => throw new System.NotImplementedException();
        internal void SetPropertyValue(string name, object value) => throw new System.NotImplementedException();
    }
    public class WritableProperty
    {
    }
    internal sealed unsafe class MemoryNode : IMemoryNode
    {
        internal MemoryNode(StatsHandler owner, hkMemorySystem.MemoryStatistics.Entry* entry) => throw new System.NotImplementedException();
        public string Name { get { throw new System.NotImplementedException(); } }
        public long Mem_Allocated { get { throw new System.NotImplementedException(); } }
        public long Mem_Available { get { throw new System.NotImplementedException(); } }
        public long Mem_InUse { get { throw new System.NotImplementedException(); } }
        public long Mem_LargestBlock { get { throw new System.NotImplementedException(); } }
        public long Mem_PeakInUse { get { throw new System.NotImplementedException(); } }
        public long Mem_TotalAvailable { get { throw new System.NotImplementedException(); } }
    }
    internal sealed class DisposedObjectRegistry
    {
    }
    public abstract class ObjectsChangedEvent
    {
    }
    public sealed class SetupInfo
    {
    }
    public sealed class ConnectionInfo
    {
    }
    public sealed class WorkEstimate
    {
    }

    // Value types
    public struct Vector
    {
        public float X;
        public float Y;
        public float Z;
        public float W;
    }
    public struct Aabb
    {
        public Vector Min;
        public Vector Max;
    }
    public struct Transform
    {
        public Vector Translation;
        public Rotation Rotation;
    }
    public struct Rotation
    {
        long opaque;
    }

    // Managed enums (Havok.Vdb)
    public enum ObjectFlags : uint
    {
    }
    public enum PlaybackState : int
    {
    }
    public enum PlaybackDirection : int
    {
    }
    public enum PlaybackFlags : uint
    {
    }
    public enum PlaybackSaveAction : int
    {
    }

    // Delegates, event sources, event args
    public delegate void ObjectsChangedEventHandler(ObjectHandler sender, ObjectsChangedEventArgs e);
    public delegate void SelectionChangedEventHandler(RenderSurface sender, SelectionChangedEventArgs e);
    public delegate void WorkEstimateUpdatedEventHandler(ProgressReporter sender, WorkEstimateUpdatedEventArgs e);
    public delegate void SetupInfoUpdatedEventHandler(SetupHandler sender, SetupInfoUpdatedEventArgs e);
    public delegate void ServerSettingsUpdatedEventHandler(SetupHandler sender, ServerSettingsUpdatedEventArgs e);
    public delegate void ProcessRegisteredEventHandler(ProcessHandler sender, ProcessRegisteredEventArgs e);
    public delegate void ProcessUpdatedEventHandler(ProcessHandler sender, ProcessUpdatedEventArgs e);
    public delegate void ProcessSelectionChangedEventHandler(ProcessHandler sender, ProcessSelectionChangedEventArgs e);
    public delegate void PlaybackInfoUpdatedEventHandler(PlaybackHandler sender, PlaybackInfoUpdatedArgs e);
    public delegate void PlaybackSaveEventHandler(PlaybackHandler sender, PlaybackSaveArgs e);
    public delegate void PerfStatsReceivedEventHandler(StatsHandler sender, PerfStatsReceivedEventArgs e);
    public delegate void MemStatsReceivedEventHandler(StatsHandler sender, MemStatsReceivedEventArgs e);
    public delegate void TimerNodeChangedEventHandler(StatsHandler sender, ITimerNode node);
    public delegate void TimerNodesClearedEventHandler(StatsHandler sender);
    public class FrameCompletedEventSource
    {
        public void raise_Event(Client a1, FrameCompletedEventArgs a0) => throw new System.NotImplementedException();
        public bool HasListeners { get { throw new System.NotImplementedException(); } }
    }
    public class ConnectionEventSource
    {
        public void raise_Event(Client a1, ConnectionInfo a0) => throw new System.NotImplementedException();
    }
    public class DisplayOptionsSetEventSource
    {
        public event DisplayOptionsSetEventHandler Event;
    }
    public sealed class FrameCompletedEventArgs
    {
        internal long _FrameNumber;
        internal long _StartTime;
        internal long _Duration;
    }
    public sealed class DisplayOptionsSetEventArgs
    {
    }
    public sealed class CameraEventArgs
    {
    }
    public sealed class WorkEstimateUpdatedEventArgs
    {
    }
    public abstract class ProcessEventArgs
    {
    }

    // Native structs: Havok.Vdb
    internal struct ObjectHandlerSignaler
    {
        long opaque;
    }
    internal struct SetupHandlerSignaler
    {
        long opaque;
    }
    internal struct ProcessHandlerSignaler
    {
        long opaque;
    }
    internal struct PlaybackHandlerSignaler
    {
        long opaque;
    }
    internal struct RenderSurfaceSignaler
    {
        long opaque;
    }
    internal struct ProgressReporterSignaler
    {
        long opaque;
    }
    internal struct NativeProcessOptionsTweaker
    {
        long opaque;
    }
    internal struct NativeServerSettingsTweaker
    {
        long opaque;
    }
    internal struct VdbSystem
    {
        long opaque;
    }
    internal struct SelectionCountRecord
    {
        long opaque;
    }

    // Native structs: compiler helper scopes (Havok.Vdb)
    internal static class d
    {
        internal static class __l6
        {
            internal struct gp
            {
                long opaque;
            }
        }
    }
    internal static class Convert
    {
        internal static class Array
        {
            internal static class g
            {
                internal static class __l2
                {
                    internal struct gr
                    {
                        long opaque;
                    }
                }
            }
            internal static class i
            {
                internal static class __l2
                {
                    internal struct ig
                    {
                        long opaque;
                    }
                }
            }
            internal static class j
            {
                internal static class __l2
                {
                    internal struct iu
                    {
                        long opaque;
                    }
                }
            }
        }
    }

    // Havok.Vdb.NativeMethods
    internal static unsafe partial class NativeMethods
    {
        internal static hkVdbFileHandler* hkVdbClient_getFileHandler(hkVdbClient* client) => throw new System.NotImplementedException();
        internal static hkVdbPlaybackHandler* hkVdbClient_getPlaybackHandler(hkVdbClient* client) => throw new System.NotImplementedException();
        internal static FileHandlerSignaler* FileHandlerSignaler_Construct(FileHandlerSignaler* mem, FileHandler owner, hkVdbClient* client) => throw new System.NotImplementedException();
        internal static PlaybackHandlerSignaler* PlaybackHandlerSignaler_Construct(PlaybackHandlerSignaler* mem, PlaybackHandler owner, hkVdbClient* client) => throw new System.NotImplementedException();
        internal static void ProcessHandlerSignaler_CanTweakObjectsChanged(ProcessHandlerSignaler* signaler) => throw new System.NotImplementedException();
    }

}
