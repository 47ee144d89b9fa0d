/*
 * Wraps a native visual-debugger client and its object, camera and selection services for managed
 * callers. Client holds the native client pointer, exposes one handler object per service and
 * re-raises native connection and frame notifications through its event-source fields.
 * ObjectHandler takes references on the native client and object handler and builds a native
 * signaler that calls back into its internal On methods. Each event-source class stores one
 * multicast delegate and raises it only when something is subscribed. The argument classes carry
 * the ids and objects that are reported, and CameraProperties keeps a property bag and the native
 * camera in step in both directions.
 */
#nullable disable
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Havok.Vdb
{
    public sealed unsafe partial class Client : System.IDisposable
    {
        /// <summary>
        /// Returns the same 25001 that CONNECT_DEFAULT_SERVER_PORT starts with, but as a fixed
        /// value, whereas the static field can be reassigned.
        /// </summary>
        public static ushort DefaulPort { get => 25001; }

        /// <summary>
        /// Readonly event sources are assigned once and then reused; subscribers attach through
        /// their Event member, and the internal On methods below raise them.
        /// </summary>
        public readonly FrameCompletedEventSource FrameCompleted;

        public readonly ConnectionEventSource Connecting;
        public readonly ConnectionEventSource Connected;
        public readonly ConnectionEventSource Disconnecting;
        public readonly ConnectionEventSource Disconnected;

        public static ushort CONNECT_DEFAULT_SERVER_PORT = 25001;
        public static ushort ADVERTISE_DEFAULT_SERVER_PORT = 15001;

        private CustomHandler _CustomHandler;
        private FileHandler _FileHandler;
        private ObjectHandler _ObjectHandler;
        private PlaybackHandler _PlaybackHandler;
        private ProcessHandler _ProcessHandler;
        private SetupHandler _SetupHandler;
        private StatsHandler _StatsHandler;
        private TextHandler _TextHandler;
        private DisplayHandler _DisplayHandler;
        private RenderSurface _RenderSurface;
        private ProgressReporter _ProgressReporter;

        /// <summary>
        /// Native pointers owned or referenced by this client; they are released through
        /// DisposeCore rather than by the garbage collector.
        /// </summary>
        private ClientSignaler* m_signaler;

        private hkAsyncThreadPool* m_threadPool;
        private hkTaskQueue* m_taskQueue;

        private hkMemoryRouter* m_backgroundThreadRouter;
        /// <summary>
        /// Set to 0 by QuitBackgroundThread once the calling thread has given up the background
        /// router.
        /// </summary>
        private uint m_backgroundThreadInitialized;

        private hkVdbClient* m_client;

        /// <summary>
        /// Each On method forwards to the matching event source with this client as the sender;
        /// nothing is raised if that source has no subscribers.
        /// </summary>
        internal void OnFrameCompleted(FrameCompletedEventArgs args)
        {
            FrameCompleted.raise_Event(this, args);
        }

        internal void OnConnecting(ConnectionInfo args)
        {
            Connecting.raise_Event(this, args);
        }

        internal void OnConnected(ConnectionInfo args)
        {
            Connected.raise_Event(this, args);
        }

        internal void OnDisconnecting(ConnectionInfo args)
        {
            Disconnecting.raise_Event(this, args);
        }

        internal void OnDisconnected(ConnectionInfo args)
        {
            Disconnected.raise_Event(this, args);
        }

        public RenderSurface RenderSurface { get => _RenderSurface; }
        public ProgressReporter ProgressReporter { get => _ProgressReporter; }

        public CustomHandler CustomHandler { get => _CustomHandler; }
        public FileHandler FileHandler { get => _FileHandler; }
        public ObjectHandler ObjectHandler { get => _ObjectHandler; }
        public PlaybackHandler PlaybackHandler { get => _PlaybackHandler; }
        public ProcessHandler ProcessHandler { get => _ProcessHandler; }
        public SetupHandler SetupHandler { get => _SetupHandler; }
        public StatsHandler StatsHandler { get => _StatsHandler; }
        public TextHandler TextHandler { get => _TextHandler; }
        public DisplayHandler DisplayHandler { get => _DisplayHandler; }

        /// <summary>
        /// Read from the native client on every access, so the value reflects the latest frame
        /// rather than a cached copy.
        /// </summary>
        public FrameState FrameState { get => (FrameState)VdbInterop.get_frameState(m_client); }

        /// <summary>
        /// Walks the playback connection chain and classifies the first real connection found. A
        /// network connection gives Network and a file playback connection gives File. A no-op
        /// connection is skipped by following its next link, so a no-op wrapping a network
        /// connection still reports Network. A null link at any point ends the walk with None, and
        /// any other connection type throws.
        /// </summary>
        public ConnectionType ConnectedSource
        {
            get
            {
                var connection = VdbInterop.get_connection(m_client, hkVdbConnectionUse.Enum.kPlayback);
                for (; connection != null; )
                {
                    var network = VdbInterop.downcast_to_hkVdbNetworkConnection(connection);
                    if (network != null)
                    {
                        return ConnectionType.Network;
                    }
                    var playback = VdbInterop.downcast_to_hkVdbPlaybackConnection(connection);
                    if (playback != null)
                    {
                        return ConnectionType.File;
                    }
                    var noOp = VdbInterop.downcast_to_hkVdbNoOpConnection(connection);
                    if (noOp != null)
                    {
                        connection = VdbInterop.get_next(noOp);
                    }
                    else
                    {
                        throw new System.InvalidOperationException("Unknown connection source");
                    }
                }
                return ConnectionType.None;
            }
        }

        /// <summary>
        /// Uses -1f as the argument to the Process overload that takes a float.
        /// </summary>
        public FrameState Process()
        {
            return Process(-1f);
        }

        /// <summary>
        /// Uses 1000.0f as the second argument to the two-argument overload.
        /// </summary>
        public void EnableServerDiscovery(ushort port)
        {
            EnableServerDiscovery(port, 1000.0f);
        }

        /// <summary>
        /// Must run on the thread whose current memory router is the one stored as the background
        /// router. Otherwise it throws before changing any state, so a wrong-thread call leaves the
        /// flag set.
        /// </summary>
        public void QuitBackgroundThread()
        {
            var bgRouter = m_backgroundThreadRouter;

            if (VdbInterop.hkMemory_getMemoryRouter() != bgRouter)
            {
                throw new System.InvalidOperationException("Thread being quit is not the background thread");
            }

            // Passes the default memory instance together with the background router, so the
            // router is set back before the flag is cleared.
            VdbInterop.hkMemory_setThreadLocalRouter(VdbInterop.hkDefaultMemory_instance(), bgRouter);

            m_backgroundThreadInitialized = 0;
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing path also detaches and disposes the managed RenderSurface. The
            // finalizer path only releases native state through DisposeCore, because other managed
            // objects may already have been finalized by then.
            if (disposing)
            {
                DisposeNative();
            }
            else
            {
                DisposeCore();
            }
        }

        /// <summary>
        /// Removes the render surface's handlers from the display and stats handlers first, so
        /// those handlers stop routing events into the surface while it is being disposed. The
        /// native core is released last.
        /// </summary>
        private void DisposeNative()
        {
            _DisplayHandler.DisplayOptionsSet.Event -= _RenderSurface.OnDisplayOptionsSet;
            _StatsHandler.TimerNodeChanged -= _RenderSurface.OnTimerNodeChanged;
            _StatsHandler.TimerNodesCleared -= _RenderSurface.OnTimerNodesCleared;

            // The null check here comes after _RenderSurface has already been dereferenced in the
            // lines above.
            _RenderSurface?.Dispose();

            DisposeCore();
        }

        /// <summary>
        /// SuppressFinalize is called after a full dispose so that the finalizer path does not run
        /// DisposeCore a second time.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        internal hkVdbClient* getVdbClient()
        {
            return m_client;
        }
    }
}

//
// VdbObjectWatch
//

namespace Havok.Vdb
{
    /// <summary>
    /// Names one property path on a VdbObject so that it can be watched and shown under a title and
    /// a color.
    /// </summary>
    public class VdbObjectWatch
    {
        public virtual event PropertyChangedEventHandler PropertyChanged;

        internal VdbObject _Object;
        private string _PropPath;
        private string _Title;

        private System.Windows.Media.Color _Color;

        /// <summary>
        /// Returns 0 when no object is attached.
        /// </summary>
        public ulong Id { get => _Object is null ? 0 : _Object.Id; }
        public string PropPath { get => _PropPath; }
        /// <summary>
        /// Falls back to "Id:PropPath" when no title is set. For example, an Id of 42 and a path of
        /// "pos" give "42:pos".
        /// </summary>
        public string Title { get => _Title ?? $"{Id}:{_PropPath}"; }

        public System.Windows.Media.Color Color
        {
            get { return _Color; }
            // Assigning an equal color does nothing. Otherwise the new color is stored and
            // PropertyChanged is raised. If any handler throws, the previous color is restored and
            // the exception is swallowed, so the setter never throws and never keeps a color that
            // failed to propagate.
            set
            {
                if (_Color != value)
                {
                    var previousColor = _Color;
                    try { _Color = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Color")); }
                    catch (System.Exception) { _Color = previousColor; }
                }
            }
        }

        public VdbObjectWatch(VdbObject vdbObject)
        {
            _Object = vdbObject;

            // Every new watch starts from a copy of the shared default color.
            _Color = VdbInterop.ReadColor(VdbInterop.DefaultColor);
        }
    }
}

//
// ObjectsChangedEventArgs
//

namespace Havok.Vdb
{
    /// <summary>
    /// Batches several object changes into one notification. The list starts empty, and callers add
    /// entries of the ObjectsChangedEvent subclasses below.
    /// </summary>
    public class ObjectsChangedEventArgs
    {
        internal IList<ObjectsChangedEvent> _ObjectsChangedEvents;
        public IList<ObjectsChangedEvent> ObjectsChangedEvents { get => _ObjectsChangedEvents; }

        public ObjectsChangedEventArgs()
        {
            _ObjectsChangedEvents = new List<ObjectsChangedEvent>();
        }
    }

    /// <summary>
    /// Ids and Objects are separate lists; nothing here checks that they have the same length or
    /// order.
    /// </summary>
    public sealed class ObjectsAddedEvent : ObjectsChangedEvent
    {
        internal IList<ulong> _Ids;
        public IList<ulong> Ids { get => _Ids; }

        internal IList<VdbReadOnlyObject> _Objects;
        public IList<VdbReadOnlyObject> Objects { get => _Objects; }

        internal int _Tag;
        public int Tag { get => _Tag; }
    }

    public sealed class ObjectsUpdatedEvent : ObjectsChangedEvent
    {
        internal IList<ulong> _Ids;
        public IList<ulong> Ids { get => _Ids; }

        internal IList<VdbReadOnlyObject> _Objects;
        public IList<VdbReadOnlyObject> Objects { get => _Objects; }
    }

    public sealed class ObjectsRemovedEvent : ObjectsChangedEvent
    {
        internal IList<ulong> _Ids;
        public IList<ulong> Ids { get => _Ids; }
    }

    /// <summary>
    /// Describes links from a single FromId to zero or more ToIds.
    /// </summary>
    public class ObjectConnectivityEvent : ObjectsChangedEvent
    {
        internal ulong _FromId;
        public virtual ulong FromId { get => _FromId; }
        internal IList<ulong> _ToIds;
        public virtual IList<ulong> ToIds { get => _ToIds; }
    }

    public sealed class ObjectConnectedEvent : ObjectConnectivityEvent
    {
        internal int _Tag;
        public int Tag { get => _Tag; }
    }

    public sealed class ObjectsDisposedEvent : ObjectsChangedEvent
    {
        internal IList<ulong> _Ids;
        public IList<ulong> Ids { get => _Ids; }
    }
}

namespace Havok.Vdb
{
    /// <summary>
    /// Holds one multicast delegate. raise_Event is a no-op when nothing is subscribed, and
    /// HasListeners lets a caller skip building arguments that nobody would receive.
    /// </summary>
    public unsafe class ObjectsChangedEventSource
    {
        ObjectsChangedEventHandler m_delegate;
        public event ObjectsChangedEventHandler Event { add => m_delegate += value; remove => m_delegate -= value; }
        public void raise_Event(ObjectHandler a1, ObjectsChangedEventArgs a0)
        {
            if (m_delegate is not null) m_delegate(a1, a0);
        }
        public bool HasListeners { get => m_delegate is not null; }
    }
}

//
// CanTweakObjectsChangedEventSource
//

namespace Havok.Vdb
{
    /// <summary>
    /// Same pattern as ObjectsChangedEventSource, but carries only the new can-tweak flag.
    /// </summary>
    public unsafe class CanTweakObjectsChangedEventSource
    {
        CanTweakObjectsChangedEventHandler m_delegate;
        public event CanTweakObjectsChangedEventHandler Event { add => m_delegate += value; remove => m_delegate -= value; }
        public void raise_Event(ObjectHandler a1, [MarshalAs(UnmanagedType.U1)] bool a0)
        {
            if (m_delegate is not null) m_delegate(a1, a0);
        }
        public bool HasListeners { get => m_delegate is not null; }
    }
}

//
// ObjectHandler
//

namespace Havok.Vdb
{
    public sealed unsafe partial class ObjectHandler : Tweaker, System.IDisposable
    {
        public readonly ObjectsChangedEventSource ObjectsChanged;
        public readonly CanTweakObjectsChangedEventSource CanTweakObjectsChanged;

        /// <summary>
        /// Native signaler built in place in a buffer allocated by the constructor; it calls back
        /// into OnObjectsChanged and the related internal methods.
        /// </summary>
        private ObjectHandlerSignaler* m_signaler;
        private hkVdbClient* m_client;
        private hkVdbObjectHandler* m_objectHandler;
        private bool _CanTweakObjects;

        internal void OnObjectsChanged(ObjectsChangedEventArgs args)
        {
            ObjectsChanged.raise_Event(this, args);
        }

        /// <summary>
        /// Raises unconditionally and leaves _CanTweakObjects unchanged, unlike SetCanTweakObjects.
        /// </summary>
        internal void OnCanTweakObjectsChanged([MarshalAs(UnmanagedType.U1)] bool canTweakObjects)
        {
            CanTweakObjectsChanged.raise_Event(this, canTweakObjects);
        }

        /// <summary>
        /// Raises only when the value actually changes, so setting the same value twice produces no
        /// second notification.
        /// </summary>
        internal void SetCanTweakObjects([MarshalAs(UnmanagedType.U1)] bool canTweakObjects)
        {
            if (_CanTweakObjects != canTweakObjects)
            {
                _CanTweakObjects = canTweakObjects;
                CanTweakObjectsChanged.raise_Event(this, canTweakObjects);
            }
        }

        public bool CanTweakObjects { get => _CanTweakObjects; }

        /// <summary>
        /// Wraps the id in a new live-object view and returns null when the native side reports
        /// that the object is not alive, so callers get either a usable object or null.
        /// </summary>
        public TweakableObject TweakObject(ulong id)
        {
            VdbLiveObject vdbObject = new NativeVdbLiveObject(id, m_objectHandler);
            return vdbObject.IsAlive ? vdbObject : null;
        }

        public int LiveObjectCount { get => VdbInterop.hkVdbObjectHandler_getLiveObjectCount(m_objectHandler); }
        public int ObjectCount { get => VdbInterop.hkVdbObjectHandler_getObjectCount(m_objectHandler); }

        /// <summary>
        /// Takes a reference on both the native client and its object handler so that they stay
        /// alive while this wrapper exists. The default allocator is set for the current thread
        /// before those native calls.
        /// </summary>
        internal ObjectHandler(hkVdbClient* client)
        {
            this.ObjectsChanged = new ObjectsChangedEventSource();
            this.CanTweakObjectsChanged = new CanTweakObjectsChangedEventSource();

            m_client = client;


            m_objectHandler = VdbInterop.hkVdbClient_getObjectHandler(client);
            VdbInterop.hkMemory_setDefaultAllocatorForCurrentThread(VdbInterop.hkDefaultMemory_instance());
            VdbInterop.hkReferencedObject_addReference((hkReferencedObject*)m_client);
            VdbInterop.hkReferencedObject_addReference((hkReferencedObject*)m_objectHandler);

            // The initial can-tweak state comes from whether tweaks use the active snapshot; 0
            // means false.
            _CanTweakObjects = VdbInterop.get_tweaksUseActiveSnapshot(m_objectHandler) != 0;

            // The signaler is constructed in place in a raw 88-byte buffer. If the allocation
            // returns null, the signaler stays null. If construction throws, the buffer is freed
            // and the exception rethrown, so no half-built signaler is kept.
            var p = (ObjectHandlerSignaler*)VdbInterop.hkMemory_bufAlloc(88);
            try
            {
                m_signaler = p == null ? null : VdbInterop.ObjectHandlerSignaler_new(p, this, client);
            }
            catch
            {
                VdbInterop.hkMemory_bufFree(p, 88);
                throw;
            }
        }

        private void DisposeCore()
        {
            DisposeSignaler();
        }

        /// <summary>
        /// Both branches do the same work, because this handler holds no managed resources of its
        /// own.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeCore();
            }
            else
            {
                DisposeCore();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}

//
// SelectionChangedEventArgs
//

namespace Havok.Vdb
{
    /// <summary>
    /// Holds four change sets (added to or removed from the selection and the highlight) plus the
    /// full current Selected and Highlighted sets. Every set is keyed by object id.
    /// </summary>
    public sealed class SelectionChangedEventArgs
    {
        internal IDictionary<ulong, RenderObject> _AddedToSelected;
        public IDictionary<ulong, RenderObject> AddedToSelected { get => _AddedToSelected; }

        internal IDictionary<ulong, RenderObject> _RemovedFromSelected;
        public IDictionary<ulong, RenderObject> RemovedFromSelected { get => _RemovedFromSelected; }

        internal IDictionary<ulong, RenderObject> _AddedToHighlighted;
        public IDictionary<ulong, RenderObject> AddedToHighlighted { get => _AddedToHighlighted; }

        internal IDictionary<ulong, RenderObject> _RemovedFromHighlighted;
        public IDictionary<ulong, RenderObject> RemovedFromHighlighted { get => _RemovedFromHighlighted; }

        internal IDictionary<ulong, RenderObject> _Selected;
        public IDictionary<ulong, RenderObject> Selected { get => _Selected; }

        internal IDictionary<ulong, RenderObject> _Highlighted;
        public IDictionary<ulong, RenderObject> Highlighted { get => _Highlighted; }
    }
}

//
// CameraProperties
//

namespace Havok.Vdb
{
    public unsafe partial class CameraProperties
    {
        RenderSurface _Owner;
        string _Name;
        PropertyBag _Options;
        public string Name { get => _Name; }
        /// <summary>
        /// Exposes the bag only through its read-only interface.
        /// </summary>
        public IReadOnlyCollection<WritableProperty> Options { get => _Options.GetInterface(); }

        /// <summary>
        /// Pushes one option from the bag to the native camera and throws until the owner's plugin
        /// exists. When these properties are the owner's RenderCameraProperties, the same value
        /// also goes to the viewport's render camera, so the two cameras stay in step.
        /// </summary>
        internal virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_Owner.GetHkgPlugin() == null)
            {
                throw new System.InvalidOperationException("Cannot set camera properties before initializing");
            }

            var viewport = getViewport();

            var value = _Options.GetPropertyValue(e.PropertyName);

            UpdateCameraProperty(getCamera(), viewport, e.PropertyName, value);

            if (this == _Owner.RenderCameraProperties)
            {
                UpdateCameraProperty(VdbInterop.hkgViewport_getRenderCamera(viewport), viewport, e.PropertyName, value);
            }
        }

        /// <summary>
        /// Copies the native camera's from and to positions into the six bag entries, so the bag
        /// follows camera movement made on the native side.
        /// </summary>
        internal virtual void UpdateFromBackendPerFrame()
        {
            var camera = getCamera();

            var from = VdbInterop.ReadVector(VdbInterop.hkgCamera_getFrom(camera));
            _Options.SetPropertyValue("From X", from.X);
            _Options.SetPropertyValue("From Y", from.Y);
            _Options.SetPropertyValue("From Z", from.Z);

            var to = VdbInterop.ReadVector(VdbInterop.hkgCamera_getTo(camera));
            _Options.SetPropertyValue("To X", to.X);
            _Options.SetPropertyValue("To Y", to.Y);
            _Options.SetPropertyValue("To Z", to.Z);
        }

        /// <summary>
        /// Replays every option through OnPropertyChanged in a fixed order, so it is subject to the
        /// same initialization check and throws if it is called before the plugin exists.
        /// </summary>
        internal virtual void Reapply()
        {
            OnPropertyChanged(this, new PropertyChangedEventArgs("Invert Y"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Up Axis"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("World Up Axis"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Near Plane"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Far Plane"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Field of View"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Perspective Mode"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Left Handed Coordinate System"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Look Sensitivity"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("From X"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("From Y"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("From Z"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("To X"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("To Y"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("To Z"));
        }

        /// <summary>
        /// Resolves the current viewport through the owner's plugin context on every call instead
        /// of caching it.
        /// </summary>
        private hkgViewport* getViewport()
        {
            return VdbInterop.hkgContext_getCurrentViewport(VdbInterop.hkgPlugin_getContext(_Owner.GetHkgPlugin()));
        }
    }
}

//
// HasRenderObjectsChangedEventSource
//

namespace Havok.Vdb
{
    /// <summary>
    /// Same single-delegate pattern, raised with the RenderSurface and a bool flag.
    /// </summary>
    public unsafe class HasRenderObjectsChangedEventSource
    {
        HasRenderObjectsChangedEventHandler m_delegate;
        public event HasRenderObjectsChangedEventHandler Event { add => m_delegate += value; remove => m_delegate -= value; }
        public void raise_Event(RenderSurface a1, [MarshalAs(UnmanagedType.U1)] bool a0)
        {
            if (m_delegate is not null) m_delegate(a1, a0);
        }
        public bool HasListeners { get => m_delegate is not null; }
    }
}

//
// SelectionChangedEventSource
//

namespace Havok.Vdb
{
    /// <summary>
    /// Same single-delegate pattern, raised with the RenderSurface and the selection change sets.
    /// </summary>
    public unsafe class SelectionChangedEventSource
    {
        SelectionChangedEventHandler m_delegate;
        public event SelectionChangedEventHandler Event { add => m_delegate += value; remove => m_delegate -= value; }
        public void raise_Event(RenderSurface a1, SelectionChangedEventArgs a0)
        {
            if (m_delegate is not null) m_delegate(a1, a0);
        }
        public bool HasListeners { get => m_delegate is not null; }
    }
}

//
// CameraInputDragThresholdCrossedEventSource
//

namespace Havok.Vdb
{
    /// <summary>
    /// Same single-delegate pattern; only the sending RenderSurface is passed.
    /// </summary>
    public unsafe class CameraInputDragThresholdCrossedEventSource
    {
        CameraInputDragThresholdCrossedEventHandler m_delegate;
        public event CameraInputDragThresholdCrossedEventHandler Event { add => m_delegate += value; remove => m_delegate -= value; }
        public void raise_Event(RenderSurface a0)
        {
            if (m_delegate is not null) m_delegate(a0);
        }
        public bool HasListeners { get => m_delegate is not null; }
    }
}
