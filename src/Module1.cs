/*
 * Connects a native visual-debugger client and renderer to managed .NET and WPF objects. Native
 * callbacks enter through the Raise methods. Each one recovers the owning Client from a GCHandle
 * kept in a native slot and raises a managed event. A large set of Alloc/Set/Get/Free helpers
 * manages these handles. Every slot stores its handle as a 64-bit integer in its first eight
 * bytes, and the slot is zeroed when the handle is freed. Conversion helpers copy vectors, boxes,
 * transforms, colours and id or string arrays between native layouts and managed types. The
 * Destroy methods run a native destructor and then free memory according to flag bits, and the
 * Release and Dispose methods pass each pointer to its own native teardown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows;
using Havok.Vdb;
using Color = System.Windows.Media.Color;
using ConnectionInfo = Havok.Vdb.ConnectionInfo;
using DisposedObjectRegistry = Havok.Vdb.DisposedObjectRegistry;
using FrameCompletedEventArgs = Havok.Vdb.FrameCompletedEventArgs;
using ObjectsChangedEventArgs = Havok.Vdb.ObjectsChangedEventArgs;
using RenderSurface = Havok.Vdb.RenderSurface;
using Transform = Havok.Vdb.Transform;
using Vector = Havok.Vdb.Vector;

internal unsafe partial class Module1
{
    /// <summary>
    /// Casts the pointer to Utf8FromWideStorage and runs its native destructor. Nothing in this
    /// method releases the memory that holds it.
    /// </summary>
    internal static unsafe void ReleaseUtf8FromWide(hkUtf8.Utf8FromWide* e)
    {
        unsafe
        {
            hkUtf8_Utf8FromWide_destruct((Utf8FromWideStorage*)e);
        }

    }

    /// <summary>
    /// Native frame-completed callback. The signaler's slot holds a GCHandle to a WeakReference
    /// whose target is the managed Client. That Client must still be alive, because a collected
    /// target makes the `as Client` result null and the member access then throws.
    /// </summary>
    internal static unsafe void RaiseFrameCompleted(ClientSignaler* e, hkVdbCmdSignalContext* context, hkVdbFrame* frame, hkVdbCmd* cmd)
    {
        unsafe
        {
            // Checking HasListeners first skips the three native frame reads and the args
            // allocation when no handler is attached.
            if ((GetWeakReferenceTarget((GCHandleSlot*)e).Target as Client).FrameCompleted.HasListeners)
            {
                var args = new FrameCompletedEventArgs();
                // Frame number, start time and duration are copied out of the native frame, so
                // handlers receive plain managed values instead of the native pointer.
                args._FrameNumber = hkVdbFrame_getFrameNumber(frame);
                args._StartTime = hkVdbFrame_getStartTime(frame);
                args._Duration = hkVdbFrame_getDuration(frame);
                // The weak target is resolved a second time to supply the sender passed to
                // raise_Event.
                var target = GetWeakReferenceTarget((GCHandleSlot*)e).Target as Client;
                target.FrameCompleted.raise_Event(target, args);
            }
        }
    }

    /// <summary>
    /// Native connecting callback. Only the ACTIVE connection use is reported, and any other use
    /// returns without raising. The result pointer is not written here.
    /// </summary>
    internal static unsafe void RaiseConnecting(ClientSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection, hkVdbSignalResult* result)
    {
        unsafe
        {
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                Client target;
                // The ConnectionInfo is built from the native connection before the Client is
                // resolved, so handlers get a managed copy of the connection details.
                ConnectionInfo info = CreateConnectionInfo(connection);
                target = GetWeakReferenceTarget((GCHandleSlot*)e).Target as Client;
                target.Connecting.raise_Event(target, info);
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as RaiseConnecting for the connected signal. It handles only the
    /// ACTIVE use, builds ConnectionInfo from the connection, and raises on the Client found
    /// through the weak handle.
    /// </summary>
    internal static unsafe void RaiseConnected(ClientSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection)
    {
        unsafe
        {
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                Client target;
                ConnectionInfo info = CreateConnectionInfo(connection);
                target = GetWeakReferenceTarget((GCHandleSlot*)e).Target as Client;
                target.Connected.raise_Event(target, info);
            }
        }
    }

    /// <summary>
    /// Disconnecting callback. It handles only the ACTIVE use, and the result pointer is left
    /// untouched.
    /// </summary>
    internal static unsafe void RaiseDisconnecting(ClientSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection, hkVdbSignalResult* result)
    {
        unsafe
        {
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                Client target;
                ConnectionInfo info = CreateConnectionInfo(connection);
                target = GetWeakReferenceTarget((GCHandleSlot*)e).Target as Client;
                target.Disconnecting.raise_Event(target, info);
            }
        }
    }

    /// <summary>
    /// Disconnected callback. Any use other than ACTIVE returns without raising.
    /// </summary>
    internal static unsafe void RaiseDisconnected(ClientSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection)
    {
        unsafe
        {
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                Client target;
                ConnectionInfo info = CreateConnectionInfo(connection);
                target = GetWeakReferenceTarget((GCHandleSlot*)e).Target as Client;
                target.Disconnected.raise_Event(target, info);
            }
        }
    }

    /// <summary>
    /// Releases the signaler's weak-client slot by treating it as a plain handle slot. Only the
    /// WeakReference's handle is freed; the Client was held only weakly.
    /// </summary>
    internal static unsafe void FreeSignalerHandle(WeakClientSlot* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Shared free routine that the typed slot wrappers forward to. It reads the 64-bit value,
    /// converts it to a GCHandle, frees it, then writes zero. A slot already set to zero makes the
    /// IntPtr-to-GCHandle conversion throw InvalidOperationException, so each handle must be freed
    /// exactly once.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeGCHandle(GCHandleSlot* e)
    {
        unsafe
        {
            // The slot is read as a long, so the handle value must occupy the slot's first eight
            // bytes.
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Returns the WeakReference stored in the handle, not the object it points to. Callers read
    /// .Target themselves and get null once the referent has been collected. A handle holding some
    /// other type makes the cast throw InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe WeakReference GetWeakReferenceTarget(GCHandleSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (WeakReference)__handle.Target;
        }
    }

    /// <summary>
    /// Delete-style destructor. It always runs hkVdbCmdBlock_destruct. Bit 1 of flags then asks for
    /// the memory to be released, and bit 4 chooses delete over hkVdbCmdBlock_free. Examples: flags
    /// 0 only destructs; 1 also calls hkVdbCmdBlock_free(e, 40); 5 calls delete(e, 40).
    /// </summary>
    internal static unsafe void* DestroyCmdBlock(hkVdbCmdBlock* e, uint flags)
    {
        unsafe
        {
            hkVdbCmdBlock_destruct(e);
            if ((flags & 1u) != 0)
            {
                if ((flags & 4u) == 0)
                {
                    hkVdbCmdBlock_free(e, 40);
                }
                else
                {
                    delete(e, 40);
                }
            }
        }
        // The pointer is returned unchanged even when its memory was just released, so callers
        // must not dereference it after a freeing call.
        return e;
    }

    /// <summary>
    /// Passes the pointer, reinterpreted as the ce slot type, to bom.
    /// </summary>
    internal static unsafe void ReleaseSlot(ce.cf* e)
    {
        unsafe
        {
            bom((ce.Slot*)e);
        }
    }

    /// <summary>
    /// Passes the pointer, reinterpreted as the cc slot type, to bon.
    /// </summary>
    internal static unsafe void ReleaseSecondarySlot(cc.cd* e)
    {
        unsafe
        {
            bon((cc.Slot*)e);
        }
    }

    /// <summary>
    /// Passes the pointer, reinterpreted as the ca slot type, to boo.
    /// </summary>
    internal static unsafe void ReleaseTertiarySlot(ca.cb* e)
    {
        unsafe
        {
            boo((ca.Slot*)e);
        }
    }

    /// <summary>
    /// Bitwise OR, so window-creation flags combine as a set of bits.
    /// </summary>
    internal static hkg.flags.HKG_WINDOW_CREATE_FLAG CombineWindowCreateFlags(hkg.flags.HKG_WINDOW_CREATE_FLAG lhs, hkg.flags.HKG_WINDOW_CREATE_FLAG rhs)
    {
        unsafe
        {
            return lhs | rhs;
        }
    }

    /// <summary>
    /// Bitwise AND. A non-zero result means both operands share at least one flag bit.
    /// </summary>
    internal static hkg.flags.HKG_WINDOW_CREATE_FLAG IntersectWindowCreateFlags(hkg.flags.HKG_WINDOW_CREATE_FLAG lhs, hkg.flags.HKG_WINDOW_CREATE_FLAG rhs)
    {
        unsafe
        {
            return lhs & rhs;
        }
    }

    /// <summary>
    /// Bitwise complement. Used with IntersectWindowCreateFlags, it clears bits, as in flags &amp;
    /// ~mask.
    /// </summary>
    internal static hkg.flags.HKG_WINDOW_CREATE_FLAG InvertWindowCreateFlags(hkg.flags.HKG_WINDOW_CREATE_FLAG lhs)
    {
        unsafe
        {
            return ~lhs;
        }
    }

    /// <summary>
    /// Removes one reference from the window instead of destroying it, so the window's own
    /// reference count decides when it goes away.
    /// </summary>
    internal static unsafe void DisposeDx11Window(hkgWindowDX11Base* e)
    {
        unsafe
        {
            hkgWindow_removeReference((hkgWindow*)e);
        }
    }

    /// <summary>
    /// Returns HKG_WINDOW_MSG_TERMINATE for every input; inViewportResize does not change the
    /// result.
    /// </summary>
    internal static unsafe HKG_WINDOW_MSG_STATUS HandleWindowMessage(hkgWindowWpf* e, [MarshalAs(UnmanagedType.U1)] bool inViewportResize)
    {
        unsafe
        {
            return HKG_WINDOW_MSG_STATUS.HKG_WINDOW_MSG_TERMINATE;
        }
    }

    /// <summary>
    /// Resize callback given to native code. The window, width and height arguments are not read.
    /// userContext must point at the owning hkgWindowWpf, which is passed to hkgWindowWpf_onResized
    /// with null as the second argument.
    /// </summary>
    internal static unsafe void OnWindowResized(hkgWindow* window, uint width, uint height, void* userContext)
    {
        unsafe
        {
            hkgWindowWpf_onResized((hkgWindowWpf*)userContext, null);
        }
    }

    /// <summary>
    /// Frees the render-surface handle held in the slot; the RenderSurface becomes collectable
    /// unless referenced elsewhere.
    /// </summary>
    internal static unsafe void ReleaseRenderSurfaceHandle(RenderSurfaceSlotHolder* e)
    {
        unsafe
        {
            FreeRenderSurfaceHandle((RenderSurfaceSlot*)e);
        }
    }

    /// <summary>
    /// Frees the Action handle held in the slot.
    /// </summary>
    internal static unsafe void ReleaseActionHandle(ActionSlotHolder* e)
    {
        unsafe
        {
            FreeActionHandle((ActionSlot*)e);
        }
    }

    /// <summary>
    /// Frees the object handle held in the slot.
    /// </summary>
    internal static unsafe void ReleaseObjectHandle(ObjectSlotHolder* e)
    {
        unsafe
        {
            FreeObjectHandle((ObjectSlot*)e);
        }
    }

    /// <summary>
    /// Frees the strong Panel handle; the weak Panel slot below has its own release method.
    /// </summary>
    internal static unsafe void ReleasePanelHandle(PanelSlotHolder* e)
    {
        unsafe
        {
            FreePanelHandle((PanelSlot*)e);
        }
    }

    /// <summary>
    /// Frees the D3DImage handle held in the slot.
    /// </summary>
    internal static unsafe void ReleaseD3DImageHandle(D3DImageSlotHolder* e)
    {
        unsafe
        {
            FreeD3DImageHandle((D3DImageSlot*)e);
        }
    }

    /// <summary>
    /// Frees the boxed value-type handle held in the slot.
    /// </summary>
    internal static unsafe void ReleaseValueTypeHandle(ValueTypeSlotHolder* e)
    {
        unsafe
        {
            FreeValueTypeHandle((ValueTypeSlot*)e);
        }
    }

    /// <summary>
    /// Weak Panel slots share the plain GCHandle layout, so FreeGCHandle releases them.
    /// </summary>
    internal static unsafe void ReleasePanelWeakHandle(WeakPanelSlot* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// The weak HwndSource slot is released the same way as the weak Panel slot.
    /// </summary>
    internal static unsafe void ReleaseHwndSourceWeakHandle(WeakHwndSourceSlot* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Returns false without reading any argument, so no window is created through this call.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryCreateWindow(hkgWindowWpf* e, hkg.flags.HKG_WINDOW_CREATE_FLAG flags, hkg.flags.HKG_WINDOW_BUFFERS buffers, int w, int h, sbyte* name, void* platformHandle, void* platformParentHandle)
    {
        unsafe
        {
            return false;
        }
    }

    /// <summary>
    /// The base window shutdown runs while the WPF-side handles are still held. They are released
    /// only after it returns.
    /// </summary>
    internal static unsafe void ShutdownWindow(hkgWindowWpf* e)
    {
        {
            hkgWindow_shutdown((hkgWindow*)e);
            hkgWindowWpf_releaseHandles(e);
        }
    }

    /// <summary>
    /// WPF SizeChanged handler. Sender and event args are not read; only the window pointer is
    /// passed on to hkgWindowWpf_onPanelSizeChanged.
    /// </summary>
    internal static unsafe void OnSizeChanged(hkgWindowWpf* window, object sender, SizeChangedEventArgs e)
    {
        unsafe
        {
            hkgWindowWpf_onPanelSizeChanged(window);
        }
    }

    /// <summary>
    /// True only when the weakly held object is still alive and is an HwndSource. A collected
    /// referent or a different type gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasHwndSource(WeakHwndSourceSlot* e)
    {
        unsafe
        {
            return GetWeakReferenceTarget((GCHandleSlot*)e).Target as HwndSource != null;
        }
    }

    /// <summary>
    /// The referent can be collected between a HasHwndSource check and this call, so the returned
    /// value still needs a null check.
    /// </summary>
    internal static unsafe HwndSource GetHwndSource(WeakHwndSourceSlot* e)
    {
        unsafe
        {
            return GetWeakReferenceTarget((GCHandleSlot*)e).Target as HwndSource;
        }
    }

    /// <summary>
    /// True only when the weakly held object is still alive and is a Panel.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasPanel(WeakPanelSlot* e)
    {
        unsafe
        {
            return GetWeakReferenceTarget((GCHandleSlot*)e).Target as Panel != null;
        }
    }

    /// <summary>
    /// Returns null when the weak referent is gone or is not a Panel.
    /// </summary>
    internal static unsafe Panel GetPanel(WeakPanelSlot* e)
    {
        unsafe
        {
            return GetWeakReferenceTarget((GCHandleSlot*)e).Target as Panel;
        }
    }

    /// <summary>
    /// Reads a strong handle and returns the boxed value as ValueType without unboxing it. A handle
    /// with a null target returns null, because casting null succeeds.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe ValueType GetValueTypeTarget(ValueTypeSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (ValueType)__handle.Target;
        }
    }

    /// <summary>
    /// Frees the value-type handle and zeroes the slot. A second call on the same slot throws, as
    /// in FreeGCHandle.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeValueTypeHandle(ValueTypeSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Casting a null target yields null, so a handle allocated by AllocD3DImageHandle but never
    /// set returns null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe D3DImage GetD3DImageTarget(D3DImageSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (D3DImage)__handle.Target;
        }
    }

    /// <summary>
    /// Performs the same read as GetD3DImageTarget.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe D3DImage GetD3DImageSource(D3DImageSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (D3DImage)__handle.Target;
        }
    }

    /// <summary>
    /// Frees the D3DImage handle and zeroes the slot. Call it only once per allocated handle.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeD3DImageHandle(D3DImageSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Returns the Panel held strongly by the slot, or null when no target has been set.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Panel GetPanelTarget(PanelSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (Panel)__handle.Target;
        }
    }

    /// <summary>
    /// Performs the same read as GetPanelTarget.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Panel GetPanelSource(PanelSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (Panel)__handle.Target;
        }
    }

    /// <summary>
    /// Frees the strong Panel handle and zeroes the slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreePanelHandle(PanelSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Returns the raw target object without any cast, so any type stored with SetObjectTarget
    /// comes back as is.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe object GetObjectTarget(ObjectSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return __handle.Target;
        }
    }

    /// <summary>
    /// Frees the object handle and zeroes the slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeObjectHandle(ObjectSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// The cast throws InvalidCastException if the handle holds something other than an Action; a
    /// null target returns null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Action GetActionTarget(ActionSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (Action)__handle.Target;
        }
    }

    /// <summary>
    /// Frees the Action handle and zeroes the slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeActionHandle(ActionSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Returns the RenderSurface held by the slot, or null if none was set.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe RenderSurface GetRenderSurfaceTarget(RenderSurfaceSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (RenderSurface)__handle.Target;
        }
    }

    /// <summary>
    /// Frees the RenderSurface handle and zeroes the slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeRenderSurfaceHandle(RenderSurfaceSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Replaces the target of a handle that already exists, so the slot must hold a value from an
    /// earlier Alloc. A zero slot makes the conversion throw. It returns the same slot pointer so
    /// calls can be chained.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ValueTypeSlot* SetValueTypeTarget(ValueTypeSlot* e, ValueType t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = t;
            return e;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe D3DImageSlot* SetD3DImageTarget(D3DImageSlot* e, D3DImage t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = t;
            return e;
        }
    }

    /// <summary>
    /// Allocates a normal (strong) handle with a null target and stores its value in the slot.
    /// Whatever SetD3DImageTarget later stores stays alive until FreeD3DImageHandle runs. Any
    /// earlier value in the slot is overwritten, so a slot holding a live handle must be freed
    /// first.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe D3DImageSlot* AllocD3DImageHandle(D3DImageSlot* e)
    {
        unsafe
        {
            IntPtr __h = (IntPtr)GCHandle.Alloc(null);
            *(long*)e = (long)__h.ToPointer();
            return e;
        }
    }

    /// <summary>
    /// Sets the Panel target on an existing handle and returns the slot pointer for chaining.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe PanelSlot* SetPanelTarget(PanelSlot* e, Panel t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = t;
            return e;
        }
    }

    /// <summary>
    /// Allocates a strong null-target handle for a Panel slot. The usual order is Alloc, then
    /// SetPanelTarget, then later FreePanelHandle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe PanelSlot* AllocPanelHandle(PanelSlot* e)
    {
        unsafe
        {
            IntPtr __h = (IntPtr)GCHandle.Alloc(null);
            *(long*)e = (long)__h.ToPointer();
            return e;
        }
    }

    /// <summary>
    /// Sets the target of an existing object handle. Any type can be stored, and GetObjectTarget
    /// returns it uncast.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ObjectSlot* SetObjectTarget(ObjectSlot* e, object t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = t;
            return e;
        }
    }

    /// <summary>
    /// Allocates a strong null-target handle for an object slot, overwriting whatever the slot
    /// held.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ObjectSlot* AllocObjectHandle(ObjectSlot* e)
    {
        unsafe
        {
            IntPtr __h = (IntPtr)GCHandle.Alloc(null);
            *(long*)e = (long)__h.ToPointer();
            return e;
        }
    }

    /// <summary>
    /// Performs the same read as GetActionTarget.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Action GetActionTargetCopy(ActionSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (Action)__handle.Target;
        }
    }

    /// <summary>
    /// Copies all four native components into X, Y, Z and W. Each value is assigned by name, so
    /// fetching index 3 first does not change the result. Example: native (1, 2, 3, 0) gives X=1,
    /// Y=2, Z=3, W=0.
    /// </summary>
    internal static unsafe Vector ReadVector(hkVector4f* hkvec)
    {
        unsafe
        {
            float x;
            float y;
            float z;
            float w;
            w = *hkVector4f_getComponent(hkvec, 3);
            z = *hkVector4f_getComponent(hkvec, 2);
            y = *hkVector4f_getComponent(hkvec, 1);
            x = *hkVector4f_getComponent(hkvec, 0);
            var cliResult = new Vector();
            cliResult.X = x;
            cliResult.Y = y;
            cliResult.Z = z;
            cliResult.W = w;
            return cliResult;
        }
    }

    /// <summary>
    /// Writes only indices 0 to 2 from X, Y and Z, so component 3 of the native storage keeps its
    /// previous value. It returns the same storage pointer.
    /// </summary>
    internal static unsafe hkVector4f* WriteVector(Vector clivec, hkVector4f* hkstorage)
    {
        unsafe
        {
            *hkVector4f_getWritableComponent(hkstorage, 0) = clivec.X;
            *hkVector4f_getWritableComponent(hkstorage, 1) = clivec.Y;
            *hkVector4f_getWritableComponent(hkstorage, 2) = clivec.Z;
            return hkstorage;
        }
    }

    /// <summary>
    /// Each float pointer is reinterpreted as a four-component native vector, so each must address
    /// four readable floats.
    /// </summary>
    internal static unsafe Aabb ReadAabb(float* hkmin, float* hkmax)
    {
        unsafe
        {
            var cliaabb = new Aabb();
            cliaabb.Min = ReadVector((hkVector4f*)hkmin);
            cliaabb.Max = ReadVector((hkVector4f*)hkmax);
            return cliaabb;
        }
    }

    /// <summary>
    /// Min and Max both go through WriteVector, so only three floats at each address are written.
    /// </summary>
    internal static unsafe void WriteAabb(Aabb cliaabb, float* hkminstorage, float* hkmaxstorage)
    {
        unsafe
        {
            WriteVector(cliaabb.Min, (hkVector4f*)hkminstorage);
            WriteVector(cliaabb.Max, (hkVector4f*)hkmaxstorage);
        }
    }

    /// <summary>
    /// Translation is converted with ReadVector, so W is copied too; the rotation conversion is
    /// handed to ReadRotation.
    /// </summary>
    internal static unsafe Transform ReadTransform(hkTransformf* hktransform)
    {
        unsafe
        {
            var cliResult = new Transform();
            cliResult.Translation = ReadVector(hkTransformf_getTranslation(hktransform));
            cliResult.Rotation = ReadRotation(hkTransformf_getRotation(hktransform));
            return cliResult;
        }
    }

    /// <summary>
    /// Splits a packed native colour into WPF channels using the native accessors. Those accessors
    /// decide which bits hold which channel.
    /// </summary>
    internal static Color ReadColor(uint hkcolor)
    {
        unsafe
        {
            var clicolor = new Color();
            clicolor.A = hkColor_getAlpha(hkcolor);
            clicolor.R = hkColor_getRed(hkcolor);
            clicolor.G = hkColor_getGreen(hkcolor);
            clicolor.B = hkColor_getBlue(hkcolor);
            return clicolor;
        }
    }

    /// <summary>
    /// Packs the channels in alpha, red, green, blue order, mirroring the channel reads in
    /// ReadColor.
    /// </summary>
    internal static uint WriteColor(Color clicolor)
    {
        unsafe
        {
            return hkColor_fromArgb(clicolor.A, clicolor.R, clicolor.G, clicolor.B);
        }
    }

    /// <summary>
    /// Uses the same flag scheme as DestroyCmdBlock, with 64 as the size argument. For example,
    /// flags 3 destructs and then calls hkTransformf_free(e, 64), while flags 4 alone only
    /// destructs because bit 1 is clear.
    /// </summary>
    internal static unsafe void* DestroyTransform(hkTransformf* e, uint flags)
    {
        unsafe
        {
            hkTransformf_destruct(e);
            if ((flags & 1u) != 0)
            {
                if ((flags & 4u) == 0)
                {
                    hkTransformf_free(e, 64);
                }
                else
                {
                    delete(e, 64);
                }
            }
        }
        return e;
    }

    /// <summary>
    /// The closure's first eight bytes hold the plugin pointer. From it, the render manager's
    /// geometry control and the widget manager's selection widget are fetched. Both go to
    /// RenderObjectImpl together with the id and -1. The tuple pairs that id with the object upcast
    /// to RenderObject.
    /// </summary>
    internal static unsafe Tuple<ulong, RenderObject> CreateRenderObjectPair(Havok.Vdb.ReadRenderObjects.__l6.RenderObjectPairClosure* plugin, ulong* key, gw* val)
    {
        unsafe
        {
            var geometryControl = Hkg.hkgVdbRenderManager_getGeometryControl(Hkg.hkgVdbPlugin_getRenderManager((hkgVdbPlugin*)*(long*)plugin));
            var selectionWidget = Hkg.hkgVdbWidgetManager_getSelectionWidget(Hkg.hkgVdbPlugin_getWidgetManager((hkgVdbPlugin*)*(long*)plugin));
            var renderObject = new RenderObjectImpl(geometryControl, selectionWidget, *key, -1);
            return Tuple.Create(*key, (RenderObject)renderObject);
        }
    }

    /// <summary>
    /// gx slots use the plain GCHandle layout and are freed by FreeGCHandle.
    /// </summary>
    internal static unsafe void FreeGxHandle(gx* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// This and each Dispose method below pass the signal pointer to the matching block's native
    /// destructor. None of them frees the signal's memory.
    /// </summary>
    internal static unsafe void DisposeSetupInfoUpdatedSignal(hkVdbCmdSignals.SetupInfoUpdatedSignal* e)
    {
        {
            SetupInfoUpdatedSignalBlock_destruct((SetupInfoUpdatedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeServerSettingsUpdatedSignal(hkVdbCmdSignals.ServerSettingsUpdatedSignal* e)
    {
        {
            ServerSettingsUpdatedSignalBlock_destruct((ServerSettingsUpdatedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposePlaybackInfoUpdatedSignal(hkVdbCmdSignals.PlaybackInfoUpdatedSignal* e)
    {
        {
            PlaybackInfoUpdatedSignalBlock_destruct((PlaybackInfoUpdatedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposePlaybackSaveSignal(hkVdbCmdSignals.PlaybackSaveSignal* e)
    {
        {
            PlaybackSaveSignalBlock_destruct((PlaybackSaveSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeProcessesUpdatedSignal(hkVdbCmdSignals.ProcessesUpdatedSignal* e)
    {
        {
            ProcessesUpdatedSignalBlock_destruct((ProcessesUpdatedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposePerfStatsUpdatedSignal(hkVdbCmdSignals.PerfStatsUpdatedSignal* e)
    {
        {
            PerfStatsUpdatedSignalBlock_destruct((PerfStatsUpdatedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeMemStatsUpdatedSignal(hkVdbCmdSignals.MemStatsUpdatedSignal* e)
    {
        {
            MemStatsUpdatedSignalBlock_destruct((MemStatsUpdatedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeFrameStatsUpdatedSignal(hkVdbCmdSignals.FrameStatsUpdatedSignal* e)
    {
        {
            FrameStatsUpdatedSignalBlock_destruct((FrameStatsUpdatedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeDisplayOptionsUpdatedSignal(hkVdbCmdSignals.DisplayOptionsUpdatedSignal* e)
    {
        {
            DisplayOptionsUpdatedSignalBlock_destruct((DisplayOptionsUpdatedSignalBlock*)e);
        }

    }

    /// <summary>
    /// Geometry commands follow the same destruct-only teardown as the other signals.
    /// </summary>
    internal static unsafe void DisposeGeometryCmdReceivedSignal(hkVdbCmdSignals.GeometryCmdReceivedSignal* e)
    {
        {
            GeometryCmdReceivedSignalBlock_destruct((GeometryCmdReceivedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeDisplayCmdReceivedSignal(hkVdbCmdSignals.DisplayCmdReceivedSignal* e)
    {
        {
            DisplayCmdReceivedSignalBlock_destruct((DisplayCmdReceivedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeFlushDisplaySignal(hkVdbCmdSignals.FlushDisplaySignal* e)
    {
        {
            FlushDisplaySignalBlock_destruct((FlushDisplaySignalBlock*)e);
        }

    }

    internal static unsafe void DisposeCameraCmdReceivedSignal(hkVdbCmdSignals.CameraCmdReceivedSignal* e)
    {
        {
            CameraCmdReceivedSignalBlock_destruct((CameraCmdReceivedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeTextCmdReceivedSignal(hkVdbCmdSignals.TextCmdReceivedSignal* e)
    {
        {
            TextCmdReceivedSignalBlock_destruct((TextCmdReceivedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeObjectTypeRegisteredSignal(hkVdbCmdSignals.ObjectTypeRegisteredSignal* e)
    {
        {
            ObjectTypeRegisteredSignalBlock_destruct((ObjectTypeRegisteredSignalBlock*)e);
        }

    }

    /// <summary>
    /// Objects-command signals are destroyed in place like the rest; no free call follows.
    /// </summary>
    internal static unsafe void DisposeObjectsCmdReceivedSignal(hkVdbCmdSignals.ObjectsCmdReceivedSignal* e)
    {
        {
            ObjectsCmdReceivedSignalBlock_destruct((ObjectsCmdReceivedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeConnectivityCmdReceivedSignal(hkVdbCmdSignals.ConnectivityCmdReceivedSignal* e)
    {
        {
            ConnectivityCmdReceivedSignalBlock_destruct((ConnectivityCmdReceivedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeObjectCacheEntriesDisposedSignal(hkVdbCmdSignals.ObjectCacheEntriesDisposedSignal* e)
    {
        {
            ObjectCacheEntriesDisposedSignalBlock_destruct((ObjectCacheEntriesDisposedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeInternalObjectsCmdReceivedSignal(hkVdbCmdSignals.InternalObjectsCmdReceivedSignal* e)
    {
        {
            InternalObjectsCmdReceivedSignalBlock_destruct((InternalObjectsCmdReceivedSignalBlock*)e);
        }

    }

    internal static unsafe void DisposeInternalObjectCacheEntriesDisposedSignal(hkVdbCmdSignals.InternalObjectCacheEntriesDisposedSignal* e)
    {
        {
            InternalObjectCacheEntriesDisposedSignalBlock_destruct((InternalObjectCacheEntriesDisposedSignalBlock*)e);
        }

    }

    /// <summary>
    /// The file-received signal block is destructed in place, the last of the signal teardowns.
    /// </summary>
    internal static unsafe void DisposeFileReceivedSignal(hkVdbCmdSignals.FileReceivedSignal* e)
    {
        {
            FileReceivedSignalBlock_destruct((FileReceivedSignalBlock*)e);
        }

    }

    /// <summary>
    /// Destroys the whole signal set, then frees according to flag bits with 352 as the size
    /// argument. Bit 4 chooses delete; otherwise hkVdbCmdSignals_free is used. The destroyed
    /// pointer is returned.
    /// </summary>
    internal static unsafe void* DestroyCmdSignals(hkVdbCmdSignals* e, uint flags)
    {
        unsafe
        {
            hkVdbCmdSignals_destruct(e);
            if ((flags & 1u) != 0)
            {
                if ((flags & 4u) == 0)
                {
                    hkVdbCmdSignals_free(e, 352);
                }
                else
                {
                    delete(e, 352);
                }
            }
        }
        return e;
    }

    /// <summary>
    /// Resizes the native array to the list's count, using 0 for a null list, then copies every
    /// element. Example: [5, 7] gives a native size of 2 holding 5 and 7; a null list leaves an
    /// empty native array.
    /// </summary>
    internal static unsafe void CopyUlongListToHk(IList<ulong> cliarray, hkUlongArray* hkarray, Havok.Vdb.Convert.Array.CopyUlongListToHk.__l2.UlongToHkConverter convert)
    {
        unsafe
        {
            var sz = (cliarray != null) ? cliarray.Count : 0;
            hkUlongArray_setSize(hkarray, sz);
            // The loop bound re-reads the native size after setSize. That size must equal
            // cliarray.Count for cliarray[j] to stay in range.
            for (int j = 0; j < hkUlongArrayBase_getSize((hkUlongArrayBase*)hkarray); ++j)
            {
                // Taking the local's address and storing it as a long copies all 64 bits
                // unchanged, so values above long.MaxValue survive.
                var a = cliarray[j];
                *(long*)hkUlongArrayBase_getElement((hkUlongArrayBase*)hkarray, j) = *(long*)&a;
            }
        }
    }

    /// <summary>
    /// Passes the pointer, reinterpreted as the gs slot type, to bxp.
    /// </summary>
    internal static unsafe void ReleaseGsSlot(gs.gt* e)
    {
        unsafe
        {
            bxp((gs.Slot*)e);
        }
    }

    /// <summary>
    /// Destructs the array storage, then frees it according to flag bits with 16 as the size
    /// argument. Flags 0 leaves the memory allocated.
    /// </summary>
    internal static unsafe void* DestroyUlongArrayStorage(hkUlongArrayStorage* e, uint flags)
    {
        {
            hkUlongArrayStorage_destruct(e);
            if ((flags & 1u) != 0)
            {
                if ((flags & 4u) == 0)
                {
                    hkUlongArrayStorage_free(e, 16);
                }
                else
                {
                    delete(e, 16);
                }
            }
        }
        return e;
    }

    /// <summary>
    /// hv slots are plain handle slots and are freed with FreeGCHandle.
    /// </summary>
    internal static unsafe void FreeHvHandle(hv* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Passes the pointer, reinterpreted as the bz slot type, to cch.
    /// </summary>
    internal static unsafe void ReleaseBzSlot(bz.hu* e)
    {
        unsafe
        {
            cch((bz.Slot*)e);
        }
    }

    /// <summary>
    /// Performs the same component copy as ReadVector, including W.
    /// </summary>
    internal static unsafe Vector ReadVectorCopy(hkVector4f* hkvec)
    {
        unsafe
        {
            float x;
            float y;
            float z;
            float w;
            w = *hkVector4f_getComponent(hkvec, 3);
            z = *hkVector4f_getComponent(hkvec, 2);
            y = *hkVector4f_getComponent(hkvec, 1);
            x = *hkVector4f_getComponent(hkvec, 0);
            var cliResult = new Vector();
            cliResult.X = x;
            cliResult.Y = y;
            cliResult.Z = z;
            cliResult.W = w;
            return cliResult;
        }
    }

    /// <summary>
    /// Reinterprets the pointer as gv and passes it to FreeGvHandle.
    /// </summary>
    internal static unsafe void ReleaseGuHandle(gu* e)
    {
        unsafe
        {
            FreeGvHandle((gv*)e);
        }
    }

    /// <summary>
    /// ib slots are freed through the shared handle routine.
    /// </summary>
    internal static unsafe void FreeIbHandle(ib* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to ccx.
    /// </summary>
    internal static unsafe void ReleaseBrSlot(br.hz* e)
    {
        {
            ccx((br.Slot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to ccy.
    /// </summary>
    internal static unsafe void ReleaseBqSlot(bq.hy* e)
    {
        {
            ccy((bq.Slot*)e);
        }
    }

    /// <summary>
    /// Also released through bom, like the other ce slot variants.
    /// </summary>
    internal static unsafe void ReleaseCeSlotIa(ce.ia* e)
    {
        {
            bom((ce.Slot*)e);
        }
    }

    /// <summary>
    /// Creates a default converter and leaves the copying to ReadStringListInto.
    /// </summary>
    internal static unsafe IList<string> ReadStringList(hkStringPtrArray* hkarray)
    {
        unsafe
        {
            Havok.Vdb.Convert.Array.ReadStringList.__l2.HkStringToStringConverter convert = default(Havok.Vdb.Convert.Array.ReadStringList.__l2.HkStringToStringConverter);
            return ReadStringListInto(hkarray, convert);
        }
    }

    /// <summary>
    /// ii slots are freed through FreeGCHandle.
    /// </summary>
    internal static unsafe void FreeIiHandle(ii* e)
    {
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to cdj.
    /// </summary>
    internal static unsafe void ReleaseBxSlot(bx.ih* e)
    {
        {
            cdj((bx.Slot*)e);
        }
    }

    /// <summary>
    /// Performs the same channel split as ReadColor.
    /// </summary>
    internal static Color ReadColorCopy(uint hkcolor)
    {
        unsafe
        {
            var clicolor = new Color();
            clicolor.A = hkColor_getAlpha(hkcolor);
            clicolor.R = hkColor_getRed(hkcolor);
            clicolor.G = hkColor_getGreen(hkcolor);
            clicolor.B = hkColor_getBlue(hkcolor);
            return clicolor;
        }
    }

    /// <summary>
    /// Reacts only to the ACTIVE connection use. It passes the address of the local client
    /// parameter to UpdateCanTweakObjects, so that pointer is valid only while this call runs.
    /// </summary>
    internal static unsafe void RaiseObjectHandlerReady(ObjectHandlerSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection)
    {
        unsafe
        {
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                UpdateCanTweakObjects(e, &client);
            }
        }
    }

    /// <summary>
    /// Frees the weak object-handler handle; the handler itself was only weakly referenced.
    /// </summary>
    internal static unsafe void FreeWeakObjectHandlerHandle(WeakObjectHandlerSlot* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Frees the registry handle through its typed free method, which zeroes the slot.
    /// </summary>
    internal static unsafe void ReleaseDisposedRegistryRef(DisposedObjectRegistrySlotHolder* e)
    {
        unsafe
        {
            FreeDisposedObjectRegistryHandle((DisposedObjectRegistrySlot*)e);
        }
    }

    /// <summary>
    /// Frees the ObjectsChangedEventArgs handle through its typed free method.
    /// </summary>
    internal static unsafe void ReleaseObjectsChangedRef(ObjectsChangedArgsSlotHolder* e)
    {
        unsafe
        {
            FreeObjectsChangedHandle((ObjectsChangedArgsSlot*)e);
        }
    }

    /// <summary>
    /// jc slots are freed through FreeGCHandle.
    /// </summary>
    internal static unsafe void FreeJcHandle(jc* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Returns the args held strongly by the slot; a null target gives null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe ObjectsChangedEventArgs GetObjectsChangedArgs(ObjectsChangedArgsSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (ObjectsChangedEventArgs)__handle.Target;
        }
    }

    /// <summary>
    /// Performs the same read as GetObjectsChangedArgs.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe ObjectsChangedEventArgs GetObjectsChangedArgsCopy(ObjectsChangedArgsSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (ObjectsChangedEventArgs)__handle.Target;
        }
    }

    /// <summary>
    /// Frees the args handle and zeroes the slot; a second free on it throws.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeObjectsChangedHandle(ObjectsChangedArgsSlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Returns the registry held by the slot, or null if none was set.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe DisposedObjectRegistry GetDisposedObjectRegistry(DisposedObjectRegistrySlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (DisposedObjectRegistry)__handle.Target;
        }
    }

    /// <summary>
    /// Performs the same read as GetDisposedObjectRegistry.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe DisposedObjectRegistry GetDisposedObjectRegistryCopy(DisposedObjectRegistrySlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (DisposedObjectRegistry)__handle.Target;
        }
    }

    /// <summary>
    /// Frees the registry handle and zeroes the slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeDisposedObjectRegistryHandle(DisposedObjectRegistrySlot* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Replaces the args stored in an already allocated handle and returns the slot pointer.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ObjectsChangedArgsSlot* SetObjectsChangedArgs(ObjectsChangedArgsSlot* e, ObjectsChangedEventArgs t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = t;
            return e;
        }
    }

    /// <summary>
    /// Creates a default converter and delegates the copy to ReadUlongListInto.
    /// </summary>
    internal static unsafe IList<ulong> ReadUlongList(hkObjectIdArray* hkarray)
    {
        unsafe
        {
            Havok.Vdb.Convert.Array.ReadUlongList.__l2.HkUlongToUlongConverter convert = default(Havok.Vdb.Convert.Array.ReadUlongList.__l2.HkUlongToUlongConverter);
            return ReadUlongListInto(hkarray, convert);
        }
    }

    /// <summary>
    /// Creates a List with capacity equal to the native size and appends each id in index order. An
    /// empty native array gives an empty list, not null. Example: native [3, 9] gives {3, 9}.
    /// </summary>
    internal static unsafe IList<ulong> ReadUlongListInto(hkObjectIdArray* hkarray, Havok.Vdb.Convert.Array.ReadUlongList.__l2.HkUlongToUlongConverter convert)
    {
        unsafe
        {
            var sz = hkObjectIdArray_getSize(hkarray);
            IList<ulong> ids = new List<ulong>(sz);
            for (int j = 0; j < hkObjectIdArray_getSize(hkarray); ++j)
            {
                ulong* ul = hkObjectIdArray_getElement(hkarray, j);
                ids.Add(*ul);
            }

            return ids;
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to cer.
    /// </summary>
    internal static unsafe void ReleaseBkSlot(bk.iv* e)
    {
        unsafe
        {
            cer((bk.Slot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to ceo.
    /// </summary>
    internal static unsafe void ReleaseBvSlot(bv.iy* e)
    {
        unsafe
        {
            ceo((bv.Slot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to cep.
    /// </summary>
    internal static unsafe void ReleaseBuSlot(bu.ix* e)
    {
        unsafe
        {
            cep((bu.Slot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to cen.
    /// </summary>
    internal static unsafe void ReleaseBwSlot(bw.iz* e)
    {
        unsafe
        {
            cen((bw.Slot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to ceq.
    /// </summary>
    internal static unsafe void ReleaseBtSlot(bt.iw* e)
    {
        unsafe
        {
            ceq((bt.Slot*)e);
        }
    }

    /// <summary>
    /// Another ce slot variant, released through bom.
    /// </summary>
    internal static unsafe void ReleaseCeSlotJa(ce.ja* e)
    {
        unsafe
        {
            bom((ce.Slot*)e);
        }
    }

    /// <summary>
    /// ju slots are freed through FreeGCHandle.
    /// </summary>
    internal static unsafe void FreeJuHandle(ju* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to cge.
    /// </summary>
    internal static unsafe void ReleaseBlSlot(bl.jt* e)
    {
        unsafe
        {
            cge((bl.Slot*)e);
        }
    }

    /// <summary>
    /// Released through cer, the same routine used by ReleaseBkSlot.
    /// </summary>
    internal static unsafe void ReleaseBkSlotJs(bk.js* e)
    {
        unsafe
        {
            cer((bk.Slot*)e);
        }
    }

    /// <summary>
    /// ka slots are freed through FreeGCHandle.
    /// </summary>
    internal static unsafe void FreeKaHandle(ka* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to che.
    /// </summary>
    internal static unsafe void ReleaseBmSlot(bm.jz* e)
    {
        unsafe
        {
            che((bm.Slot*)e);
        }
    }

    /// <summary>
    /// kf slots are freed through FreeGCHandle.
    /// </summary>
    internal static unsafe void FreeKfHandle(kf* e)
    {
        unsafe
        {
            FreeGCHandle((GCHandleSlot*)e);
        }
    }

    /// <summary>
    /// Only the PlatformInfo constructor runs here, on storage at the start of the client info. It
    /// returns the same pointer.
    /// </summary>
    internal static unsafe hkVdbClientInfo* InitClientInfo(hkVdbClientInfo* e)
    {
        unsafe
        {
            hkVersionReporter_PlatformInfo_construct((hkVersionReporter.PlatformInfo*)e);
            return e;
        }
    }

    /// <summary>
    /// Constructs the PlatformInfo at the start of the server info and returns the same pointer.
    /// </summary>
    internal static unsafe hkVdbServerInfo* InitServerInfo(hkVdbServerInfo* e)
    {
        unsafe
        {
            hkVersionReporter_PlatformInfo_construct((hkVersionReporter.PlatformInfo*)e);
            return e;
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to cia.
    /// </summary>
    internal static unsafe void ReleaseBjSlot(bj.ke* e)
    {
        unsafe
        {
            cia((bj.Slot*)e);
        }
    }

    /// <summary>
    /// Passes the reinterpreted pointer to cib.
    /// </summary>
    internal static unsafe void ReleaseBiSlot(bi.kd* e)
    {
        unsafe
        {
            cib((bi.Slot*)e);
        }
    }

    /// <summary>
    /// Performs the same channel split as ReadColor.
    /// </summary>
    internal static Color ReadColorAlt(uint hkcolor)
    {
        unsafe
        {
            var clicolor = new Color();
            clicolor.A = hkColor_getAlpha(hkcolor);
            clicolor.R = hkColor_getRed(hkcolor);
            clicolor.G = hkColor_getGreen(hkcolor);
            clicolor.B = hkColor_getBlue(hkcolor);
            return clicolor;
        }
    }

    /// <summary>
    /// Destructs the hkStringPtr at the start of the entry, then frees the entry according to flag
    /// bits with 56 as the size argument. Bit 4 chooses delete.
    /// </summary>
    internal static unsafe void* DestroyMemoryStatisticsEntry(hkMemorySystem.MemoryStatistics.Entry* e, uint flags)
    {
        {
            hkStringPtr_destruct((hkStringPtr*)e);
            if ((flags & 1u) != 0)
            {
                if ((flags & 4u) == 0)
                {
                    hkMemorySystem_MemoryStatistics_Entry_free(e, 56);
                }
                else
                {
                    delete(e, 56);
                }
            }
        }
        return e;
    }

    /// <summary>
    /// Wraps each native memory statistics entry as a MemoryNode owned by the handler. A new child
    /// list is created only when entries exist; for an empty array _Children keeps its previous
    /// value, which may be null, and the loop does not run. Example: 2 entries give a new list with
    /// nodes for indices 0 and 1.
    /// </summary>
    internal static unsafe void FillMemoryChildren(StatsHandler owner, MemStatsReceivedEventArgs args, hkVdbMemStats* stats)
    {
        if (hkMemoryStatisticsEntryArray_getSize((hkMemoryStatisticsEntryArray*)stats) > 0)
            args._Children = new List<IMemoryNode>();
        // The stats pointer is reinterpreted as the entry array, so the entry array must sit at
        // the start of hkVdbMemStats.
        for (int i = 0; i < hkMemoryStatisticsEntryArray_getSize((hkMemoryStatisticsEntryArray*)stats); ++i)
            args._Children.Add(new MemoryNode(owner, hkMemoryStatisticsEntryArray_getElement((hkMemoryStatisticsEntryArray*)stats, i)));
    }
}
