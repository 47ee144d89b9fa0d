#nullable disable

namespace Havok.Vdb
{
    public sealed unsafe partial class Client
    {
        public Client()
        {
            FrameCompleted = new FrameCompletedEventSource();
            Connecting = new ConnectionEventSource();
            Connected = new ConnectionEventSource();
            Disconnecting = new ConnectionEventSource();
            Disconnected = new ConnectionEventSource();

            // The client's one reference is released in DisposeCore.
            m_client = VdbInterop.hkVdbClient_create();

            // 16-byte native block, constructed in place; DisposeCore frees it with the same size.
            var p = (ClientSignaler*)VdbInterop.hkMemory_bufAlloc(16);
            try
            {
                m_signaler = p == null ? null : VdbInterop.ClientSignaler_new(p, this, m_client);
            }
            catch
            {
                VdbInterop.hkMemory_bufFree(p, 16);
                throw;
            }

            // The object handler comes first: the process handler hears it, the setup handler keeps it.
            _ObjectHandler = new ObjectHandler(m_client);
            _CustomHandler = new CustomHandler(m_client);
            _FileHandler = new FileHandler(m_client);
            _PlaybackHandler = new PlaybackHandler(m_client);
            _ProcessHandler = new ProcessHandler(m_client, _ObjectHandler);
            _SetupHandler = new SetupHandler(m_client, _ObjectHandler);
            _StatsHandler = new StatsHandler(m_client);
            _TextHandler = new TextHandler(m_client);
            _DisplayHandler = new DisplayHandler(m_client);
            _RenderSurface = new RenderSurface(m_client);
            _ProgressReporter = new ProgressReporter(m_client);

            // DisposeNative takes these off again before the surface is disposed.
            _DisplayHandler.DisplayOptionsSet.Event += _RenderSurface.OnDisplayOptionsSet;
            _StatsHandler.TimerNodeChanged += _RenderSurface.OnTimerNodeChanged;
            _StatsHandler.TimerNodesCleared += _RenderSurface.OnTimerNodesCleared;
        }

        /// <summary>
        /// Steps the native client: it delivers what its connection received, raises the command
        /// signals and completes frames (each raising FrameCompleted). The first call on a thread
        /// makes that thread the background thread, with its own memory router.
        /// </summary>
        public FrameState Process(float timeout)
        {
            if (m_backgroundThreadInitialized == 0)
            {
                VdbInterop.hkMemory_setDefaultAllocatorForCurrentThread(VdbInterop.hkDefaultMemory_instance());
                m_backgroundThreadRouter = VdbInterop.hkMemory_getMemoryRouter();
                m_backgroundThreadInitialized = 1;
            }

            return (FrameState)VdbInterop.hkVdbClient_step(m_client, timeout);
        }

        public void EnableServerDiscovery(ushort port, float intervalMs)
        {
            VdbInterop.hkVdbClient_enableServerDiscovery(m_client, port, intervalMs);
        }

        private void DisposeCore()
        {
            // Reverse order of construction; the render surface is disposed by DisposeNative.
            _ProgressReporter.Dispose();
            _DisplayHandler.Dispose();
            _TextHandler.Dispose();
            _StatsHandler.Dispose();
            _SetupHandler.Dispose();
            _ProcessHandler.Dispose();
            _PlaybackHandler.Dispose();
            _FileHandler.Dispose();
            _CustomHandler.Dispose();
            _ObjectHandler.Dispose();

            // The signaler leaves the client's signals before the client goes, so the client's
            // teardown raises nothing into this object.
            if (m_signaler != null)
            {
                VdbInterop.ClientSignaler_dispose(m_signaler);
                VdbInterop.hkMemory_bufFree(m_signaler, 16);
                m_signaler = null;
            }

            VdbInterop.hkReferencedObject_removeReference((hkReferencedObject*)m_client);
            m_client = null;
        }
    }
}

//
// FrameCompletedEventArgs
//

namespace Havok.Vdb
{
    public sealed class FrameCompletedEventArgs
    {
        internal long _FrameNumber;
        public long FrameNumber { get => _FrameNumber; }

        internal long _StartTime;
        public long StartTime { get => _StartTime; }

        internal long _Duration;
        public long Duration { get => _Duration; }
    }
}

//
// FrameCompletedEventSource
//

namespace Havok.Vdb
{
    public unsafe class FrameCompletedEventSource
    {
        FrameCompletedEventHandler m_delegate;
        public event FrameCompletedEventHandler Event { add => m_delegate += value; remove => m_delegate -= value; }
        public void raise_Event(Client a1, FrameCompletedEventArgs a0)
        {
            if (m_delegate is not null) m_delegate(a1, a0);
        }
        public bool HasListeners { get => m_delegate is not null; }
    }
}

//
// ConnectionEventSource
//

namespace Havok.Vdb
{
    public unsafe class ConnectionEventSource
    {
        ConnectionEventHandler m_delegate;
        public event ConnectionEventHandler Event { add => m_delegate += value; remove => m_delegate -= value; }
        public void raise_Event(Client a1, ConnectionInfo a0)
        {
            if (m_delegate is not null) m_delegate(a1, a0);
        }
        public bool HasListeners { get => m_delegate is not null; }
    }
}
