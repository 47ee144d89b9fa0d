/*
 * Builds and tears down the renderer side of RenderSurface. Initialize ties a native WPF window to
 * the host panel through GC handles, shows its D3DImage in an Image child and forwards panel size
 * and mouse events. It then creates the plugin, its command signals and signaler, the camera
 * controller and widget wrappers, and the default render camera. OnRenderFrame draws one frame and
 * reports changes in HasRenderObjects. CleanupHkgRenderSurface undoes Initialize: it stops the
 * loop, releases the signaler and signals, detaches from the host, shuts down the window and drops
 * the plugin.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace Havok.Vdb
{
    public unsafe sealed partial class RenderSurface
    {
        // Takes the handlers off the host panel and removes the image; set by Initialize.
        Action m_detachFromHost;

        /// <summary>
        ///initializes the render surface: creates the renderer's window on the host panel, the
        ///plugin drawing into it, the render camera and the widgets.
        /// </summary>
        /// <param name="host">
        ///A <see cref="Panel"/> the panel the scene is shown on.
        ///</param>
        public void Initialize(Panel host)
        {
            // m_plugin is the marker of an initialized surface. It is assigned partway through
            // Initialize and reset to null only by CleanupHkgRenderSurface.
            if (m_plugin != null)
            {
                throw new System.InvalidOperationException("Render surface is already initialized");
            }

            // The WPF window keeps in its slots the panel (strongly and weakly), the panel's
            // HwndSource (weakly) and the D3DImage it presents.
            hkgWindowWpf* window = Hkg.hkgWindowWpf_create();
            var d3dImage = new D3DImage();
            // A strong handle in the window's slot keeps the panel and the image reachable for as
            // long as the window holds them.
            Module1.SetPanelTarget(Module1.AllocPanelHandle(Hkg.hkgWindowWpf_getPanelRef(window)), host);
            Module1.SetD3DImageTarget(Module1.AllocD3DImageHandle(Hkg.hkgWindowWpf_getD3DImageRef(window)), d3dImage);
            AllocWeakReference((GCHandleSlot*)Hkg.hkgWindowWpf_getPanelWeakRef(window), host);
            // PresentationSource.FromVisual returns null while the host is not yet in a
            // presentation source. The weak reference then targets null.
            AllocWeakReference((GCHandleSlot*)Hkg.hkgWindowWpf_getHwndSourceWeakRef(window), PresentationSource.FromVisual(host) as HwndSource);
            // The window itself is passed as the callback's context, so Module1.OnWindowResized
            // knows which window to update.
            Hkg.hkgWindow_setResizeCallback((hkgWindow*)window, &Module1.OnWindowResized, window);

            var image = new System.Windows.Controls.Image();
            image.Source = d3dImage;
            host.Children.Add(image);

            // The panel's size and mouse go to the window; the mouse feeds its camera input.
            var w = (IntPtr)window;
            // Each lambda turns the stored IntPtr back into the window pointer.
            SizeChangedEventHandler sizeChanged = (sender, e) => Module1.OnSizeChanged((hkgWindowWpf*)w, sender, e);
            MouseButtonEventHandler mouseDown = (sender, e) =>
            {
                // Capturing the mouse keeps move and up events arriving while a drag leaves the
                // panel; mouseUp releases the capture.
                host.CaptureMouse();
                m_capturedMousePosition = e.GetPosition(host);
                // Coordinates are truncated to ints: a press at 12.7, 40.2 reaches the window as
                // 12, 40.
                Hkg.hkgWindow_mouseButton((hkgWindow*)w, (int)m_capturedMousePosition.X, (int)m_capturedMousePosition.Y, true);
            };
            MouseButtonEventHandler mouseUp = (sender, e) =>
            {
                var position = e.GetPosition(host);
                Hkg.hkgWindow_mouseButton((hkgWindow*)w, (int)position.X, (int)position.Y, false);
                host.ReleaseMouseCapture();
            };
            MouseEventHandler mouseMove = (sender, e) =>
            {
                var position = e.GetPosition(host);
                Hkg.hkgWindow_mouseMove((hkgWindow*)w, (int)position.X, (int)position.Y);
            };
            // The handlers are kept in locals so m_detachFromHost can remove these same delegate
            // instances. A new lambda given to -= would match nothing.
            host.SizeChanged += sizeChanged;
            host.MouseDown += mouseDown;
            host.MouseUp += mouseUp;
            host.MouseMove += mouseMove;
            // CleanupHkgRenderSurface runs this once, then nulls it.
            m_detachFromHost = () =>
            {
                host.SizeChanged -= sizeChanged;
                host.MouseDown -= mouseDown;
                host.MouseUp -= mouseUp;
                host.MouseMove -= mouseMove;
                host.Children.Remove(image);
            };

            // The window starts at the panel's current size.
            Module1.OnSizeChanged(window, host, null);

            // The plugin takes over the window.
            m_plugin = Hkg.hkgVdbPlugin_create((hkgWindow*)window);
            // The plugin's display world is set up for this window right after the plugin is
            // created.
            InitializeHkgDisplayWorld((hkgWindow*)window, Hkg.hkgVdbPlugin_getDisplayWorld(m_plugin));

            // The plugin hears the geometry and display commands raised on this set, which
            // StartRenderLoop adds to the client's timer task.
            m_pluginSignals = CmdSignals.Create();
            Hkg.hkgVdbPlugin_listen(m_plugin, m_pluginSignals);

            // The block is freed in CleanupHkgRenderSurface with the same sizeof.
            RenderSurfaceSignaler* signaler = (RenderSurfaceSignaler*)Hkg.vdbAlloc(sizeof(RenderSurfaceSignaler));
            m_signaler = Hkg.RenderSurfaceSignaler_construct(signaler, this, m_plugin);

            hkgVdbCameraControl* cameraControl = Hkg.hkgVdbPlugin_getCameraControl(m_plugin);
            // Controllers are wrapped in index order, and the count is read again on each pass.
            for (int i = 0; i < Hkg.hkgVdbCameraControl_getNumControllers(cameraControl); i++)
            {
                m_cameraControllers.Add(new CameraControllerImpl(Hkg.hkgVdbCameraControl_getController(cameraControl, i)));
            }

            m_renderCameraName = DefaultCameraName;
            m_renderCameraProperties = new CameraProperties(this, m_renderCameraName);
            // The default camera goes into the same name map as cameras added later through
            // OnCameraAdded.
            m_cameraNameToCameraProperties[m_renderCameraName] = m_renderCameraProperties;

            hkgVdbWidgetManager* widgetManager = Hkg.hkgVdbPlugin_getWidgetManager(m_plugin);
            for (int i = 0; i < Hkg.hkgVdbWidgetManager_getNumWidgets(widgetManager); i++)
            {
                m_widgets.Add(new RenderWidgetImpl(Hkg.hkgVdbWidgetManager_getWidget(widgetManager, i)));
            }

            // The camera properties are applied last, once the controllers and widgets are in
            // place.
            m_renderCameraProperties.Reapply();
        }

        static void AllocWeakReference(GCHandleSlot* slot, object target)
        {
            Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)slot), new WeakReference(target));
        }

        /// <summary>
        ///renders one frame; the window's timer task runs it once per tick.
        /// </summary>
        internal void OnRenderFrame()
        {
            Hkg.hkgVdbPlugin_render(m_plugin);

            // The camera properties are refreshed after the frame renders.
            m_renderCameraProperties.UpdateFromBackendPerFrame();

            bool hasRenderObjects = HasRenderObjects;
            // The event fires only on a transition. If HasRenderObjects goes from false to true,
            // it fires once, and later frames that stay true raise nothing. m_hadRenderObjects is
            // updated after the handlers run.
            if (hasRenderObjects != m_hadRenderObjects)
            {
                OnHasRenderObjectsChanged(hasRenderObjects);
                m_hadRenderObjects = hasRenderObjects;
            }
        }

        internal void OnTimerNodeChanged(StatsHandler sender, ITimerNode node)
        {
            if (m_plugin == null)
            {
                throw new System.InvalidOperationException("Cannot change timer properties before initializing.");
            }

            // Without a stat line graph widget, the node change is ignored.
            hkgVdbStatLineGraphWidget* graphWidget = Hkg.hkgVdbWidgetManager_getStatLineGraphWidget(Hkg.hkgVdbPlugin_getWidgetManager(m_plugin));
            if (graphWidget != null)
            {
                // The native call takes a null-terminated UTF-8 path.
                byte[] path = System.Text.Encoding.UTF8.GetBytes(node.Path + "\0");
                fixed (byte* p = path)
                {
                    // Only the StatLineGraph bit decides: set, the path is added to the graph;
                    // clear, it is removed.
                    if ((node.Enabled & ITimerNode.EnabledFlags.StatLineGraph) != 0)
                    {
                        Hkg.hkgVdbStatLineGraphWidget_addStat(graphWidget, (sbyte*)p);
                    }
                    else
                    {
                        Hkg.hkgVdbStatLineGraphWidget_removeStat(graphWidget, (sbyte*)p);
                    }
                }
            }
        }

        void SetClearColor(Color color)
        {
            m_clearColor = color;
            // The color is stored before it is written to the display world.
            Hkg.hkgDisplayWorld_setClearColor(Hkg.hkgVdbPlugin_getDisplayWorld(m_plugin), Module1.WriteColor(color));
        }

        void ResetLighting()
        {
            Hkg.hkgLightManager_setDefaultLights(Hkg.hkgDisplayWorld_getLightManager(Hkg.hkgVdbPlugin_getDisplayWorld(m_plugin)));
        }

        /// <summary>
        ///releases the renderer side; does nothing when there is none (before Initialize, or run
        ///a second time).
        /// </summary>
        void CleanupHkgRenderSurface()
        {
            if (m_plugin == null)
            {
                return;
            }

            // The render loop is stopped before anything it uses is released.
            StopRenderLoop();

            if (m_signaler != null)
            {
                Hkg.RenderSurfaceSignaler_dispose(m_signaler);
                Hkg.vdbFree(m_signaler, sizeof(RenderSurfaceSignaler));
                m_signaler = null;
            }

            if (m_pluginSignals != null)
            {
                Module1.DestroyCmdSignals(m_pluginSignals, 1);
                m_pluginSignals = null;
            }

            // The managed wrappers are dropped before the plugin that owns their native objects
            // goes away.
            m_widgets.Clear();
            m_cameraControllers.Clear();
            m_renderCameraController = null;

            // This removes the host handlers and the image; it is null if Initialize stopped
            // before setting it.
            if (m_detachFromHost != null)
            {
                m_detachFromHost();
                m_detachFromHost = null;
            }

            // The window is fetched from the plugin before the plugin's reference is dropped.
            Module1.ShutdownWindow((hkgWindowWpf*)Hkg.hkgVdbPlugin_getWindow(m_plugin));

            Hkg.hkReferencedObject_removeReference((hkReferencedObject*)m_plugin);
            // Clearing m_plugin turns later calls of this method into no-ops, and Initialize no
            // longer sees the surface as initialized.
            m_plugin = null;
        }
    }
}
