using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace Havok.Vdb
{
    /// <summary>
    ///represents a vdb render surface.
    /// </summary>
    public unsafe sealed partial class RenderSurface : IDisposable
    {
        #region events

        public readonly HasRenderObjectsChangedEventSource HasRenderObjectsChanged;

        internal void OnHasRenderObjectsChanged([MarshalAs(UnmanagedType.U1)] bool hasRenderObjects)
        {
            HasRenderObjectsChanged.raise_Event(this, hasRenderObjects);
        }

        public readonly SelectionChangedEventSource SelectionChanged;

        internal void OnSelectionChanged(SelectionChangedEventArgs args)
        {
            SelectionChanged.raise_Event(this, args);
        }

        public readonly CameraInputDragThresholdCrossedEventSource CameraInputDragThresholdCrossed;

        internal void OnCameraInputDragThresholdCrossed()
        {
            CameraInputDragThresholdCrossed.raise_Event(this);
        }

        #endregion //events

        #region camera

        System.Windows.Point m_capturedMousePosition;

        #endregion

        #region shared objects

        Color m_clearColor;

        string m_renderCameraName;
        CameraController m_renderCameraController;

        IList<CameraController> m_cameraControllers;

        CameraProperties m_renderCameraProperties;
        IDictionary<string, CameraProperties> m_cameraNameToCameraProperties;

        IList<RenderWidget> m_widgets;

        #endregion

        #region plugin

        hkgVdbPlugin* m_plugin;
        RenderSurfaceSignaler* m_signaler;

        #endregion

        [MarshalAs(UnmanagedType.U1)]
        bool m_rendering;

        #region render

        [MarshalAs(UnmanagedType.U1)]
        bool m_hadRenderObjects;
        long m_drawFrameTicks;

        #endregion

        hkVdbClient* m_client;
        hkVdbCmdSignals* m_pluginSignals;

        internal RenderSurface(hkVdbClient* client)
        {
            HasRenderObjectsChanged = new HasRenderObjectsChangedEventSource();
            SelectionChanged = new SelectionChangedEventSource();
            CameraInputDragThresholdCrossed = new CameraInputDragThresholdCrossedEventSource();

            m_rendering = false;

            #region render
            m_hadRenderObjects = false;
            m_drawFrameTicks = 0;
            #endregion

            // RGB 31, 41, 53, a dark blue-grey background. This is only the default and is applied
            // to the native world in InitializeHkgDisplayWorld.
            m_clearColor = Color.FromRgb(31, 41, 53);

            m_cameraControllers = new List<CameraController>();
            m_cameraNameToCameraProperties = new Dictionary<string, CameraProperties>();
            m_widgets = new List<RenderWidget>();

            m_plugin = null;

            m_client = client;

            // Every surface holds one reference on the shared VdbSystem. DisposeImpl
            // releases it, so each constructed surface must be disposed exactly once to keep the
            // count balanced.
            Hkg.VdbSystem_addReference(Hkg.VdbSystem_get());
        }

        void Destroy()
        {
            // Disposal must happen on the thread VdbSystem expects, so the check comes before any
            // native cleanup.
            Hkg.VdbSystem_checkThread(Hkg.VdbSystem_get());
            CleanupHkgRenderSurface();
            DisposeImpl();
        }

        void DisposeImpl()
        {
            Hkg.VdbSystem_checkThread(Hkg.VdbSystem_get());
            CleanupHkgRenderSurface();
            // This is the release matching the addReference in the constructor. It runs on both
            // the disposing and the finalizer path.
            Hkg.VdbSystem_removeReference(Hkg.VdbSystem_get());
        }

        /// <summary>
        ///gets the hkg part of the render surface.
        /// </summary>
        /// <returns>
        ///A <see cref="hkgVdbPlugin*"/>
        ///</returns>
        internal hkgVdbPlugin* GetHkgPlugin()
        {
            return m_plugin;
        }

        /// <summary>
        ///does the actual job of resetting the display-related properties of the render surface.
        /// </summary>
        /// <param name="sender">
        ///A <see cref="DisplayHandler"/>
        ///</param>
        /// <param name="args">
        ///A <see cref="DisplayOptionsSetEventArgs"/>
        ///</param>
        internal void OnDisplayOptionsSet(DisplayHandler sender, DisplayOptionsSetEventArgs args)
        {
            // Display options arrive from the DisplayHandler. Before the plugin exists there is
            // nothing to apply them to, so the call throws rather than being ignored.
            if (m_plugin == null)
            {
                throw new System.InvalidOperationException("Cannot change display properties before initializing");
            }

            // In headlight mode the light follows the camera, so resetting it here would override
            // that. Lighting is reset only when the light is not locked.
            if (!LockLightToCamera)
            {
                ResetLighting();
            }
        }

        internal void OnTimerNodesCleared(StatsHandler sender)
        {
            if (m_plugin == null)
            {
                throw new System.InvalidOperationException("Cannot clear timer properties before initializing.");
            }

            hkgVdbStatLineGraphWidget* graphWidget = Hkg.hkgVdbWidgetManager_getStatLineGraphWidget(Hkg.hkgVdbPlugin_getWidgetManager(m_plugin));
            // The stat graph widget may be absent; in that case clearing the timers has no graph
            // data to drop.
            if (graphWidget != null)
            {
                Hkg.hkgVdbStatLineGraphWidget_clearData(graphWidget);
            }
        }

        internal void OnInputDragThresholdCrossed()
        {
            if (m_plugin == null)
            {
                throw new System.InvalidOperationException("Cannot handle input drag threshold crossing before initializing.");
            }

            CameraInputDragThresholdCrossed.raise_Event(this);
        }

        void InitializeHkgDisplayWorld(hkgWindow* window, hkgDisplayWorld* world)
        {
            // The clear color is pushed first, then lighting is reset, both on the newly created
            // display world.
            SetClearColor(m_clearColor);

            ResetLighting();
        }

        void SetCameraControllerEnabled(CameraController controller, [MarshalAs(UnmanagedType.U1)]bool enabled)
        {
            // A null controller is ignored instead of throwing.
            if (controller != null)
            {
                ((CameraControllerBase)controller).SetEnabled(enabled);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsCameraLocal(string cameraName)
        {
            var cameraInfo = GetCameraInfo(cameraName);
            // An unknown camera name gives null info and counts as not local.
            return cameraInfo != null && cameraInfo->type == hkgVdbCameraType.TYPE_LOCAL;
        }

        /// <summary>
        ///gets the color used to clear the background such that a solid color
        ///is used when rendering the scene.
        /// </summary>
        /// <value>
        ///A <see cref="Color"/>
        ///</value>
        public Color ClearColor
        {
            get
            {
                return m_clearColor;
            }
        }

        /// <summary>
        ///gets the name of the camera which is currently used in rendering the scene.
        /// </summary>
        /// <value>
        ///A <see cref="string"/>
        ///</value>
        public string RenderCameraName
        {
            get { return m_renderCameraName; }
        }

        /// <summary>
        ///gets the name of the camera which is the default to use in rendering a scene.
        /// </summary>
        /// <value>
        ///A <see cref="string"/>
        ///</value>
        public string DefaultCameraName
        {
            get { return "Local Viewport Camera"; }
        }

        /// <summary>
        ///gets or sets the value which lock the camera controller(s) to the render
        ///camera or not.
        /// </summary>
        /// <value>
        ///A <see cref="Boolean"/>
        ///</value>
        public bool LockToRenderCamera { get; set; }

        /// <summary>
        ///gets or sets the value which lock the light to the camera (headlight mode).
        /// </summary>
        /// <value>
        ///A <see cref="Boolean"/>
        ///</value>
        public bool LockLightToCamera { get; set; }

        /// <summary>
        ///gets or sets the camera controller which is currently used to control a camera.
        /// </summary>
        /// <remarks>
        ///This sets the camera controller of the default render camera.
        ///</remarks> 
        /// <value>
        ///A <see cref="CameraController"/> the camera controller.
        ///</value>
        public CameraController RenderCameraController
        {
            set
            {
                if (m_plugin == null)
                {
                    throw new System.InvalidOperationException("Cannot set render camera controller before initializing");
                }

                //when this is the local viewport camera, switch the enabled controller
                if (IsCameraLocal(m_renderCameraName))
                {
                    //if there's a current one, disable it
                    var current = m_renderCameraController;
                    if (current != null)
                    {
                        ((CameraControllerBase)current).SetEnabled(false);
                    }

                    //if there's a new one, enable it
                    if (value != null)
                    {
                        ((CameraControllerBase)value).SetEnabled(true);
                    }
                }

                // The stored value may be null. It is recorded even when the render camera is not
                // local, so switching back later finds it unchanged.
                m_renderCameraController = value;
            }

            get { return m_renderCameraController; }
        }

        /// <summary>
        ///gets the render camera properties.
        /// </summary>
        /// <value>
        ///A <see cref="CameraProperties"/>
        ///</value>
        public CameraProperties RenderCameraProperties
        {
            get { return m_renderCameraProperties; }
        }

        /// <summary>
        ///gets a read only list of the camera controllers.
        /// </summary>
        /// <value>
        ///A <see cref="IReadOnlyList"/>IReadOnlyList.&lt;T&gt;&gt;CameraController
        ///</value>
        public IReadOnlyList<CameraController> CameraControllers
        {
            // The read-only wrapper is a view over the live list, so controllers added later show
            // up in it. The cast only works because the constructor stores a List.
            get { return (m_cameraControllers as List<CameraController>).AsReadOnly(); }
        }

        /// <summary>
        ///clears all highlighted objects.
        /// </summary>
        public void ClearHighlightedObjects()
        {
            // A null list is passed to mean all objects rather than a specific subset.
            ClearHighlightedObjects(null);
        }

        /// <summary>
        ///highlight a render object.
        /// </summary>
        /// <param name="renderObject">
        ///A <see cref="RenderObject"/>
        ///</param>
        /// <returns>
        ///A <see cref="System.Boolean"/>
        ///</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HighlightObject(RenderObject renderObject)
        {
            var renderObjects = new List<RenderObject>();
            renderObjects.Add(renderObject);

            // The count from HighlightObjects becomes true when at least one object was
            // highlighted, for example 1 gives true and 0 gives false.
            return HighlightObjects(renderObjects) != 0;
        }

        /// <summary>
        ///highlight a readonly object.
        /// </summary>
        /// <param name="displayable">
        ///A <see cref="VdbReadOnlyObject"/>
        ///</param>
        /// <returns>
        ///A <see cref="System.Boolean"/>
        ///</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HighlightObject(VdbReadOnlyObject displayable)
        {
            var displayables = new List<VdbReadOnlyObject>();
            displayables.Add(displayable);

            return HighlightObjects(displayables) != 0;
        }

        /// <summary>
        ///sets several objects highlight state at once.
        /// </summary>
        /// <param name="renderObjects">
        ///A <see cref="System.Windows.Collections.IList"/>IList.&lt;T&gt;&gt;RenderObject
        ///</param>
        /// <returns>
        ///A <see cref="System.Int32"/>
        ///</returns>
        public int SetHighlightedObjects(IList<RenderObject> renderObjects)
        {
            // The existing highlight is cleared first, so the result replaces the previous set
            // rather than adding to it. The returned count covers only the new objects.
            ClearHighlightedObjects(null);
            return HighlightObjects(renderObjects);
        }

        /// <summary>
        ///sets several objects highlight state at once.
        /// </summary>
        /// <param name="displayables">
        ///A <see cref="System.Windows.Collections.IList"/>IList.&lt;T&gt;&gt;VdbReadOnlyObject
        ///</param>
        /// <returns>
        ///A <see cref="System.Int32"/>
        ///</returns>
        public int SetHighlightedObjects(IList<VdbReadOnlyObject> displayables)
        {
            // This has the same replace semantics as the RenderObject overload.
            ClearHighlightedObjects(null);
            return HighlightObjects(displayables);
        }

        /// <summary>
        ///gets the highlighted object count.
        /// </summary>
        /// <value>
        ///A <see cref="System.Int32"/>
        ///</value>
        public int HighlightedObjectCount
        {
            get
            {
                if (m_plugin != null)
                {
                    var selectionWidget = Hkg.hkgVdbWidgetManager_getSelectionWidget(Hkg.hkgVdbPlugin_getWidgetManager(m_plugin));
                    if (selectionWidget != null)
                    {
                        // Without a plugin or selection widget the count is 0 rather than an
                        // error.
                        return Hkg.SelectionCountRecord_getSize((SelectionCountRecord*)Hkg.hkgVdbSelectionWidget_getHighlightedObjects(selectionWidget));
                    }
                }

                return 0;
            }
        }

        /// <summary>
        ///clears all selected objects.
        /// </summary>
        public void ClearSelectedObjects()
        {
            ClearSelectedObjects(null);
        }

        /// <summary>
        ///selects a render object.
        /// </summary>
        /// <param name="renderObject">
        ///A <see cref="RenderObject"/>
        ///</param>
        /// <returns>
        ///A <see cref="System.Boolean"/>
        ///</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SelectObject(RenderObject renderObject)
        {
            var renderObjects = new List<RenderObject>();
            renderObjects.Add(renderObject);

            // Returns true only when at least one object ended up selected.
            return SelectObjects(renderObjects) != 0;
        }

        /// <summary>
        ///selects an object.
        /// </summary>
        /// <param name="displayable">
        ///A <see cref="VdbReadOnlyObject"/>
        ///</param>
        /// <returns>
        ///A <see cref="System.Boolean"/>
        ///</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SelectObject(VdbReadOnlyObject displayable)
        {
            var displayables = new List<VdbReadOnlyObject>();
            displayables.Add(displayable);

            return SelectObjects(displayables) != 0;
        }

        /// <summary>
        ///sets several objects selection state at once.
        /// </summary>
        /// <param name="renderObjects">
        ///A <see cref="System.Windows.Collections.IList"/>IList.&lt;T&gt;&gt;RenderObject
        ///</param>
        /// <returns>
        ///A <see cref="System.Int32"/>
        ///</returns>
        public int SetSelectedObjects(IList<RenderObject> renderObjects)
        {
            // The previous selection is cleared first, so the returned count covers only the
            // objects passed in.
            ClearSelectedObjects(null);
            return SelectObjects(renderObjects);
        }

        /// <summary>
        ///sets several objects selection state at once.
        /// </summary>
        /// <param name="displayables">
        ///A <see cref="System.Windows.Collections.IList"/>IList.&lt;T&gt;&gt;VdbReadOnlyObject
        ///</param>
        /// <returns>
        ///A <see cref="System.Int32"/>
        ///</returns>
        public int SetSelectedObjects(IList<VdbReadOnlyObject> displayables)
        {
            ClearSelectedObjects(null);
            return SelectObjects(displayables);
        }

        /// <summary>
        ///clears highlighted and selected objects.
        /// </summary>
        public void ClearHighlightedAndSelectedObjects()
        {
            ClearHighlightedAndSelectedObjects(null);
        }

        /// <summary>
        ///gets the selected object count.
        /// </summary>
        /// <value>
        ///A <see cref="System.Int32"/>
        ///</value>
        public int SelectedObjectCount
        {
            get
            {
                if (m_plugin != null)
                {
                    var selectionWidget = Hkg.hkgVdbWidgetManager_getSelectionWidget(Hkg.hkgVdbPlugin_getWidgetManager(m_plugin));
                    if (selectionWidget != null)
                    {
                        return Hkg.SelectionCountRecord_getSize((SelectionCountRecord*)Hkg.hkgVdbSelectionWidget_getSelectedObjects(selectionWidget));
                    }
                }

                return 0;
            }
        }

        /// <summary>
        ///gets a read only list of render widgets.
        /// </summary>
        /// <value>
        ///A <see cref="IReadOnlyList"/>IReadOnlyList.&lt;T&gt;&gt;RenderWidget
        ///</value>
        public IReadOnlyList<RenderWidget> Widgets
        {
            // Same as CameraControllers: this is a live read-only view over the internal List.
            get { return (m_widgets as List<RenderWidget>).AsReadOnly(); }
        }

        /// <summary>
        ///gets the render object associated with a readonly object.
        /// </summary>
        /// <param name="displayable">
        ///A <see cref="VdbReadOnlyObject"/>
        ///</param>
        /// <returns>
        ///A <see cref="RenderObject"/>
        ///</returns>
        public RenderObject GetObjectRenderObject(VdbReadOnlyObject displayable)
        {
            if (m_plugin != null)
            {
                IList<VdbReadOnlyObject> objects;
                IList<ulong> ids = null;
                
                objects = new List<VdbReadOnlyObject>();
                objects.Add(displayable);
                // ids starts as null and is filled through the ref parameter.
                ExtractDisplayableIds(objects, ref ids);

                // Only the first id is used, because exactly one displayable was passed in. When
                // no id can be extracted, the method falls through to return null.
                if (ids.Count > 0)
                {
                    var geometryControl = Hkg.hkgVdbRenderManager_getGeometryControl(Hkg.hkgVdbPlugin_getRenderManager(m_plugin));
                    var selectionWidget = Hkg.hkgVdbWidgetManager_getSelectionWidget(Hkg.hkgVdbPlugin_getWidgetManager(m_plugin));

                    // An index of -1 is passed because the object is found by id alone.
                    return new RenderObjectImpl(geometryControl, selectionWidget, ids[0], -1);
                }
            }

            return null;
        }

        /// <summary>
        ///gets the render object which is associated with this id if it exists.
        /// </summary>
        /// <remarks>
        ///May be null.
        ///</remarks> 
        /// <param name="id">
        ///A <see cref="System.UInt64"/>
        ///</param>
        /// <returns>
        ///A <see cref="RenderObject"/>
        ///</returns>
        public RenderObject GetRenderObject(ulong id)
        {
            // A RenderObject is built only when a selection widget exists; otherwise the result is
            // null. The id is not checked against existing objects, so an unknown id still
            // produces a wrapper.
            if (m_plugin != null && Hkg.hkgVdbWidgetManager_getSelectionWidget(Hkg.hkgVdbPlugin_getWidgetManager(m_plugin)) != null)
            {
                var geometryControl = Hkg.hkgVdbRenderManager_getGeometryControl(Hkg.hkgVdbPlugin_getRenderManager(m_plugin));
                var selectionWidget = Hkg.hkgVdbWidgetManager_getSelectionWidget(Hkg.hkgVdbPlugin_getWidgetManager(m_plugin));

                return new RenderObjectImpl(geometryControl, selectionWidget, id, -1);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        ///gets the camera properties associated with this name if it exists.
        /// </summary>
        /// <remarks>
        ///May be null.
        ///</remarks> 
        /// <param name="cameraName">
        ///A <see cref="System.String"/>
        ///</param>
        /// <returns>
        ///A <see cref="CameraProperties"/>
        ///</returns>
        public CameraProperties GetCameraProperties(string cameraName)
        {
            CameraProperties cameraProperties = null;
            // Dictionary.ContainsKey throws ArgumentNullException for a null name, so callers must
            // not pass null. An unknown name returns null.
            if (m_cameraNameToCameraProperties.ContainsKey(cameraName))
            {
                cameraProperties = m_cameraNameToCameraProperties[cameraName];
            }

            return cameraProperties;
        }

        public int RenderObjectCount
        {
            get
            {
                if (m_plugin != null)
                {
                    var geometryControl = Hkg.hkgVdbRenderManager_getGeometryControl(Hkg.hkgVdbPlugin_getRenderManager(m_plugin));

                    // Before initialization the count is 0. HasRenderObjects builds on this, so it
                    // reads false then.
                    return Hkg.hkgVdbRenderObjects_getCount(Hkg.hkgVdbGeometryControl_getRenderObjects(geometryControl));
                }

                return 0;
            }
        }

        public bool HasRenderObjects
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return RenderObjectCount > 0;
            }
        }

        /// <summary>
        ///starts the render loop of this render surface.
        /// </summary>
        public void StartRenderLoop()
        {
            // Calling this again while already rendering does nothing, so the signal set is never
            // added twice.
            if (!m_rendering)
            {
                if (m_plugin == null)
                {
                    throw new System.InvalidOperationException("Cannot start render loop without initializing");
                }

                hkVdbConnection* connection = Hkg.hkVdbClient_getConnection(m_client, hkVdbConnectionUse.Enum.ALL);
                if (connection != null)
                {
                    // A connection that already has a remote end stops the start here, while no
                    // connection, or one without a remote end, lets it go ahead. m_rendering is
                    // still false at this point, so a later call can retry.
                    if (Hkg.hkVdbConnection_getRemote(connection) != null)
                    {
                        throw new System.InvalidOperationException("Cannot start render loop after connecting the client");
                    }
                }

                m_rendering = true;

                // The plugin signal set is registered with the client's timer task before the
                // window timer resumes, so the first rendered tick already has the plugin signals
                // attached.
                Hkg.hkVdbTimerTask_addSignalSet(Hkg.hkVdbClient_getTimerTask(m_client), m_pluginSignals);

                ResumeRenderLoop();
            }
        }

        /// <summary>
        ///suspends the render loop of this render surface.
        /// </summary>
        public void SuspendRenderLoop()
        {
            if (m_plugin == null)
            {
                throw new System.InvalidOperationException("Cannot suspend render loop without initializing");
            }

            // Only the window timer task is removed here; m_rendering and the client signal set
            // stay as they are. A suspended loop therefore counts as still rendering, and
            // ResumeRenderLoop can restart it without calling StartRenderLoop again.
            Hkg.hkgWindowWpf_removeTimerTask((hkgWindowWpf*)Hkg.hkgVdbPlugin_getWindow(m_plugin));
        }

        /// <summary>
        ///resumes the render loop of this render surface.
        /// </summary>
        public void ResumeRenderLoop()
        {
            if (m_plugin == null)
            {
                throw new System.InvalidOperationException("Cannot resume render loop without initializing");
            }

            // Adds the window timer task without checking m_rendering. Calling this on a surface
            // that was never started still drives the window timer.
            Hkg.hkgWindowWpf_addTimerTask((hkgWindowWpf*)Hkg.hkgVdbPlugin_getWindow(m_plugin));
        }

        /// <summary>
        ///stops the render loop of this render surface.
        /// </summary>
        public void StopRenderLoop()
        {
            if (m_rendering)
            {
                // The flag is cleared first, so a second StopRenderLoop call returns at once
                // instead of removing the signal set twice.
                m_rendering = false;

                // This undoes the addSignalSet made in StartRenderLoop. Start and Stop are paired
                // through m_rendering, so each call runs at most once per start.
                Hkg.hkVdbTimerTask_removeSignalSet(Hkg.hkVdbClient_getTimerTask(m_client), m_pluginSignals);
                
                SuspendRenderLoop();
            }
        }

        public void SetMovementKey(KeyNavigationDirection direction, Key key)
        {
            if (m_plugin != null && Hkg.hkgVdbPlugin_getWindow(m_plugin) != null)
            {
                // Navigation keys are set only on the first viewport of the window.
                hkgViewport* viewport = Hkg.hkgViewport_getNthViewport(Hkg.hkgVdbPlugin_getWindow(m_plugin), 0);
                // Keys not listed below keep the value 0, which is still passed to
                // setKeyNavigation.
                HKG_KEYBOARD_VKEY vkey = 0;

                switch (key)
                {
                    // Number pad
                    case Key.NumPad0: vkey = HKG_KEYBOARD_VKEY.NUMPAD0; break;
                    case Key.NumPad1: vkey = HKG_KEYBOARD_VKEY.NUMPAD1; break;
                    case Key.NumPad2: vkey = HKG_KEYBOARD_VKEY.NUMPAD2; break;
                    case Key.NumPad3: vkey = HKG_KEYBOARD_VKEY.NUMPAD3; break;
                    case Key.NumPad4: vkey = HKG_KEYBOARD_VKEY.NUMPAD4; break;
                    case Key.NumPad5: vkey = HKG_KEYBOARD_VKEY.NUMPAD5; break;
                    case Key.NumPad6: vkey = HKG_KEYBOARD_VKEY.NUMPAD6; break;
                    case Key.NumPad7: vkey = HKG_KEYBOARD_VKEY.NUMPAD7; break;
                    case Key.NumPad8: vkey = HKG_KEYBOARD_VKEY.NUMPAD8; break;
                    case Key.NumPad9: vkey = HKG_KEYBOARD_VKEY.NUMPAD9; break;
                    case Key.Multiply: vkey = HKG_KEYBOARD_VKEY.MULTIPLY; break;
                    case Key.Add: vkey = HKG_KEYBOARD_VKEY.ADD; break;
                    case Key.Separator: vkey = HKG_KEYBOARD_VKEY.SEPARATOR; break;
                    case Key.Subtract: vkey = HKG_KEYBOARD_VKEY.SUBTRACT; break;
                    case Key.Decimal: vkey = HKG_KEYBOARD_VKEY.DECIMAL; break;
                    case Key.Divide: vkey = HKG_KEYBOARD_VKEY.DIVIDE; break;
                    case Key.NumLock: vkey = HKG_KEYBOARD_VKEY.NUMLOCK; break;
                    case Key.Scroll: vkey = HKG_KEYBOARD_VKEY.SCROLL; break;

                    // Function keys
                    case Key.F1: vkey = HKG_KEYBOARD_VKEY.F1; break;
                    case Key.F2: vkey = HKG_KEYBOARD_VKEY.F2; break;
                    case Key.F3: vkey = HKG_KEYBOARD_VKEY.F3; break;
                    case Key.F4: vkey = HKG_KEYBOARD_VKEY.F4; break;
                    case Key.F5: vkey = HKG_KEYBOARD_VKEY.F5; break;
                    case Key.F6: vkey = HKG_KEYBOARD_VKEY.F6; break;
                    case Key.F7: vkey = HKG_KEYBOARD_VKEY.F7; break;
                    case Key.F8: vkey = HKG_KEYBOARD_VKEY.F8; break;
                    case Key.F9: vkey = HKG_KEYBOARD_VKEY.F9; break;
                    case Key.F10: vkey = HKG_KEYBOARD_VKEY.F10; break;
                    case Key.F11: vkey = HKG_KEYBOARD_VKEY.F11; break;
                    case Key.F12: vkey = HKG_KEYBOARD_VKEY.F12; break;
                    case Key.F13: vkey = HKG_KEYBOARD_VKEY.F13; break;
                    case Key.F14: vkey = HKG_KEYBOARD_VKEY.F14; break;
                    case Key.F15: vkey = HKG_KEYBOARD_VKEY.F15; break;
                    case Key.F16: vkey = HKG_KEYBOARD_VKEY.F16; break;
                    case Key.F17: vkey = HKG_KEYBOARD_VKEY.F17; break;
                    case Key.F18: vkey = HKG_KEYBOARD_VKEY.F18; break;
                    case Key.F19: vkey = HKG_KEYBOARD_VKEY.F19; break;
                    case Key.F20: vkey = HKG_KEYBOARD_VKEY.F20; break;
                    case Key.F21: vkey = HKG_KEYBOARD_VKEY.F21; break;
                    case Key.F22: vkey = HKG_KEYBOARD_VKEY.F22; break;
                    case Key.F23: vkey = HKG_KEYBOARD_VKEY.F23; break;
                    case Key.F24: vkey = HKG_KEYBOARD_VKEY.F24; break;

                    // Control keys
                    case Key.Back: vkey = HKG_KEYBOARD_VKEY.BACK; break;
                    case Key.Tab: vkey = HKG_KEYBOARD_VKEY.TAB; break;
                    case Key.Return: vkey = HKG_KEYBOARD_VKEY.RETURN; break;
                    case Key.CapsLock: vkey = HKG_KEYBOARD_VKEY.CAPITAL; break;
                    case Key.Escape: vkey = HKG_KEYBOARD_VKEY.ESCAPE; break;
                    case Key.Space: vkey = HKG_KEYBOARD_VKEY.SPACE; break;
                    case Key.End: vkey = HKG_KEYBOARD_VKEY.END; break;
                    case Key.Home: vkey = HKG_KEYBOARD_VKEY.HOME; break;
                    case Key.Left: vkey = HKG_KEYBOARD_VKEY.LEFT; break;
                    case Key.Up: vkey = HKG_KEYBOARD_VKEY.UP; break;
                    case Key.Right: vkey = HKG_KEYBOARD_VKEY.RIGHT; break;
                    case Key.Down: vkey = HKG_KEYBOARD_VKEY.DOWN; break;
                    case Key.Insert: vkey = HKG_KEYBOARD_VKEY.INSERT; break;
                    case Key.Delete: vkey = HKG_KEYBOARD_VKEY.DELETE; break;

                    // Regular character keys
                    case Key.D0: vkey = (HKG_KEYBOARD_VKEY)'0'; break;
                    case Key.D1: vkey = (HKG_KEYBOARD_VKEY)'1'; break;
                    case Key.D2: vkey = (HKG_KEYBOARD_VKEY)'2'; break;
                    case Key.D3: vkey = (HKG_KEYBOARD_VKEY)'3'; break;
                    case Key.D4: vkey = (HKG_KEYBOARD_VKEY)'4'; break;
                    case Key.D5: vkey = (HKG_KEYBOARD_VKEY)'5'; break;
                    case Key.D6: vkey = (HKG_KEYBOARD_VKEY)'6'; break;
                    case Key.D7: vkey = (HKG_KEYBOARD_VKEY)'7'; break;
                    case Key.D8: vkey = (HKG_KEYBOARD_VKEY)'8'; break;
                    case Key.D9: vkey = (HKG_KEYBOARD_VKEY)'9'; break;
                    case Key.A: vkey = (HKG_KEYBOARD_VKEY)'A'; break;
                    case Key.B: vkey = (HKG_KEYBOARD_VKEY)'B'; break;
                    case Key.C: vkey = (HKG_KEYBOARD_VKEY)'C'; break;
                    case Key.D: vkey = (HKG_KEYBOARD_VKEY)'D'; break;
                    case Key.E: vkey = (HKG_KEYBOARD_VKEY)'E'; break;
                    case Key.F: vkey = (HKG_KEYBOARD_VKEY)'F'; break;
                    case Key.G: vkey = (HKG_KEYBOARD_VKEY)'G'; break;
                    case Key.H: vkey = (HKG_KEYBOARD_VKEY)'H'; break;
                    case Key.I: vkey = (HKG_KEYBOARD_VKEY)'I'; break;
                    case Key.J: vkey = (HKG_KEYBOARD_VKEY)'J'; break;
                    case Key.K: vkey = (HKG_KEYBOARD_VKEY)'K'; break;
                    case Key.L: vkey = (HKG_KEYBOARD_VKEY)'L'; break;
                    case Key.M: vkey = (HKG_KEYBOARD_VKEY)'M'; break;
                    case Key.N: vkey = (HKG_KEYBOARD_VKEY)'N'; break;
                    case Key.O: vkey = (HKG_KEYBOARD_VKEY)'O'; break;
                    case Key.P: vkey = (HKG_KEYBOARD_VKEY)'P'; break;
                    case Key.Q: vkey = (HKG_KEYBOARD_VKEY)'Q'; break;
                    case Key.R: vkey = (HKG_KEYBOARD_VKEY)'R'; break;
                    case Key.S: vkey = (HKG_KEYBOARD_VKEY)'S'; break;
                    case Key.T: vkey = (HKG_KEYBOARD_VKEY)'T'; break;
                    case Key.U: vkey = (HKG_KEYBOARD_VKEY)'U'; break;
                    case Key.V: vkey = (HKG_KEYBOARD_VKEY)'V'; break;
                    case Key.W: vkey = (HKG_KEYBOARD_VKEY)'W'; break;
                    case Key.X: vkey = (HKG_KEYBOARD_VKEY)'X'; break;
                    case Key.Y: vkey = (HKG_KEYBOARD_VKEY)'Y'; break;
                    case Key.Z: vkey = (HKG_KEYBOARD_VKEY)'Z'; break;
                    case Key.LWin: vkey = HKG_KEYBOARD_VKEY.LWIN; break;
                    case Key.RWin: vkey = HKG_KEYBOARD_VKEY.RWIN; break;
                    case Key.Apps: vkey = HKG_KEYBOARD_VKEY.APPS; break;

                    // Modifier keys
                    case Key.LeftShift: vkey = HKG_KEYBOARD_VKEY.SHIFT; break;
                    case Key.RightShift: vkey = HKG_KEYBOARD_VKEY.SHIFT; break;
                    case Key.LeftCtrl: vkey = HKG_KEYBOARD_VKEY.CONTROL; break;
                    case Key.RightCtrl: vkey = HKG_KEYBOARD_VKEY.CONTROL; break;
                    case Key.LeftAlt: vkey = HKG_KEYBOARD_VKEY.MENU; break;
                    case Key.RightAlt: vkey = HKG_KEYBOARD_VKEY.MENU; break;
                    default: break;
                }

                // The key is narrowed to sbyte, so only values from -128 to 127 pass through
                // unchanged. The direction is cast straight across, which assumes both enums use
                // the same numbering.
                Hkg.hkgViewport_setKeyNavigation(viewport, (HKG_KEY_NAVIGATION_DIRECTION)direction, (sbyte)vkey);
            }
            else
            {
                // Either a missing plugin or a missing window ends up here.
                throw new System.InvalidOperationException("Cannot set movement keys, render surface isn't initialized");
            }
        }

        /// <summary>
        /// This attribute lets corrupted-state exceptions raised by native code during disposal
        /// reach handlers instead of always ending the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose
        (
            [MarshalAs(UnmanagedType.U1)] bool
            disposing
        )
        { if (disposing) { Destroy(); } else { DisposeImpl(); } }

        public void Dispose()
        {
            Dispose(true);
            // Disposal has already released the native resources, so finalization is skipped to
            // avoid a second removeReference.
            System.GC.SuppressFinalize(this);
        }
    }

    public class WorkEstimateUpdatedEventSource
    {
        private WorkEstimateUpdatedEventHandler m_delegate;
        /// <summary>
        /// Handlers are combined by hand into one multicast delegate, so adding the same handler
        /// twice makes it run twice.
        /// </summary>
        public event WorkEstimateUpdatedEventHandler Event { add { m_delegate = (WorkEstimateUpdatedEventHandler)Delegate.Combine(m_delegate, value); } remove { m_delegate = (WorkEstimateUpdatedEventHandler)Delegate.Remove(m_delegate, value); } }
        public void raise_Event(ProgressReporter a1, WorkEstimateUpdatedEventArgs a0)
        {
            // With no subscribers raising does nothing. The delegate is read from the field on
            // each check, so this is not thread-safe against concurrent add or remove.
            if (m_delegate != null)
            {
                m_delegate(a1, a0);
            }
        }

        /// <summary>
        /// This lets callers skip building event arguments when nobody is listening.
        /// </summary>
        public bool HasListeners { [return: MarshalAs(UnmanagedType.U1)] get { return m_delegate != null; } }
    }

    public unsafe sealed partial class ProgressReporter : IDisposable
    {
        #region events

        public readonly WorkEstimateUpdatedEventSource WorkEstimateUpdated;

        internal void OnWorkEstimateUpdated(WorkEstimateUpdatedEventArgs args)
        {
            WorkEstimateUpdated.raise_Event(this, args);
        }

        #endregion //events
        
        internal WorkEstimate _WorkEstimate;
        public WorkEstimate WorkEstimate { get { return _WorkEstimate; } }

        private float m_startNotifyDelay;
        private float m_startNotifyCooldown;
        private float m_notifyFrequency;

        /// <summary>
        /// The values are stored without any range check, so negative or zero values reach the
        /// reporter unchanged.
        /// </summary>
        public float StartNotifyDelay { get { return m_startNotifyDelay; } set { m_startNotifyDelay = value; Hkg.hkVdbProgressReporter_setStartNotifyDelay(m_progressReporter, value); } }
        public float StartNotifyCooldown { get { return m_startNotifyCooldown; } set { m_startNotifyCooldown = value; Hkg.hkVdbProgressReporter_setStartNotifyCooldown(m_progressReporter, value); } }
        public float NotifyFrequency { get { return m_notifyFrequency; } set { m_notifyFrequency = value; Hkg.hkVdbProgressReporter_setNotifyFrequency(m_progressReporter, value); } }

        #region progress

        ProgressReporterSignaler* m_signaler;
        hkVdbProgressReporter* m_progressReporter;

        #endregion

        private void Destroy()
        {            
            DisposeImpl();
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose
        (
            [MarshalAs(UnmanagedType.U1)] bool
            disposing
        )
        { if (disposing) { DisposeImpl(); } else { DisposeImpl(); } }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    #region custom and file commands

    public sealed class CustomCmdReceivedArgs
    {
        internal int _Protocol;
        internal ushort _CustomType;
        /// <summary>
        /// The stream carries the custom command payload for the handler to read.
        /// </summary>
        internal Stream _MemoryStream;

        public int Protocol { get { return _Protocol; } }
        public ushort CustomType { get { return _CustomType; } }
        public Stream MemoryStream { get { return _MemoryStream; } }
    }

    public class CustomCmdReceivedEventSource
    {
        private CustomCmdReceivedEventHandler m_delegate;
        public event CustomCmdReceivedEventHandler Event
        { 
            add { m_delegate = (CustomCmdReceivedEventHandler)Delegate.Combine(m_delegate, value); }
            remove { m_delegate = (CustomCmdReceivedEventHandler)Delegate.Remove(m_delegate, value); } 
        }
        /// <summary>
        /// Like the other event sources, raising with no listeners is a no-op.
        /// </summary>
        public void raise_Event(CustomHandler a1, CustomCmdReceivedArgs a0) { if (m_delegate != null) { m_delegate(a1, a0); } }
		
        public bool HasListeners { [return: MarshalAs(UnmanagedType.U1)] get { return m_delegate != null; } }
    }

    //A class for getting callbacks from the client when a custom command type is received that belongs to
    //a registered protocol
    public unsafe sealed partial class CustomHandler : IDisposable
    {
        #region events

        public readonly CustomCmdReceivedEventSource CustomCmdReceived;

        internal void OnCustomCmdReceived(CustomCmdReceivedArgs args)
        {
            CustomCmdReceived.raise_Event(this, args);
        }

        #endregion //events

        internal CustomHandler(hkVdbClient* client)
        {
            CustomCmdReceived = new CustomCmdReceivedEventSource();

            // The pointer comes from the client and is not owned until the addReference below.
            m_customHandler = Hkg.hkVdbClient_getCustomHandler(client);

            Hkg.VdbSystem_addReference(Hkg.VdbSystem_get());

            // The raw block is 72 bytes. The same size must be passed to vdbFree, both here on
            // failure and wherever the signaler is released.
            CustomHandlerSignaler* signaler = (CustomHandlerSignaler*)Hkg.vdbAlloc(72);
            if (signaler != null)
            {
                try
                {
                    // If construction throws, the block is freed and the exception rethrown, so a
                    // failed constructor leaks no native memory. The VdbSystem reference taken
                    // above is not released on this path.
                    m_signaler = Hkg.CustomHandlerSignaler_construct(signaler, this, client);
                }
                catch
                {
                    Hkg.vdbFree(signaler, 72);
                    throw;
                }
            }
            else
            {
                // When allocation returns null, the handler is still built, but m_signaler stays
                // null and nothing can be signalled through it.
                m_signaler = null;
            }

            // Keeps the client's custom handler alive for as long as this wrapper holds the
            // pointer. It has to be balanced by one matching release on disposal.
            Hkg.hkReferencedObject_addReference((hkReferencedObject*)m_customHandler);
        }

        private void Destroy()
        {            
            DisposeImpl();
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose
        (
            [MarshalAs(UnmanagedType.U1)] bool
            disposing
        )
        { if (disposing) { DisposeImpl(); } else { DisposeImpl(); } }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #region custom

        CustomHandlerSignaler* m_signaler;
        hkVdbCustomHandler* m_customHandler;

        #endregion
    }

    public sealed class FileCmdReceivedArgs
    {
        internal int _Tag;
        internal string _TypeName;
        internal IList<string> _Extensions;
        /// <summary>
        /// The file data arrives as a stream; Extensions lists the file types associated with
        /// TypeName.
        /// </summary>
        internal Stream _MemoryStream;

        public int Tag { get { return _Tag; } }
        public string TypeName { get { return _TypeName; } }
        public IList<string> Extensions { get { return _Extensions; } }
        public Stream MemoryStream { get { return _MemoryStream; } }
    }

    #endregion //custom and file commands
}
