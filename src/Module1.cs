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
    internal static unsafe void ReleaseUtf8FromWide(hkUtf8.Utf8FromWide* e)
    {
        unsafe
        {
            bol((cv*)e);
        }

    }

    /// <summary>
    /// Frame number, start time and duration are copied into the args only when FrameCompleted has
    /// listeners, so frames nobody observes cost no allocation.
    /// </summary>
    internal static unsafe void RaiseFrameCompleted(ClientSignaler* e, hkVdbCmdSignalContext* context, hkVdbFrame* f, hkVdbCmd* cmd)
    {
        unsafe
        {
            // The client is held through a weak reference, so its target can already be collected;
            // the result is dereferenced here with no null check.
            if ((GetWeakReferenceTarget((cj*)e).Target as Client).FrameCompleted.HasListeners)
            {
                var cmdArgs = new FrameCompletedEventArgs();
                cmdArgs._FrameNumber = bnr(f);
                cmdArgs._StartTime = bns(f);
                cmdArgs._Duration = bnt(f);
                // The weak target is read a second time rather than reused, so it can differ from
                // the instance tested above if a collection runs in between.
                var target = GetWeakReferenceTarget((cj*)e).Target as Client;
                target.FrameCompleted.raise_Event(target, cmdArgs);
            }
        }
    }

    internal static unsafe void RaiseConnecting(ClientSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection, hkVdbSignalResult* __unnamed003)
    {
        unsafe
        {
            // Only the ACTIVE connection use is forwarded to managed listeners; every other use is
            // dropped without raising an event.
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                Client target;
                // ConnectionInfo is built before the target is looked up, so the event args exist
                // even if the weak target turns out to be gone.
                ConnectionInfo cmdArgs = bky(connection);
                target = GetWeakReferenceTarget((cj*)e).Target as Client;
                target.Connecting.raise_Event(target, cmdArgs);
            }
        }
    }

    internal static unsafe void RaiseConnected(ClientSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection)
    {
        unsafe
        {
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                Client target;
                ConnectionInfo cmdArgs = bky(connection);
                target = GetWeakReferenceTarget((cj*)e).Target as Client;
                target.Connected.raise_Event(target, cmdArgs);
            }
        }
    }

    internal static unsafe void RaiseDisconnecting(ClientSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection, hkVdbSignalResult* __unnamed003)
    {
        unsafe
        {
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                Client target;
                ConnectionInfo cmdArgs = bky(connection);
                target = GetWeakReferenceTarget((cj*)e).Target as Client;
                target.Disconnecting.raise_Event(target, cmdArgs);
            }
        }
    }

    internal static unsafe void RaiseDisconnected(ClientSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection)
    {
        unsafe
        {
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                Client target;
                ConnectionInfo cmdArgs = bky(connection);
                target = GetWeakReferenceTarget((cj*)e).Target as Client;
                target.Disconnected.raise_Event(target, cmdArgs);
            }
        }
    }

    internal static unsafe void FreeSignalerHandle(ci* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    /// <summary>
    /// The native slot holds a GCHandle as a 64-bit value; it is freed and the slot is then set to
    /// zero so a later read sees an empty handle.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeGCHandle(cj* e)
    {
        unsafe
        {
            // The slot is read as a long, which assumes it is 8 bytes wide whatever the process
            // bitness.
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// The handle must wrap a WeakReference; any other target makes the cast throw
    /// InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe WeakReference GetWeakReferenceTarget(cj* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (WeakReference)__handle.Target;
        }
    }

    /// <summary>
    /// The flags argument follows the scalar/vector deleting-destructor convention: bit 1 frees
    /// memory after destruction, and bit 4 picks the array delete path. The object size is 40
    /// bytes.
    /// </summary>
    internal static unsafe void* DestroyCmdBlock(hkVdbCmdBlock* e, uint A_0)
    {
        unsafe
        {
            ats(e);
            // With bit 1 clear only the destructor runs and the storage stays with the caller, for
            // example for stack or embedded objects.
            if ((A_0 & 1u) != 0)
            {
                if ((A_0 & 4u) == 0)
                {
                    bnq((void*)e, 40);
                }
                else
                {
                    delete((void*)e, 40);
                }
            }
        }
        // The pointer is returned even after it is freed, so callers must not dereference it when
        // bit 1 was set.
        return (void*)e;
    }

    internal static unsafe void ReleaseSlot(ce.cf* e)
    {
        unsafe
        {
            bom((ce.Slot*)e);
        }
    }

    internal static unsafe void ReleaseSecondarySlot(cc.cd* e)
    {
        unsafe
        {
            bon((cc.Slot*)e);
        }
    }

    internal static unsafe void ReleaseTertiarySlot(ca.cb* e)
    {
        unsafe
        {
            boo((ca.Slot*)e);
        }
    }

    /// <summary>
    /// Window-create flags are a bit set, so combining, intersecting and inverting are plain
    /// bitwise operations on the enum.
    /// </summary>
    internal static hkg.flags.HKG_WINDOW_CREATE_FLAG CombineWindowCreateFlags(hkg.flags.HKG_WINDOW_CREATE_FLAG lhs, hkg.flags.HKG_WINDOW_CREATE_FLAG rhs)
    {
        unsafe
        {
            return lhs | rhs;
        }
    }

    internal static hkg.flags.HKG_WINDOW_CREATE_FLAG IntersectWindowCreateFlags(hkg.flags.HKG_WINDOW_CREATE_FLAG lhs, hkg.flags.HKG_WINDOW_CREATE_FLAG rhs)
    {
        unsafe
        {
            return lhs & rhs;
        }
    }

    internal static hkg.flags.HKG_WINDOW_CREATE_FLAG InvertWindowCreateFlags(hkg.flags.HKG_WINDOW_CREATE_FLAG lhs)
    {
        unsafe
        {
            return ~lhs;
        }
    }

    internal static unsafe void DisposeDx11Window(hkgWindowDX11Base* e)
    {
        unsafe
        {
            bre((hkgWindow*)e);
        }
    }

    /// <summary>
    /// Every message reports TERMINATE, whatever inViewportResize is.
    /// </summary>
    internal static unsafe HKG_WINDOW_MSG_STATUS HandleWindowMessage(hkgWindowWpf* e, [MarshalAs(UnmanagedType.U1)] bool inViewportResize)
    {
        unsafe
        {
            return HKG_WINDOW_MSG_STATUS.HKG_WINDOW_MSG_TERMINATE;
        }
    }

    /// <summary>
    /// The native resize callback's userContext must be the hkgWindowWpf that registered it; width
    /// and height are not used here.
    /// </summary>
    internal static unsafe void OnWindowResized(hkgWindow* w, uint width, uint height, void* userContext)
    {
        unsafe
        {
            ayj((hkgWindowWpf*)userContext, null);
        }
    }

    internal static unsafe void ReleaseRenderSurfaceHandle(fh* e)
    {
        unsafe
        {
            FreeRenderSurfaceHandle((fu*)e);
        }
    }

    internal static unsafe void ReleaseActionHandle(fi* e)
    {
        unsafe
        {
            FreeActionHandle((ft*)e);
        }
    }

    internal static unsafe void ReleaseObjectHandle(fj* e)
    {
        unsafe
        {
            FreeObjectHandle((fs*)e);
        }
    }

    internal static unsafe void ReleasePanelHandle(fk* e)
    {
        unsafe
        {
            FreePanelHandle((fr*)e);
        }
    }

    internal static unsafe void ReleaseD3DImageHandle(fl* e)
    {
        unsafe
        {
            FreeD3DImageHandle((fq*)e);
        }
    }

    internal static unsafe void ReleaseValueTypeHandle(fm* e)
    {
        unsafe
        {
            FreeValueTypeHandle((fp*)e);
        }
    }

    internal static unsafe void ReleaseHandle(fn* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    internal static unsafe void ReleaseHandleAlt(fo* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    /// <summary>
    /// Always returns false, so window creation through this path never succeeds.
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
    /// The base window is shut down first, then the WPF-specific part is released.
    /// </summary>
    internal static unsafe void ShutdownWindow(hkgWindowWpf* e)
    {
        {
            bqw((hkgWindow*)e);
            ayi(e);
        }
    }

    internal static unsafe void OnSizeChanged(hkgWindowWpf* f, object sender, SizeChangedEventArgs e)
    {
        unsafe
        {
            aym(f);
        }
    }

    /// <summary>
    /// Returns false both when the target is collected and when it is not an HwndSource.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasHwndSource(fo* e)
    {
        unsafe
        {
            return GetWeakReferenceTarget((cj*)e).Target as HwndSource != null;
        }
    }

    internal static unsafe HwndSource GetHwndSource(fo* e)
    {
        unsafe
        {
            return GetWeakReferenceTarget((cj*)e).Target as HwndSource;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasPanel(fn* e)
    {
        unsafe
        {
            // The "as" cast means a collected or non-Panel target reads as absent instead of
            // throwing.
            return GetWeakReferenceTarget((cj*)e).Target as Panel != null;
        }
    }

    internal static unsafe Panel GetPanel(fn* e)
    {
        unsafe
        {
            return GetWeakReferenceTarget((cj*)e).Target as Panel;
        }
    }

    /// <summary>
    /// The direct cast throws if the handle holds something other than a ValueType; a null target
    /// gives null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe ValueType GetValueTypeTarget(fp* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (ValueType)__handle.Target;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeValueTypeHandle(fp* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe D3DImage GetD3DImageTarget(fq* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (D3DImage)__handle.Target;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe D3DImage GetD3DImageSource(fq* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (D3DImage)__handle.Target;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeD3DImageHandle(fq* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Panel GetPanelTarget(fr* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (Panel)__handle.Target;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Panel GetPanelSource(fr* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (Panel)__handle.Target;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreePanelHandle(fr* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe object GetObjectTarget(fs* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return __handle.Target;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeObjectHandle(fs* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Action GetActionTarget(ft* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (Action)__handle.Target;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeActionHandle(ft* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe RenderSurface GetRenderSurfaceTarget(fu* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (RenderSurface)__handle.Target;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeRenderSurfaceHandle(fu* e)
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
    /// The target is replaced in place on the existing handle, so the handle value held natively
    /// stays valid and nothing new is allocated.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe fp* SetValueTypeTarget(fp* e, ValueType t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = (object)t;
            return e;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe fq* SetD3DImageTarget(fq* e, D3DImage t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = (object)t;
            return e;
        }
    }

    /// <summary>
    /// Allocates a normal (strong) handle with a null target; SetD3DImageTarget fills it later. The
    /// handle must be freed with FreeD3DImageHandle, or it leaks.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe fq* AllocD3DImageHandle(fq* e)
    {
        unsafe
        {
            // The handle value is stored as a long in the native slot, matching the 64-bit reads
            // in the getters and free routines.
            IntPtr __h = (IntPtr)GCHandle.Alloc(null);
            *(long*)e = (long)__h.ToPointer();
            return e;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe fr* SetPanelTarget(fr* e, Panel t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = (object)t;
            return e;
        }
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe fr* AllocPanelHandle(fr* e)
    {
        unsafe
        {
            IntPtr __h = (IntPtr)GCHandle.Alloc(null);
            *(long*)e = (long)__h.ToPointer();
            return e;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe fs* SetObjectTarget(fs* e, object t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = t;
            return e;
        }
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe fs* AllocObjectHandle(fs* e)
    {
        unsafe
        {
            IntPtr __h = (IntPtr)GCHandle.Alloc(null);
            *(long*)e = (long)__h.ToPointer();
            return e;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Action GetActionTargetCopy(ft* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (Action)__handle.Target;
        }
    }

    /// <summary>
    /// Components are read from storage index 3 down to 0, giving X=0, Y=1, Z=2, W=3; for storage
    /// {1,2,3,0} the result is X=1, Y=2, Z=3, W=0.
    /// </summary>
    internal static unsafe Vector ReadVector(hkVector4f* hkvec)
    {
        unsafe
        {
            float x;
            float y;
            float z;
            float w;
            var hkstorage = hkvec;
            w = *dqn(hkstorage, 3);
            z = *dqn(hkstorage, 2);
            y = *dqn(hkstorage, 1);
            x = *dqn(hkstorage, 0);
            var cliResult = new Vector();
            cliResult.X = x;
            cliResult.Y = y;
            cliResult.Z = z;
            cliResult.W = w;
            return cliResult;
        }
    }

    /// <summary>
    /// Only X, Y and Z are written; the fourth component in storage keeps whatever value it held.
    /// </summary>
    internal static unsafe hkVector4f* WriteVector(Vector clivec, hkVector4f* hkstorage)
    {
        unsafe
        {
            *cby(hkstorage, 0) = clivec.X;
            *cby(hkstorage, 1) = clivec.Y;
            *cby(hkstorage, 2) = clivec.Z;
            return hkstorage;
        }
    }

    /// <summary>
    /// Each bound is read as a full four-float vector, so hkmin and hkmax must each point to at
    /// least 16 bytes.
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
    /// Through WriteVector only three floats per bound are written, so the fourth float of each
    /// bound is left untouched.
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
    /// The translation is read as a vector; the rotation goes through its own converter from the
    /// transform's rotation part.
    /// </summary>
    internal static unsafe Transform ReadTransform(hkTransformf* hktransform)
    {
        unsafe
        {
            var cliResult = new Transform();
            cliResult.Translation = ReadVector(cbw(hktransform));
            cliResult.Rotation = bag(cbx(hktransform));
            return cliResult;
        }
    }

    /// <summary>
    /// Each channel is pulled from the packed 32-bit value by its own accessor; WriteColor packs
    /// the channels in the same A, R, G, B order.
    /// </summary>
    internal static Color ReadColor(uint hkcolor)
    {
        unsafe
        {
            var clicolor = new Color();
            clicolor.A = cbv(hkcolor);
            clicolor.R = cbu(hkcolor);
            clicolor.G = cbt(hkcolor);
            clicolor.B = cbs(hkcolor);
            return clicolor;
        }
    }

    internal static uint WriteColor(Color clicolor)
    {
        unsafe
        {
            return cbr(clicolor.A, clicolor.R, clicolor.G, clicolor.B);
        }
    }

    /// <summary>
    /// Same deleting-destructor flag convention as DestroyCmdBlock, for a 64-byte transform.
    /// </summary>
    internal static unsafe void* DestroyTransform(hkTransformf* e, uint A_0)
    {
        unsafe
        {
            btg(e);
            if ((A_0 & 1u) != 0)
            {
                if ((A_0 & 4u) == 0)
                {
                    can((void*)e, 64);
                }
                else
                {
                    delete((void*)e, 64);
                }
            }
        }
        return (void*)e;
    }

    /// <summary>
    /// The key is copied into both the tuple and the RenderObjectImpl; -1 is passed as the last
    /// constructor argument.
    /// </summary>
    internal static unsafe Tuple<ulong, RenderObject> CreateRenderObjectPair(Havok.Vdb.d.__l6.gp* e, ulong* key, gw* val)
    {
        unsafe
        {
            var rep = bvp(bto(*(long*)e));
            var sel = cah(bqf(*(long*)e));
            var res = new RenderObjectImpl(rep, sel, *key, -1);
            return Tuple.Create(*key, (RenderObject)res);
        }
    }

    internal static unsafe void FreeGxHandle(gx* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    internal static unsafe void DisposeSetupInfoUpdatedSignal(hkVdbCmdSignals.SetupInfoUpdatedSignal* e)
    {
        {
            bsj((PaddingBlock19*)e);
        }

    }

    internal static unsafe void DisposeServerSettingsUpdatedSignal(hkVdbCmdSignals.ServerSettingsUpdatedSignal* e)
    {
        {
            bsk((PaddingBlock03*)e);
        }

    }

    internal static unsafe void DisposePlaybackInfoUpdatedSignal(hkVdbCmdSignals.PlaybackInfoUpdatedSignal* e)
    {
        {
            bsl((PaddingBlock17*)e);
        }

    }

    internal static unsafe void DisposePlaybackSaveSignal(hkVdbCmdSignals.PlaybackSaveSignal* e)
    {
        {
            bsm((PaddingBlock18*)e);
        }

    }

    internal static unsafe void DisposeProcessesUpdatedSignal(hkVdbCmdSignals.ProcessesUpdatedSignal* e)
    {
        {
            bsn((PaddingBlock12*)e);
        }

    }

    internal static unsafe void DisposePerfStatsUpdatedSignal(hkVdbCmdSignals.PerfStatsUpdatedSignal* e)
    {
        {
            bso((PaddingBlock16*)e);
        }

    }

    internal static unsafe void DisposeMemStatsUpdatedSignal(hkVdbCmdSignals.MemStatsUpdatedSignal* e)
    {
        {
            bsp((PaddingBlock15*)e);
        }

    }

    internal static unsafe void DisposeFrameStatsUpdatedSignal(hkVdbCmdSignals.FrameStatsUpdatedSignal* e)
    {
        {
            bsq((PaddingBlock02*)e);
        }

    }

    internal static unsafe void DisposeDisplayOptionsUpdatedSignal(hkVdbCmdSignals.DisplayOptionsUpdatedSignal* e)
    {
        {
            bsr((PaddingBlock14*)e);
        }

    }

    internal static unsafe void DisposeGeometryCmdReceivedSignal(hkVdbCmdSignals.GeometryCmdReceivedSignal* e)
    {
        {
            bss((PaddingBlock09*)e);
        }

    }

    internal static unsafe void DisposeDisplayCmdReceivedSignal(hkVdbCmdSignals.DisplayCmdReceivedSignal* e)
    {
        {
            bst((PaddingBlock07*)e);
        }

    }

    internal static unsafe void DisposeFlushDisplaySignal(hkVdbCmdSignals.FlushDisplaySignal* e)
    {
        {
            bsu((PaddingBlock01*)e);
        }

    }

    internal static unsafe void DisposeCameraCmdReceivedSignal(hkVdbCmdSignals.CameraCmdReceivedSignal* e)
    {
        {
            bsv((PaddingBlock04*)e);
        }

    }

    internal static unsafe void DisposeTextCmdReceivedSignal(hkVdbCmdSignals.TextCmdReceivedSignal* e)
    {
        {
            bsw((PaddingBlock13*)e);
        }

    }

    internal static unsafe void DisposeObjectTypeRegisteredSignal(hkVdbCmdSignals.ObjectTypeRegisteredSignal* e)
    {
        {
            bsx((PaddingBlock22*)e);
        }

    }

    internal static unsafe void DisposeObjectsCmdReceivedSignal(hkVdbCmdSignals.ObjectsCmdReceivedSignal* e)
    {
        {
            bsy((PaddingBlock11*)e);
        }

    }

    internal static unsafe void DisposeConnectivityCmdReceivedSignal(hkVdbCmdSignals.ConnectivityCmdReceivedSignal* e)
    {
        {
            bsz((PaddingBlock05*)e);
        }

    }

    internal static unsafe void DisposeObjectCacheEntriesDisposedSignal(hkVdbCmdSignals.ObjectCacheEntriesDisposedSignal* e)
    {
        {
            bta((PaddingBlock10*)e);
        }

    }

    internal static unsafe void DisposeInternalObjectsCmdReceivedSignal(hkVdbCmdSignals.InternalObjectsCmdReceivedSignal* e)
    {
        {
            btb((PaddingBlock21*)e);
        }

    }

    internal static unsafe void DisposeInternalObjectCacheEntriesDisposedSignal(hkVdbCmdSignals.InternalObjectCacheEntriesDisposedSignal* e)
    {
        {
            btc((PaddingBlock20*)e);
        }

    }

    internal static unsafe void DisposeFileReceivedSignal(hkVdbCmdSignals.FileReceivedSignal* e)
    {
        {
            btd((PaddingBlock08*)e);
        }

    }

    /// <summary>
    /// Same deleting-destructor flag convention, for a 352-byte signal set; the signals are
    /// destroyed before any storage is freed.
    /// </summary>
    internal static unsafe void* DestroyCmdSignals(hkVdbCmdSignals* e, uint A_0)
    {
        unsafe
        {
            bbs(e);
            if ((A_0 & 1u) != 0)
            {
                if ((A_0 & 4u) == 0)
                {
                    brm((void*)e, 352);
                }
                else
                {
                    delete((void*)e, 352);
                }
            }
        }
        return (void*)e;
    }

    /// <summary>
    /// A null list is treated as empty, so the native array is resized to zero entries.
    /// </summary>
    internal static unsafe void CopyUlongListToHk(IList<ulong> cliarray, hd* hkarray, Havok.Vdb.Convert.Array.g.__l2.gr convert)
    {
        unsafe
        {
            var sz = (cliarray != null) ? (int)cliarray.Count : 0;
            byj(hkarray, sz);
            // The loop bound is the native array's count after resizing, not the managed count, so
            // the two must match or indexing goes past the list.
            for (int j = 0; j < byh((hg*)hkarray); ++j)
            {
                // Each ulong is copied bit-for-bit as a long, so values above long.MaxValue keep
                // their bits and are not converted.
                var a = cliarray[j];
                *(long*)byk((hg*)hkarray, j) = *(long*)&a;
            }
        }
    }

    internal static unsafe void ReleaseGsSlot(gs.gt* e)
    {
        unsafe
        {
            bxp((gs.Slot*)e);
        }
    }

    /// <summary>
    /// Same deleting-destructor flag convention, for a 16-byte block.
    /// </summary>
    internal static unsafe void* DestroyHlBlock(hl* e, uint A_0)
    {
        {
            byq(e);
            if ((A_0 & 1u) != 0)
            {
                if ((A_0 & 4u) == 0)
                {
                    byp((void*)e, 16);
                }
                else
                {
                    delete((void*)e, 16);
                }
            }
        }
        return (void*)e;
    }

    internal static unsafe void FreeHvHandle(hv* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    internal static unsafe void ReleaseBzSlot(bz.hu* e)
    {
        unsafe
        {
            cch((bz.Slot*)e);
        }
    }

    internal static unsafe Vector ReadVectorCopy(hkVector4f* hkvec)
    {
        unsafe
        {
            float x;
            float y;
            float z;
            float w;
            var hkstorage = hkvec;
            w = *dqn(hkstorage, 3);
            z = *dqn(hkstorage, 2);
            y = *dqn(hkstorage, 1);
            x = *dqn(hkstorage, 0);
            var cliResult = new Vector();
            cliResult.X = x;
            cliResult.Y = y;
            cliResult.Z = z;
            cliResult.W = w;
            return cliResult;
        }
    }

    internal static unsafe void ReleaseGuHandle(gu* e)
    {
        unsafe
        {
            bde((gv*)e);
        }
    }

    internal static unsafe void FreeIbHandle(ib* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    internal static unsafe void ReleaseBrSlot(br.hz* e)
    {
        {
            ccx((br.Slot*)e);
        }
    }

    internal static unsafe void ReleaseBqSlot(bq.hy* e)
    {
        {
            ccy((bq.Slot*)e);
        }
    }

    internal static unsafe void ReleaseCeSlotIa(ce.ia* e)
    {
        {
            bom((ce.Slot*)e);
        }
    }

    internal static unsafe IList<string> ReadStringList(ct* hkarray)
    {
        unsafe
        {
            Havok.Vdb.Convert.Array.i.__l2.ig convert = default(Havok.Vdb.Convert.Array.i.__l2.ig);
            return bdw(hkarray, convert);
        }
    }

    internal static unsafe void FreeIiHandle(ii* e)
    {
        {
            FreeGCHandle((cj*)e);
        }
    }

    internal static unsafe void ReleaseBxSlot(bx.ih* e)
    {
        {
            cdj((bx.Slot*)e);
        }
    }

    internal static Color ReadColorCopy(uint hkcolor)
    {
        unsafe
        {
            var clicolor = new Color();
            clicolor.A = cbv(hkcolor);
            clicolor.R = cbu(hkcolor);
            clicolor.G = cbt(hkcolor);
            clicolor.B = cbs(hkcolor);
            return clicolor;
        }
    }

    /// <summary>
    /// Only the ACTIVE connection use is forwarded; the handler receives the address of the local
    /// client pointer, which is valid only during this call.
    /// </summary>
    internal static unsafe void RaiseObjectHandlerReady(ObjectHandlerSignaler* e, hkVdbClient* client, hkVdbConnectionUse.Enum use, hkVdbConnection* connection)
    {
        unsafe
        {
            if (use == hkVdbConnectionUse.Enum.ACTIVE)
            {
                bep(e, &client);
            }
        }
    }

    internal static unsafe void FreeJdHandle(jd* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    internal static unsafe void ReleaseDisposedRegistryRef(je* e)
    {
        unsafe
        {
            FreeDisposedObjectRegistryHandle((jh*)e);
        }
    }

    internal static unsafe void ReleaseObjectsChangedRef(jf* e)
    {
        unsafe
        {
            FreeObjectsChangedHandle((jg*)e);
        }
    }

    internal static unsafe void FreeJcHandle(jc* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe ObjectsChangedEventArgs GetObjectsChangedArgs(jg* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (ObjectsChangedEventArgs)__handle.Target;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe ObjectsChangedEventArgs GetObjectsChangedArgsCopy(jg* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (ObjectsChangedEventArgs)__handle.Target;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeObjectsChangedHandle(jg* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe DisposedObjectRegistry GetDisposedObjectRegistry(jh* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (DisposedObjectRegistry)__handle.Target;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe DisposedObjectRegistry GetDisposedObjectRegistryCopy(jh* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            return (DisposedObjectRegistry)__handle.Target;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeDisposedObjectRegistryHandle(jh* e)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Free();
            *(long*)e = 0;
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe jg* SetObjectsChangedArgs(jg* e, ObjectsChangedEventArgs t)
    {
        unsafe
        {
            IntPtr __h = new System.IntPtr(*(long*)e);
            System.Runtime.InteropServices.GCHandle __handle = (System.Runtime.InteropServices.GCHandle)__h;
            __handle.Target = (object)t;
            return e;
        }
    }

    internal static unsafe IList<ulong> ReadUlongList(go* hkarray)
    {
        unsafe
        {
            Havok.Vdb.Convert.Array.j.__l2.iu convert = default(Havok.Vdb.Convert.Array.j.__l2.iu);
            return ReadUlongListInto(hkarray, convert);
        }
    }

    /// <summary>
    /// The list is pre-sized from the native count, but the count is read again on every pass, so
    /// the native array must not change while it is copied.
    /// </summary>
    internal static unsafe IList<ulong> ReadUlongListInto(go* hkarray, Havok.Vdb.Convert.Array.j.__l2.iu convert)
    {
        unsafe
        {
            var sz = ced(hkarray);
            IList<ulong> clivec = new List<ulong>(sz);
            for (int j = 0; j < ced(hkarray); ++j)
            {
                ulong* ul = cec(hkarray, j);
                clivec.Add((ulong)*ul);
            }

            return clivec;
        }
    }

    internal static unsafe void ReleaseBkSlot(bk.iv* e)
    {
        unsafe
        {
            cer((bk.Slot*)e);
        }
    }

    internal static unsafe void ReleaseBvSlot(bv.iy* e)
    {
        unsafe
        {
            ceo((bv.Slot*)e);
        }
    }

    internal static unsafe void ReleaseBuSlot(bu.ix* e)
    {
        unsafe
        {
            cep((bu.Slot*)e);
        }
    }

    internal static unsafe void ReleaseBwSlot(bw.iz* e)
    {
        unsafe
        {
            cen((bw.Slot*)e);
        }
    }

    internal static unsafe void ReleaseBtSlot(bt.iw* e)
    {
        unsafe
        {
            ceq((bt.Slot*)e);
        }
    }

    internal static unsafe void ReleaseCeSlotJa(ce.ja* e)
    {
        unsafe
        {
            bom((ce.Slot*)e);
        }
    }

    internal static unsafe void FreeJuHandle(ju* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    internal static unsafe void ReleaseBlSlot(bl.jt* e)
    {
        unsafe
        {
            cge((bl.Slot*)e);
        }
    }

    internal static unsafe void ReleaseBkSlotJs(bk.js* e)
    {
        unsafe
        {
            cer((bk.Slot*)e);
        }
    }

    internal static unsafe void FreeKaHandle(ka* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    internal static unsafe void ReleaseBmSlot(bm.jz* e)
    {
        unsafe
        {
            che((bm.Slot*)e);
        }
    }

    internal static unsafe void FreeKfHandle(kf* e)
    {
        unsafe
        {
            FreeGCHandle((cj*)e);
        }
    }

    /// <summary>
    /// Client info is set up through its PlatformInfo part, which relies on that part sitting at
    /// the start of the struct.
    /// </summary>
    internal static unsafe hkVdbClientInfo* InitClientInfo(hkVdbClientInfo* e)
    {
        unsafe
        {
            chs((hkVersionReporter.PlatformInfo*)e);
            return e;
        }
    }

    internal static unsafe hkVdbServerInfo* InitServerInfo(hkVdbServerInfo* e)
    {
        unsafe
        {
            chs((hkVersionReporter.PlatformInfo*)e);
            return e;
        }
    }

    internal static unsafe void ReleaseBjSlot(bj.ke* e)
    {
        unsafe
        {
            cia((bj.Slot*)e);
        }
    }

    internal static unsafe void ReleaseBiSlot(bi.kd* e)
    {
        unsafe
        {
            cib((bi.Slot*)e);
        }
    }

    internal static Color ReadColorAlt(uint hkcolor)
    {
        unsafe
        {
            var clicolor = new Color();
            clicolor.A = cbv(hkcolor);
            clicolor.R = cbu(hkcolor);
            clicolor.G = cbt(hkcolor);
            clicolor.B = cbs(hkcolor);
            return clicolor;
        }
    }

    /// <summary>
    /// The string member is released first; after that, the same deleting-destructor flags apply to
    /// a 56-byte entry.
    /// </summary>
    internal static unsafe void* DestroyMemoryStatisticsEntry(hkMemorySystem.MemoryStatistics.Entry* e, uint A_0)
    {
        {
            brb((hkStringPtr*)e);
            if ((A_0 & 1u) != 0)
            {
                if ((A_0 & 4u) == 0)
                {
                    cky((void*)e, 56);
                }
                else
                {
                    delete((void*)e, 56);
                }
            }
        }
        return (void*)e;
    }

    internal static unsafe void FillMemoryChildren(StatsHandler target, MemStatsReceivedEventArgs dst, hkVdbMemStats* stats)
    {
        // _Children is created only when there is at least one child, so with no children it keeps
        // its previous value, which may be null.
        if (cjj((kr*)stats) > 0)
            dst._Children = new List<IMemoryNode>();
        for (int i = 0; i < cjj((kr*)stats); ++i)
            dst._Children.Add(new MemoryNode(target, cji((kr*)stats, i)));
    }
}
