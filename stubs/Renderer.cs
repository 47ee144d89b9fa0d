// Stands in for the native engine SDK's renderer (hkg*) and its VdbSystem, which are not available
// here; this is not their code. It draws nothing. It keeps the state the render surface reads: the
// plugin with its WPF window (viewports, the first holding the render camera), display context,
// display world (clear colour, light manager), widget manager (selection and stat line graph
// widgets) and render manager (geometry control and its render objects).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Havok.Vdb;

namespace Havok.Vdb
{
    internal struct VdbSystem
    {
        long opaque;
    }

    /// <summary>A selection set as read through its count: an array of ids.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SelectionCountRecord
    {
        internal ulong* Data;
        internal int Size;
        internal int Capacity;
    }
}

internal struct hkgVdbRenderManager
{
    long opaque;
}
internal struct hkgVdbRenderObjects
{
    long opaque;
}
internal enum HKG_WINDOW_MSG_STATUS : int
{
    HKG_WINDOW_MSG_TERMINATE,
}
namespace hkg.flags
{
    internal enum HKG_WINDOW_CREATE_FLAG : uint
    {
    }
    internal enum HKG_WINDOW_BUFFERS : int
    {
    }
}

/// <summary>
/// The renderer system: one per process, counting the references its users hold, and bound to
/// the thread that created it.
/// </summary>
internal sealed unsafe class VdbSystemState : NativeObject
{
    internal static readonly VdbSystem* Instance = Native.New<VdbSystem>(new VdbSystemState());

    internal readonly int CreatingThread = Environment.CurrentManagedThreadId;
    internal int References;
}

/// <summary>hkgCamera: from at byte 16, to at 32, up at 48 and world up at 64, each an hkVector4f.</summary>
internal sealed unsafe partial class RenderCamera : NativeObject
{
    internal const int FromOffset = 16;
    internal const int ToOffset = 32;

    internal static hkgCamera* Create()
    {
        var p = Native.New<hkgCamera>(new RenderCamera());
        var from = (float*)((byte*)p + FromOffset);
        from[0] = 10; from[1] = 10; from[2] = 10;
        ((float*)((byte*)p + UpOffset))[1] = 1;
        ((float*)((byte*)p + WorldUpOffset))[1] = 1;
        return p;
    }
}

/// <summary>hkgViewport: its render camera, its size and its navigation keys.</summary>
internal sealed unsafe class RenderViewport : NativeObject
{
    internal readonly hkgCamera* RenderCamera = global::RenderCamera.Create();
    internal readonly Dictionary<HKG_KEY_NAVIGATION_DIRECTION, sbyte> NavigationKeys = new Dictionary<HKG_KEY_NAVIGATION_DIRECTION, sbyte>();
    internal int Width;
    internal int Height;

    internal override void Destroy() { Native.RemoveReference(RenderCamera); }
}

internal unsafe delegate void WindowEventHandler(hkgWindow* window);

/// <summary>
/// hkgWindowWpf. Its block holds the gcroot-style slots of the WPF side: a weak reference to the
/// panel (WeakPanelSlot) at byte 8, a weak reference to the panel's HwndSource (WeakHwndSourceSlot) at 16, the D3DImage (D3DImageSlot)
/// at 24 and the panel (PanelSlot) at 32. Its timer task raises TimerTick once per tick; its camera input
/// raises DragThresholdCrossed once per press when the mouse moves past the drag threshold.
/// </summary>
internal sealed unsafe class RenderWindow : NativeObject
{
    internal const int PanelWeakOffset = 8;
    internal const int HwndSourceWeakOffset = 16;
    internal const int D3DImageOffset = 24;
    internal const int PanelOffset = 32;
    internal const int DragThreshold = 4;

    internal readonly List<IntPtr> Viewports = new List<IntPtr>();
    internal readonly Signal TimerTick = new Signal();
    internal readonly Signal DragThresholdCrossed = new Signal();
    internal int Width;
    internal int Height;

    delegate*<hkgWindow*, uint, uint, void*, void> m_resizeCallback;
    void* m_resizeContext;
    DispatcherTimer m_timer;
    bool m_pressed;
    bool m_dragging;
    int m_pressX;
    int m_pressY;

    internal static hkgWindowWpf* Create()
    {
        var state = new RenderWindow();
        var p = Native.New<hkgWindowWpf>(state);
        state.Viewports.Add((IntPtr)Native.New<hkgViewport>(new RenderViewport()));
        return p;
    }

    internal static RenderWindow Of(hkgWindow* p) { return Native.Get<RenderWindow>(p); }

    internal void SetResizeCallback(delegate*<hkgWindow*, uint, uint, void*, void> callback, void* userContext)
    {
        m_resizeCallback = callback;
        m_resizeContext = userContext;
    }

    internal void Resize(int width, int height)
    {
        Width = width;
        Height = height;
        if (m_resizeCallback != null) m_resizeCallback((hkgWindow*)Self, (uint)width, (uint)height, m_resizeContext);
    }

    /// <summary>Starts the timer on the calling thread's dispatcher; each tick is one frame.</summary>
    internal void StartTimer()
    {
        if (m_timer == null)
        {
            m_timer = new DispatcherTimer(DispatcherPriority.Render) { Interval = TimeSpan.FromMilliseconds(16) };
            m_timer.Tick += (sender, e) => Tick();
        }
        m_timer.Start();
    }

    internal void StopTimer()
    {
        if (m_timer != null) m_timer.Stop();
    }

    void Tick()
    {
        foreach (var d in TimerTick.Subscribers<WindowEventHandler>()) d((hkgWindow*)Self);
    }

    internal void MouseButton(int x, int y, bool down)
    {
        m_pressed = down;
        m_dragging = false;
        m_pressX = x;
        m_pressY = y;
    }

    internal void MouseMove(int x, int y)
    {
        if (m_pressed && !m_dragging && (Math.Abs(x - m_pressX) > DragThreshold || Math.Abs(y - m_pressY) > DragThreshold))
        {
            m_dragging = true;
            foreach (var d in DragThresholdCrossed.Subscribers<WindowEventHandler>()) d((hkgWindow*)Self);
        }
    }

    /// <summary>Stops the timer, drops the signals' subscribers and the viewports; safe to run again.</summary>
    internal void Shutdown()
    {
        StopTimer();
        m_timer = null;
        m_resizeCallback = null;
        TimerTick.Clear();
        DragThresholdCrossed.Clear();
        foreach (var v in Viewports) Native.RemoveReference((void*)v);
        Viewports.Clear();
    }

    internal override void Destroy() { Shutdown(); }
}

/// <summary>hkgDisplayContext: the viewport being drawn.</summary>
internal sealed unsafe class DisplayContext : NativeObject
{
    internal hkgViewport* CurrentViewport;
}

internal struct LightState
{
    internal float X;
    internal float Y;
    internal float Z;
    internal uint Color;
}

/// <summary>hkgLightManager: directional lights (direction and packed ARGB colour).</summary>
internal sealed class LightManager : NativeObject
{
    internal readonly List<LightState> Lights = new List<LightState>();

    internal void SetDefaultLights()
    {
        Lights.Clear();
        Lights.Add(new LightState { X = -1, Y = -1, Z = -1, Color = 0xFFFFFFFF });
        Lights.Add(new LightState { X = 1, Y = 0.5f, Z = 1, Color = 0xFF606060 });
    }
}

/// <summary>hkgDisplayWorld: the clear colour (packed ARGB) and the light manager.</summary>
internal sealed unsafe class DisplayWorld : NativeObject
{
    internal uint ClearColor;
    internal readonly hkgLightManager* LightManager = Native.New<hkgLightManager>(new LightManager());

    internal override void Destroy() { Native.RemoveReference(LightManager); }
}

/// <summary>
/// hkgVdbSelectionWidget: the highlighted ids at byte 16 and the selected ids at byte 32, each an
/// array (SelectionSet).
/// </summary>
internal sealed unsafe partial class SelectionWidgetState : NativeObject
{
    internal const int HighlightedOffset = 16;
    internal const int SelectedOffset = 32;

    internal override void Destroy()
    {
        Native.Free(((NativeArray*)((byte*)Self + HighlightedOffset))->Data);
        Native.Free(((NativeArray*)((byte*)Self + SelectedOffset))->Data);
    }
}

/// <summary>hkgVdbStatLineGraphWidget: the paths of the timers it graphs.</summary>
internal sealed class StatLineGraphWidgetState : NativeObject
{
    internal readonly List<string> Stats = new List<string>();
}

/// <summary>hkgVdbWidgetManager: its widgets, in drawing order.</summary>
internal sealed unsafe class WidgetManager : NativeObject
{
    internal readonly hkgVdbSelectionWidget* Selection = Native.New<hkgVdbSelectionWidget>(new SelectionWidgetState());
    internal readonly hkgVdbStatLineGraphWidget* StatLineGraph = Native.New<hkgVdbStatLineGraphWidget>(new StatLineGraphWidgetState());
    internal readonly List<IntPtr> Widgets = new List<IntPtr>();

    internal WidgetManager()
    {
        Widgets.Add((IntPtr)Selection);
        Widgets.Add((IntPtr)StatLineGraph);
    }

    internal override void Destroy()
    {
        foreach (var w in Widgets) Native.RemoveReference((void*)w);
    }
}

/// <summary>hkgVdbRenderObjects: the ids of the render objects, in order.</summary>
internal sealed class RenderObjectList : NativeObject
{
    internal readonly List<ulong> Ids = new List<ulong>();
}

/// <summary>
/// hkgVdbGeometryControl: geometries stay until removed; displayed (immediate) objects stay until
/// the next display flush.
/// </summary>
internal sealed unsafe class GeometryControl : NativeObject
{
    internal readonly hkgVdbRenderObjects* RenderObjects = Native.New<hkgVdbRenderObjects>(new RenderObjectList());
    readonly HashSet<ulong> m_displayed = new HashSet<ulong>();

    List<ulong> Ids { get { return Native.Get<RenderObjectList>(RenderObjects).Ids; } }

    internal void AddGeometry(ulong id)
    {
        m_displayed.Remove(id);
        if (!Ids.Contains(id)) Ids.Add(id);
    }

    internal void RemoveGeometry(ulong id)
    {
        m_displayed.Remove(id);
        Ids.Remove(id);
    }

    internal void Display(ulong id)
    {
        if (!Ids.Contains(id))
        {
            Ids.Add(id);
            m_displayed.Add(id);
        }
    }

    internal void Flush()
    {
        foreach (var id in m_displayed) Ids.Remove(id);
        m_displayed.Clear();
    }

    internal override void Destroy() { Native.RemoveReference(RenderObjects); }
}

/// <summary>hkgVdbRenderManager: the geometry control.</summary>
internal sealed unsafe class RenderManager : NativeObject
{
    internal readonly hkgVdbGeometryControl* GeometryControl = Native.New<hkgVdbGeometryControl>(new GeometryControl());

    internal override void Destroy() { Native.RemoveReference(GeometryControl); }
}

internal enum GeometryCmdType { Add, Remove }

// Command signal subscribers, as the client raises them.
internal unsafe delegate void GeometryCmdReceivedHandler(hkVdbCmdSignalContext* context, GeometryCmdType type, ulong id);
internal unsafe delegate void DisplayCmdReceivedHandler(hkVdbCmdSignalContext* context, ulong id);
internal unsafe delegate void FlushDisplayHandler(hkVdbCmdSignalContext* context);

/// <summary>
/// hkgVdbPlugin: owns its window (the reference it was created with), display context, display
/// world, widget manager, render manager and camera control. The command signal sets it listens
/// to feed the geometry control and the cameras.
/// </summary>
internal sealed unsafe class VdbPlugin : NativeObject
{
    internal hkgWindow* Window;
    internal readonly hkgDisplayContext* Context = Native.New<hkgDisplayContext>(new DisplayContext());
    internal readonly hkgDisplayWorld* DisplayWorld = Native.New<hkgDisplayWorld>(new DisplayWorld());
    internal readonly hkgVdbWidgetManager* WidgetManager = Native.New<hkgVdbWidgetManager>(new WidgetManager());
    internal readonly hkgVdbRenderManager* RenderManager = Native.New<hkgVdbRenderManager>(new RenderManager());
    internal readonly hkgVdbCameraControl* CameraControl = Native.New<hkgVdbCameraControl>(new CameraControlState());
    readonly List<Subscription> m_subscriptions = new List<Subscription>();

    internal static hkgVdbPlugin* Create(hkgWindow* window)
    {
        var state = new VdbPlugin { Window = window };
        Native.Get<DisplayContext>(state.Context).CurrentViewport = (hkgViewport*)RenderWindow.Of(window).Viewports[0];
        return Native.New<hkgVdbPlugin>(state);
    }

    internal static VdbPlugin Of(hkgVdbPlugin* p) { return Native.Get<VdbPlugin>(p); }

    GeometryControl Geometry { get { return Native.Get<GeometryControl>(Native.Get<RenderManager>(RenderManager).GeometryControl); } }

    internal void Listen(hkVdbCmdSignals* signals)
    {
        var set = CmdSignals.Of(signals);
        Subscribe(set.GeometryCmdReceived, (GeometryCmdReceivedHandler)((context, type, id) =>
        {
            if (type == GeometryCmdType.Add) Geometry.AddGeometry(id); else Geometry.RemoveGeometry(id);
        }));
        Subscribe(set.DisplayCmdReceived, (DisplayCmdReceivedHandler)((context, id) => Geometry.Display(id)));
        Subscribe(set.FlushDisplay, (FlushDisplayHandler)(context => Geometry.Flush()));
        Subscribe(set.CameraCmdReceived, (CameraCmdReceivedHandler)((context, name, from, to) => Native.Get<CameraControlState>(CameraControl).OnCameraCmd(name, from, to)));
    }

    void Subscribe(Signal signal, Delegate handler)
    {
        signal.Add(handler);
        m_subscriptions.Add(new Subscription { Signal = signal, Handler = handler });
    }

    internal override void Destroy()
    {
        foreach (var s in m_subscriptions) s.Signal.Remove(s.Handler);
        Native.RemoveReference(CameraControl);
        Native.RemoveReference(RenderManager);
        Native.RemoveReference(WidgetManager);
        Native.RemoveReference(DisplayWorld);
        Native.RemoveReference(Context);
        Module1.hkgWindow_removeReference(Window);
    }
}

internal static unsafe partial class Hkg
{
    internal static VdbSystem* VdbSystem_get() { return VdbSystemState.Instance; }

    internal static void VdbSystem_addReference(VdbSystem* system) { System.Threading.Interlocked.Increment(ref Native.Get<VdbSystemState>(system).References); }

    internal static void VdbSystem_removeReference(VdbSystem* system) { System.Threading.Interlocked.Decrement(ref Native.Get<VdbSystemState>(system).References); }

    internal static void VdbSystem_checkThread(VdbSystem* system)
    {
        if (Environment.CurrentManagedThreadId != Native.Get<VdbSystemState>(system).CreatingThread)
        {
            throw new InvalidOperationException("VdbSystem is used on a thread other than the one that created it");
        }
    }

    /// <summary>A WPF window with one viewport; the caller holds its one reference.</summary>
    internal static hkgWindowWpf* hkgWindowWpf_create() { return RenderWindow.Create(); }

    internal static WeakPanelSlot* hkgWindowWpf_getPanelWeakRef(hkgWindowWpf* window) { return (WeakPanelSlot*)((byte*)window + RenderWindow.PanelWeakOffset); }
    internal static WeakHwndSourceSlot* hkgWindowWpf_getHwndSourceWeakRef(hkgWindowWpf* window) { return (WeakHwndSourceSlot*)((byte*)window + RenderWindow.HwndSourceWeakOffset); }
    internal static D3DImageSlot* hkgWindowWpf_getD3DImageRef(hkgWindowWpf* window) { return (D3DImageSlot*)((byte*)window + RenderWindow.D3DImageOffset); }
    internal static PanelSlot* hkgWindowWpf_getPanelRef(hkgWindowWpf* window) { return (PanelSlot*)((byte*)window + RenderWindow.PanelOffset); }

    internal static void hkgWindowWpf_addTimerTask(hkgWindowWpf* window) { RenderWindow.Of((hkgWindow*)window).StartTimer(); }
    internal static void hkgWindowWpf_removeTimerTask(hkgWindowWpf* window) { RenderWindow.Of((hkgWindow*)window).StopTimer(); }

    internal static void hkgWindow_setResizeCallback(hkgWindow* window, delegate*<hkgWindow*, uint, uint, void*, void> callback, void* userContext) { RenderWindow.Of(window).SetResizeCallback(callback, userContext); }

    internal static void hkgWindow_mouseButton(hkgWindow* window, int x, int y, bool down) { RenderWindow.Of(window).MouseButton(x, y, down); }
    internal static void hkgWindow_mouseMove(hkgWindow* window, int x, int y) { RenderWindow.Of(window).MouseMove(x, y); }

    internal static hkgViewport* hkgViewport_getNthViewport(hkgWindow* window, int n) { return (hkgViewport*)RenderWindow.Of(window).Viewports[n]; }

    internal static void hkgViewport_setKeyNavigation(hkgViewport* viewport, HKG_KEY_NAVIGATION_DIRECTION direction, sbyte vkey) { Native.Get<RenderViewport>(viewport).NavigationKeys[direction] = vkey; }

    /// <summary>A plugin drawing into window; it takes over the caller's reference on window.</summary>
    internal static hkgVdbPlugin* hkgVdbPlugin_create(hkgWindow* window) { return VdbPlugin.Create(window); }

    internal static hkgWindow* hkgVdbPlugin_getWindow(hkgVdbPlugin* plugin) { return VdbPlugin.Of(plugin).Window; }
    internal static hkgDisplayWorld* hkgVdbPlugin_getDisplayWorld(hkgVdbPlugin* plugin) { return VdbPlugin.Of(plugin).DisplayWorld; }
    internal static hkgVdbWidgetManager* hkgVdbPlugin_getWidgetManager(hkgVdbPlugin* plugin) { return VdbPlugin.Of(plugin).WidgetManager; }
    internal static hkgVdbRenderManager* hkgVdbPlugin_getRenderManager(hkgVdbPlugin* plugin) { return VdbPlugin.Of(plugin).RenderManager; }

    /// <summary>The plugin hears the geometry, display and camera commands raised on signals.</summary>
    internal static void hkgVdbPlugin_listen(hkgVdbPlugin* plugin, hkVdbCmdSignals* signals) { VdbPlugin.Of(plugin).Listen(signals); }

    /// <summary>Draws one frame: the stand-in draws nothing.</summary>
    internal static void hkgVdbPlugin_render(hkgVdbPlugin* plugin) { }

    internal static void hkgDisplayWorld_setClearColor(hkgDisplayWorld* world, uint color) { Native.Get<DisplayWorld>(world).ClearColor = color; }
    internal static hkgLightManager* hkgDisplayWorld_getLightManager(hkgDisplayWorld* world) { return Native.Get<DisplayWorld>(world).LightManager; }
    internal static void hkgLightManager_setDefaultLights(hkgLightManager* lightManager) { Native.Get<LightManager>(lightManager).SetDefaultLights(); }

    internal static int hkgVdbWidgetManager_getNumWidgets(hkgVdbWidgetManager* manager) { return Native.Get<WidgetManager>(manager).Widgets.Count; }
    internal static hkgVdbWidget* hkgVdbWidgetManager_getWidget(hkgVdbWidgetManager* manager, int i) { return (hkgVdbWidget*)Native.Get<WidgetManager>(manager).Widgets[i]; }
    internal static hkgVdbSelectionWidget* hkgVdbWidgetManager_getSelectionWidget(hkgVdbWidgetManager* manager) { return Native.Get<WidgetManager>(manager).Selection; }
    internal static hkgVdbStatLineGraphWidget* hkgVdbWidgetManager_getStatLineGraphWidget(hkgVdbWidgetManager* manager) { return Native.Get<WidgetManager>(manager).StatLineGraph; }

    internal static void hkgVdbStatLineGraphWidget_addStat(hkgVdbStatLineGraphWidget* widget, sbyte* path)
    {
        var stats = Native.Get<StatLineGraphWidgetState>(widget).Stats;
        var s = Marshal.PtrToStringUTF8((IntPtr)path);
        if (!stats.Contains(s)) stats.Add(s);
    }

    internal static void hkgVdbStatLineGraphWidget_removeStat(hkgVdbStatLineGraphWidget* widget, sbyte* path) { Native.Get<StatLineGraphWidgetState>(widget).Stats.Remove(Marshal.PtrToStringUTF8((IntPtr)path)); }

    internal static void hkgVdbStatLineGraphWidget_clearData(hkgVdbStatLineGraphWidget* widget) { Native.Get<StatLineGraphWidgetState>(widget).Stats.Clear(); }

    internal static hkgVdbSelectionWidget.SelectionSet* hkgVdbSelectionWidget_getHighlightedObjects(hkgVdbSelectionWidget* widget) { return (hkgVdbSelectionWidget.SelectionSet*)((byte*)widget + SelectionWidgetState.HighlightedOffset); }
    internal static hkgVdbSelectionWidget.SelectionSet* hkgVdbSelectionWidget_getSelectedObjects(hkgVdbSelectionWidget* widget) { return (hkgVdbSelectionWidget.SelectionSet*)((byte*)widget + SelectionWidgetState.SelectedOffset); }
    internal static int SelectionCountRecord_getSize(SelectionCountRecord* record) { return record->Size; }

    internal static hkgVdbGeometryControl* hkgVdbRenderManager_getGeometryControl(hkgVdbRenderManager* manager) { return Native.Get<RenderManager>(manager).GeometryControl; }
    internal static hkgVdbRenderObjects* hkgVdbGeometryControl_getRenderObjects(hkgVdbGeometryControl* control) { return Native.Get<GeometryControl>(control).RenderObjects; }
    internal static int hkgVdbRenderObjects_getCount(hkgVdbRenderObjects* objects) { return Native.Get<RenderObjectList>(objects).Ids.Count; }
}

internal static unsafe partial class VdbInterop
{
    internal static hkgDisplayContext* hkgPlugin_getContext(hkgVdbPlugin* plugin) { return VdbPlugin.Of(plugin).Context; }
    internal static hkgViewport* hkgContext_getCurrentViewport(hkgDisplayContext* context) { return Native.Get<DisplayContext>(context).CurrentViewport; }
    internal static hkgCamera* hkgViewport_getRenderCamera(hkgViewport* viewport) { return Native.Get<RenderViewport>(viewport).RenderCamera; }
    internal static hkVector4f* hkgCamera_getFrom(hkgCamera* camera) { return (hkVector4f*)((byte*)camera + RenderCamera.FromOffset); }
    internal static hkVector4f* hkgCamera_getTo(hkgCamera* camera) { return (hkVector4f*)((byte*)camera + RenderCamera.ToOffset); }
}

internal unsafe partial class Module1
{
    /// <summary>Releases the window: drops a reference on it.</summary>
    internal static void hkgWindow_removeReference(hkgWindow* window) { Native.RemoveReference(window); }

    /// <summary>Shuts the base window down: timer, signal subscribers and viewports.</summary>
    internal static void hkgWindow_shutdown(hkgWindow* window) { RenderWindow.Of(window).Shutdown(); }

    /// <summary>Shuts the WPF part down: frees the panel, HwndSource and D3DImage slots that are set.</summary>
    internal static void hkgWindowWpf_releaseHandles(hkgWindowWpf* window)
    {
        var panelWeak = Hkg.hkgWindowWpf_getPanelWeakRef(window);
        if (*(long*)panelWeak != 0) ReleasePanelWeakHandle(panelWeak);
        var hwndSourceWeak = Hkg.hkgWindowWpf_getHwndSourceWeakRef(window);
        if (*(long*)hwndSourceWeak != 0) ReleaseHwndSourceWeakHandle(hwndSourceWeak);
        var d3dImage = Hkg.hkgWindowWpf_getD3DImageRef(window);
        if (*(long*)d3dImage != 0) FreeD3DImageHandle(d3dImage);
        var panel = Hkg.hkgWindowWpf_getPanelRef(window);
        if (*(long*)panel != 0) FreePanelHandle(panel);
    }

    /// <summary>The WPF part of a resize: the viewports take the window's size.</summary>
    internal static void hkgWindowWpf_onResized(hkgWindowWpf* window, void* unused)
    {
        var state = RenderWindow.Of((hkgWindow*)window);
        foreach (var v in state.Viewports)
        {
            var viewport = Native.Get<RenderViewport>((void*)v);
            viewport.Width = state.Width;
            viewport.Height = state.Height;
        }
    }

    /// <summary>The panel's size changed: the window takes its size, which runs the resize callback.</summary>
    internal static void hkgWindowWpf_onPanelSizeChanged(hkgWindowWpf* window)
    {
        var panel = GetPanelTarget(Hkg.hkgWindowWpf_getPanelRef(window));
        RenderWindow.Of((hkgWindow*)window).Resize((int)panel.ActualWidth, (int)panel.ActualHeight);
    }
}

internal sealed unsafe partial class ServerFeed
{
    internal void AddGeometry(ulong id) { SendGeometry(GeometryCmdType.Add, id); }

    internal void RemoveGeometry(ulong id) { SendGeometry(GeometryCmdType.Remove, id); }

    void SendGeometry(GeometryCmdType type, ulong id)
    {
        Send(c => c.Raise<GeometryCmdReceivedHandler>(s => s.GeometryCmdReceived, d => d(c.Context, type, id)));
    }

    /// <summary>An immediate display object, shown until the next FlushDisplay.</summary>
    internal void Display(ulong id)
    {
        Send(c => c.Raise<DisplayCmdReceivedHandler>(s => s.DisplayCmdReceived, d => d(c.Context, id)));
    }

    internal void FlushDisplay()
    {
        Send(c => c.Raise<FlushDisplayHandler>(s => s.FlushDisplay, d => d(c.Context)));
    }
}
