// Stands in for the native engine SDK's renderer (hkg*), which is not available here; this is not
// its code. The cameras and the selection: each camera's options, the plugin's camera control
// (camera infos by name, the camera controllers, cameras added by the server's camera commands),
// the selection widget's changes and its selection-changed signal, and the keyboard enums.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Havok.Vdb;

internal enum hkgVdbCameraType : int
{
    TYPE_LOCAL,
    /// <summary>A camera the server's camera commands added.</summary>
    TYPE_REMOTE,
}

/// <summary>Numbered like KeyNavigationDirection.</summary>
internal enum HKG_KEY_NAVIGATION_DIRECTION : int
{
    STRAFE_LEFT = 0,
    STRAFE_RIGHT = 1,
    MOVE_FORWARD = 2,
    MOVE_BACKWARD = 3,
    MOVE_UP = 4,
    MOVE_DOWN = 5,
}

/// <summary>Win32 virtual-key codes; digits and letters are their ASCII codes.</summary>
internal enum HKG_KEYBOARD_VKEY : int
{
    BACK = 0x08,
    TAB = 0x09,
    RETURN = 0x0D,
    SHIFT = 0x10,
    CONTROL = 0x11,
    MENU = 0x12,
    CAPITAL = 0x14,
    ESCAPE = 0x1B,
    SPACE = 0x20,
    END = 0x23,
    HOME = 0x24,
    LEFT = 0x25,
    UP = 0x26,
    RIGHT = 0x27,
    DOWN = 0x28,
    INSERT = 0x2D,
    DELETE = 0x2E,
    LWIN = 0x5B,
    RWIN = 0x5C,
    APPS = 0x5D,
    NUMPAD0 = 0x60,
    NUMPAD1 = 0x61,
    NUMPAD2 = 0x62,
    NUMPAD3 = 0x63,
    NUMPAD4 = 0x64,
    NUMPAD5 = 0x65,
    NUMPAD6 = 0x66,
    NUMPAD7 = 0x67,
    NUMPAD8 = 0x68,
    NUMPAD9 = 0x69,
    MULTIPLY = 0x6A,
    ADD = 0x6B,
    SEPARATOR = 0x6C,
    SUBTRACT = 0x6D,
    DECIMAL = 0x6E,
    DIVIDE = 0x6F,
    F1 = 0x70,
    F2 = 0x71,
    F3 = 0x72,
    F4 = 0x73,
    F5 = 0x74,
    F6 = 0x75,
    F7 = 0x76,
    F8 = 0x77,
    F9 = 0x78,
    F10 = 0x79,
    F11 = 0x7A,
    F12 = 0x7B,
    F13 = 0x7C,
    F14 = 0x7D,
    F15 = 0x7E,
    F16 = 0x7F,
    F17 = 0x80,
    F18 = 0x81,
    F19 = 0x82,
    F20 = 0x83,
    F21 = 0x84,
    F22 = 0x85,
    F23 = 0x86,
    F24 = 0x87,
    NUMLOCK = 0x90,
    SCROLL = 0x91,
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct hkgVdbCameraController
{
    long opaque;
}

// Signal subscribers, as the client and the renderer raise them.
internal unsafe delegate void CameraCmdReceivedHandler(hkVdbCmdSignalContext* context, sbyte* name, hkVector4f* from, hkVector4f* to);
internal unsafe delegate void CameraAddedHandler(hkgVdbCameraInfo* info);
internal unsafe delegate void SelectionChangedHandler(hkgVdbSelectionWidget* widget, hkgVdbSelectionWidget.SelectionChangedInfo* info);

/// <summary>The options of an hkgCamera besides its vectors.</summary>
internal sealed unsafe partial class RenderCamera
{
    internal const int UpOffset = 48;
    internal const int WorldUpOffset = 64;

    internal bool InvertY;
    internal float NearPlane = 0.1f;
    internal float FarPlane = 1000;
    internal float FieldOfView = 45;
    internal bool Perspective = true;
    internal bool LeftHanded;
    internal float LookSensitivity = 1;
}

/// <summary>
/// hkgVdbCameraInfo: its type at byte 8 (the struct's field) and its name (hkStringPtr) at 16; it
/// owns its camera.
/// </summary>
internal sealed unsafe class CameraInfoState : NativeObject
{
    internal const int NameOffset = 16;

    internal hkgCamera* Camera;

    internal static hkgVdbCameraInfo* Create(string name, hkgVdbCameraType type)
    {
        var p = Native.New<hkgVdbCameraInfo>(new CameraInfoState { Camera = RenderCamera.Create() });
        p->type = type;
        *(hkStringPtr*)((byte*)p + NameOffset) = NativeString.New(name);
        return p;
    }

    internal override void Destroy()
    {
        NativeString.Free((hkStringPtr*)((byte*)Self + NameOffset));
        Native.RemoveReference(Camera);
    }
}

/// <summary>hkgVdbCameraController: its name (hkStringPtr) at byte 8 and whether it drives the local camera.</summary>
internal sealed unsafe class CameraControllerState : NativeObject
{
    internal const int NameOffset = 8;

    internal bool Enabled;

    internal static hkgVdbCameraController* Create(string name)
    {
        var p = Native.New<hkgVdbCameraController>(new CameraControllerState());
        *(hkStringPtr*)((byte*)p + NameOffset) = NativeString.New(name);
        return p;
    }

    internal override void Destroy() { NativeString.Free((hkStringPtr*)((byte*)Self + NameOffset)); }
}

/// <summary>
/// hkgVdbCameraControl: the cameras by name, starting with the local viewport camera, and the
/// controllers that can drive the local camera (none enabled at first). A camera command for a
/// new name adds a remote camera and raises CameraAdded once its from and to are set.
/// </summary>
internal sealed unsafe class CameraControlState : NativeObject
{
    internal const string LocalCameraName = "Local Viewport Camera";

    readonly Dictionary<string, IntPtr> m_cameras = new Dictionary<string, IntPtr>();
    internal readonly List<IntPtr> Controllers = new List<IntPtr>();
    internal readonly Signal CameraAdded = new Signal();

    internal CameraControlState()
    {
        m_cameras[LocalCameraName] = (IntPtr)CameraInfoState.Create(LocalCameraName, hkgVdbCameraType.TYPE_LOCAL);
        Controllers.Add((IntPtr)CameraControllerState.Create("Orbit"));
        Controllers.Add((IntPtr)CameraControllerState.Create("Fly"));
    }

    internal hkgVdbCameraInfo* Find(string name)
    {
        return m_cameras.TryGetValue(name, out var p) ? (hkgVdbCameraInfo*)p : null;
    }

    internal void OnCameraCmd(sbyte* name, hkVector4f* from, hkVector4f* to)
    {
        var cameraName = Marshal.PtrToStringUTF8((IntPtr)name);
        var info = Find(cameraName);
        bool added = info == null;
        if (added)
        {
            info = CameraInfoState.Create(cameraName, hkgVdbCameraType.TYPE_REMOTE);
            m_cameras[cameraName] = (IntPtr)info;
        }

        var camera = Native.Get<CameraInfoState>(info).Camera;
        *VdbInterop.hkgCamera_getFrom(camera) = *from;
        *VdbInterop.hkgCamera_getTo(camera) = *to;

        if (added)
        {
            foreach (var d in CameraAdded.Subscribers<CameraAddedHandler>()) d(info);
        }
    }

    internal override void Destroy()
    {
        CameraAdded.Clear();
        foreach (var c in m_cameras.Values) Native.RemoveReference((void*)c);
        foreach (var c in Controllers) Native.RemoveReference((void*)c);
    }
}

/// <summary>
/// The selection widget's changes: each one that adds or removes ids raises SelectionChanged with
/// a SelectionChangedInfo holding four id arrays: added to and removed from the selected set (bytes
/// 0 and 16), added to and removed from the highlighted set (32 and 48).
/// </summary>
internal sealed unsafe partial class SelectionWidgetState
{
    internal const int AddedToSelectedOffset = 0;
    internal const int RemovedFromSelectedOffset = 16;
    internal const int AddedToHighlightedOffset = 32;
    internal const int RemovedFromHighlightedOffset = 48;

    internal readonly Signal SelectionChanged = new Signal();

    NativeArray* Set(int offset) { return (NativeArray*)((byte*)Self + offset); }

    static List<ulong> Read(NativeArray* array)
    {
        var ids = new List<ulong>(array->Size);
        for (int i = 0; i < array->Size; i++) ids.Add(((ulong*)array->Data)[i]);
        return ids;
    }

    static void Write(NativeArray* array, List<ulong> ids)
    {
        NativeArray.Resize(array, ids.Count, sizeof(ulong));
        for (int i = 0; i < ids.Count; i++) ((ulong*)array->Data)[i] = ids[i];
    }

    /// <summary>Adds the ids to the set at offset; returns how many were not in it yet.</summary>
    internal int Add(int offset, hkUlongArray* ids)
    {
        var set = Read(Set(offset));
        var added = new List<ulong>();
        foreach (var id in Read((NativeArray*)ids))
        {
            if (!set.Contains(id))
            {
                set.Add(id);
                added.Add(id);
            }
        }
        Change(offset, set, added, new List<ulong>());
        return added.Count;
    }

    /// <summary>Removes the ids (all of them for null) from the set at offset; returns how many were in it.</summary>
    internal int Remove(int offset, hkUlongArray* ids)
    {
        var set = Read(Set(offset));
        var removed = new List<ulong>();
        foreach (var id in ids != null ? Read((NativeArray*)ids) : new List<ulong>(set))
        {
            if (set.Remove(id)) removed.Add(id);
        }
        Change(offset, set, new List<ulong>(), removed);
        return removed.Count;
    }

    void Change(int offset, List<ulong> set, List<ulong> added, List<ulong> removed)
    {
        if (added.Count == 0 && removed.Count == 0) return;
        Write(Set(offset), set);

        var info = (byte*)Native.Alloc(sizeof(hkgVdbSelectionWidget.SelectionChangedInfo));
        int at = offset == SelectedOffset ? AddedToSelectedOffset : AddedToHighlightedOffset;
        Write((NativeArray*)(info + at), added);
        Write((NativeArray*)(info + at + 16), removed);
        foreach (var d in SelectionChanged.Subscribers<SelectionChangedHandler>()) d((hkgVdbSelectionWidget*)Self, (hkgVdbSelectionWidget.SelectionChangedInfo*)info);
        for (int i = 0; i < 4; i++) Native.Free(((NativeArray*)(info + 16 * i))->Data);
        Native.Free(info);
    }
}

internal static unsafe partial class Hkg
{
    internal static hkgVdbCameraControl* hkgVdbPlugin_getCameraControl(hkgVdbPlugin* plugin) { return VdbPlugin.Of(plugin).CameraControl; }

    /// <summary>The camera of that name; null when there is none.</summary>
    internal static hkgVdbCameraInfo* hkgVdbCameraControl_getCameraInfo(hkgVdbCameraControl* control, sbyte* name) { return Native.Get<CameraControlState>(control).Find(Marshal.PtrToStringUTF8((IntPtr)name)); }
    internal static hkgCamera* hkgVdbCameraInfo_getCamera(hkgVdbCameraInfo* info) { return Native.Get<CameraInfoState>(info).Camera; }
    internal static sbyte* hkgVdbCameraInfo_getName(hkgVdbCameraInfo* info) { return *(sbyte**)((byte*)info + CameraInfoState.NameOffset); }

    internal static int hkgVdbCameraControl_getNumControllers(hkgVdbCameraControl* control) { return Native.Get<CameraControlState>(control).Controllers.Count; }
    internal static hkgVdbCameraController* hkgVdbCameraControl_getController(hkgVdbCameraControl* control, int i) { return (hkgVdbCameraController*)Native.Get<CameraControlState>(control).Controllers[i]; }
    internal static sbyte* hkgVdbCameraController_getName(hkgVdbCameraController* controller) { return *(sbyte**)((byte*)controller + CameraControllerState.NameOffset); }
    internal static void hkgVdbCameraController_setEnabled(hkgVdbCameraController* controller, bool enabled) { Native.Get<CameraControllerState>(controller).Enabled = enabled; }

    internal static int hkgVdbSelectionWidget_highlightObjects(hkgVdbSelectionWidget* widget, hkUlongArray* ids) { return Native.Get<SelectionWidgetState>(widget).Add(SelectionWidgetState.HighlightedOffset, ids); }
    /// <summary>Removes the ids from the highlighted set; null removes all.</summary>
    internal static int hkgVdbSelectionWidget_unhighlightObjects(hkgVdbSelectionWidget* widget, hkUlongArray* ids) { return Native.Get<SelectionWidgetState>(widget).Remove(SelectionWidgetState.HighlightedOffset, ids); }
    internal static int hkgVdbSelectionWidget_selectObjects(hkgVdbSelectionWidget* widget, hkUlongArray* ids) { return Native.Get<SelectionWidgetState>(widget).Add(SelectionWidgetState.SelectedOffset, ids); }
    /// <summary>Removes the ids from the selected set; null removes all.</summary>
    internal static int hkgVdbSelectionWidget_deselectObjects(hkgVdbSelectionWidget* widget, hkUlongArray* ids) { return Native.Get<SelectionWidgetState>(widget).Remove(SelectionWidgetState.SelectedOffset, ids); }

    internal static hkgVdbSelectionWidget.SelectionSet* hkgVdbSelectionChangedInfo_getAddedToSelected(hkgVdbSelectionWidget.SelectionChangedInfo* info) { return (hkgVdbSelectionWidget.SelectionSet*)((byte*)info + SelectionWidgetState.AddedToSelectedOffset); }
    internal static hkgVdbSelectionWidget.SelectionSet* hkgVdbSelectionChangedInfo_getRemovedFromSelected(hkgVdbSelectionWidget.SelectionChangedInfo* info) { return (hkgVdbSelectionWidget.SelectionSet*)((byte*)info + SelectionWidgetState.RemovedFromSelectedOffset); }
    internal static hkgVdbSelectionWidget.SelectionSet* hkgVdbSelectionChangedInfo_getAddedToHighlighted(hkgVdbSelectionWidget.SelectionChangedInfo* info) { return (hkgVdbSelectionWidget.SelectionSet*)((byte*)info + SelectionWidgetState.AddedToHighlightedOffset); }
    internal static hkgVdbSelectionWidget.SelectionSet* hkgVdbSelectionChangedInfo_getRemovedFromHighlighted(hkgVdbSelectionWidget.SelectionChangedInfo* info) { return (hkgVdbSelectionWidget.SelectionSet*)((byte*)info + SelectionWidgetState.RemovedFromHighlightedOffset); }
}

internal static unsafe partial class VdbInterop
{
    internal static hkVector4f* hkgCamera_getUp(hkgCamera* camera) { return (hkVector4f*)((byte*)camera + RenderCamera.UpOffset); }
    internal static hkVector4f* hkgCamera_getWorldUp(hkgCamera* camera) { return (hkVector4f*)((byte*)camera + RenderCamera.WorldUpOffset); }

    internal static bool hkgCamera_getInvertY(hkgCamera* camera) { return Native.Get<RenderCamera>(camera).InvertY; }
    internal static void hkgCamera_setInvertY(hkgCamera* camera, bool invert) { Native.Get<RenderCamera>(camera).InvertY = invert; }
    internal static float hkgCamera_getNear(hkgCamera* camera) { return Native.Get<RenderCamera>(camera).NearPlane; }
    internal static void hkgCamera_setNear(hkgCamera* camera, float near) { Native.Get<RenderCamera>(camera).NearPlane = near; }
    internal static float hkgCamera_getFar(hkgCamera* camera) { return Native.Get<RenderCamera>(camera).FarPlane; }
    internal static void hkgCamera_setFar(hkgCamera* camera, float far) { Native.Get<RenderCamera>(camera).FarPlane = far; }
    internal static float hkgCamera_getFOV(hkgCamera* camera) { return Native.Get<RenderCamera>(camera).FieldOfView; }
    internal static void hkgCamera_setFOV(hkgCamera* camera, float fov) { Native.Get<RenderCamera>(camera).FieldOfView = fov; }
    internal static bool hkgCamera_getPerspective(hkgCamera* camera) { return Native.Get<RenderCamera>(camera).Perspective; }
    internal static void hkgCamera_setPerspective(hkgCamera* camera, bool perspective) { Native.Get<RenderCamera>(camera).Perspective = perspective; }
    internal static bool hkgCamera_getLeftHanded(hkgCamera* camera) { return Native.Get<RenderCamera>(camera).LeftHanded; }
    internal static void hkgCamera_setLeftHanded(hkgCamera* camera, bool leftHanded) { Native.Get<RenderCamera>(camera).LeftHanded = leftHanded; }
    internal static float hkgCamera_getLookSensitivity(hkgCamera* camera) { return Native.Get<RenderCamera>(camera).LookSensitivity; }
    internal static void hkgCamera_setLookSensitivity(hkgCamera* camera, float sensitivity) { Native.Get<RenderCamera>(camera).LookSensitivity = sensitivity; }
}

internal sealed unsafe partial class ServerFeed
{
    /// <summary>Places the server camera of that name (adding it the first time) at from, looking at to.</summary>
    internal void UpdateCamera(string name, Vector from, Vector to)
    {
        Send(c => c.Raise<CameraCmdReceivedHandler>(s => s.CameraCmdReceived, d =>
        {
            var n = NativeString.New(name);
            hkVector4f f = default, t = default;
            Module1.WriteVector(from, &f);
            Module1.WriteVector(to, &t);
            d(c.Context, *(sbyte**)&n, &f, &t);
            NativeString.Free(&n);
        }));
    }
}
