using System;
using System.Runtime.InteropServices;
using Havok.Vdb;

namespace Havok.Vdb
{
    /// <summary>
    /// A RenderSurfaceSignaler holds a GCHandle to its RenderSurface (what Module1's RenderSurfaceSlot functions
    /// read), then one subscription slot per renderer signal it forwards: the window's timer tick
    /// (one frame), its camera input's drag threshold, the selection widget's changes and the
    /// cameras the camera control adds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RenderSurfaceSignaler
    {
        internal RenderSurfaceSlot surface;
        internal long frameSlot;
        internal long dragSlot;
        internal long selectionSlot;
        internal long cameraSlot;
    }
}

internal static unsafe partial class Hkg
{
    internal static RenderSurfaceSignaler* RenderSurfaceSignaler_construct(RenderSurfaceSignaler* mem, RenderSurface owner, hkgVdbPlugin* plugin)
    {
        Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)&mem->surface), owner);

        var window = RenderWindow.Of(hkgVdbPlugin_getWindow(plugin));
        Native.Connect(&mem->frameSlot, window.TimerTick, (WindowEventHandler)(w => Module1.GetRenderSurfaceTarget(&mem->surface).OnRenderFrame()));
        Native.Connect(&mem->dragSlot, window.DragThresholdCrossed, (WindowEventHandler)(w => Module1.GetRenderSurfaceTarget(&mem->surface).OnInputDragThresholdCrossed()));
        var selectionWidget = Native.Get<SelectionWidgetState>(hkgVdbWidgetManager_getSelectionWidget(hkgVdbPlugin_getWidgetManager(plugin)));
        Native.Connect(&mem->selectionSlot, selectionWidget.SelectionChanged, (SelectionChangedHandler)((widget, info) => RenderSurfaceSignaler_onSelectionChanged(mem, widget, info)));
        var cameraControl = Native.Get<CameraControlState>(hkgVdbPlugin_getCameraControl(plugin));
        Native.Connect(&mem->cameraSlot, cameraControl.CameraAdded, (CameraAddedHandler)(info => Module1.GetRenderSurfaceTarget(&mem->surface).OnCameraAdded(Marshal.PtrToStringUTF8((IntPtr)hkgVdbCameraInfo_getName(info)))));
        return mem;
    }

    /// <summary>Unsubscribes and frees the handle; mem itself stays allocated.</summary>
    internal static void RenderSurfaceSignaler_dispose(RenderSurfaceSignaler* signaler)
    {
        Native.ReleaseSlot(&signaler->frameSlot);
        Native.ReleaseSlot(&signaler->dragSlot);
        Native.ReleaseSlot(&signaler->selectionSlot);
        Native.ReleaseSlot(&signaler->cameraSlot);
        Module1.FreeRenderSurfaceHandle(&signaler->surface);
    }
}
