/*
 * Collects a frame's object commands into one pending ObjectsChangedEventArgs and delivers it to
 * the ObjectHandler when the frame completes. ObjectHandlerSignaler_new allocates three handles in
 * the native block: a WeakReference to the owner, a DisposedObjectRegistry and the pending args.
 * It then connects seven subscriptions; the public and internal object-command and cache-disposal
 * signals share the same delegates. The command callbacks only append events, and OnFrameCompleted
 * swaps in fresh args before raising the filled ones. ObjectHandlerSignaler_dispose releases
 * everything in reverse, and the caller frees the 88 bytes. UpdateCanTweakObjects refreshes the
 * owner's tweak flag from the native object handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Havok.Vdb;

//
// ObjectHandlerSignaler
//

namespace Havok.Vdb
{
    /// <summary>
    /// The object handler's native signaler (88 bytes, from hkMemory_bufAlloc). It collects the
    /// object commands of a frame into one ObjectsChangedEventArgs and hands it to its owner when
    /// the frame completes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 88)]
    internal unsafe struct ObjectHandlerSignaler
    {
        /// <summary>
        /// This handle's target is a WeakReference, so GetOwner returns null once the ObjectHandler
        /// has been collected.
        /// </summary>
        internal WeakObjectHandlerSlot m_owner;             // weak reference to the ObjectHandler
        internal DisposedObjectRegistrySlot m_disposedObjects; // DisposedObjectRegistry
        internal ObjectsChangedArgsSlot m_changes;          // ObjectsChangedEventArgs of the frame in progress
        /// <summary>
        /// Each of these fields is a slot filled by Native.Connect in ObjectHandlerSignaler_new and
        /// released one by one in ObjectHandlerSignaler_dispose. All fields must fit the declared
        /// 88 bytes.
        /// </summary>
        internal bk.iv m_objectsCmd;
        internal bv.iy m_connectivityCmd;
        internal bu.ix m_cacheEntriesDisposed;
        internal bw.iz m_internalObjectsCmd;
        internal bt.iw m_internalCacheEntriesDisposed;
        internal ce.ja m_connected;
        internal long m_frameCompleted;
        /// <summary>
        /// Taken from the client at construction, with no reference added here; ReadOnlyObjects
        /// passes it to every live object it creates.
        /// </summary>
        internal hkVdbObjectHandler* m_objectHandler;

        internal static ObjectHandler GetOwner(ObjectHandlerSignaler* signaler)
        {
            return Module1.GetWeakReferenceTarget((GCHandleSlot*)&signaler->m_owner).Target as ObjectHandler;
        }

        internal static void OnObjectsCmdReceived(ObjectHandlerSignaler* signaler, hkVdbObjectsCmdType type, hkObjectIdArray* ids, int tag)
        {
            // This only appends to the pending args; listeners hear nothing until the frame
            // completes.
            var args = Module1.GetObjectsChangedArgs(&signaler->m_changes);
            var idList = Module1.ReadUlongList(ids);
            // Any type other than these three adds no event. ADDED alone carries the tag, and
            // REMOVED carries ids without objects.
            switch (type)
            {
                case hkVdbObjectsCmdType.ADDED:
                    // For example, ADDED with ids 10, 11 and 12 and tag 1 appends one
                    // ObjectsAddedEvent holding three ids and three objects.
                    args._ObjectsChangedEvents.Add(new ObjectsAddedEvent { _Ids = idList, _Objects = ReadOnlyObjects(signaler, idList), _Tag = tag });
                    break;
                case hkVdbObjectsCmdType.UPDATED:
                    args._ObjectsChangedEvents.Add(new ObjectsUpdatedEvent { _Ids = idList, _Objects = ReadOnlyObjects(signaler, idList) });
                    break;
                case hkVdbObjectsCmdType.REMOVED:
                    args._ObjectsChangedEvents.Add(new ObjectsRemovedEvent { _Ids = idList });
                    break;
            }
        }

        internal static void OnConnectivityCmdReceived(ObjectHandlerSignaler* signaler, ulong fromId, hkObjectIdArray* toIds, int tag)
        {
            // One event links a single source id to the whole list of target ids.
            var args = Module1.GetObjectsChangedArgs(&signaler->m_changes);
            args._ObjectsChangedEvents.Add(new ObjectConnectedEvent { _FromId = fromId, _ToIds = Module1.ReadUlongList(toIds), _Tag = tag });
        }

        internal static void OnObjectCacheEntriesDisposed(ObjectHandlerSignaler* signaler, hkObjectIdArray* ids)
        {
            var args = Module1.GetObjectsChangedArgs(&signaler->m_changes);
            args._ObjectsChangedEvents.Add(new ObjectsDisposedEvent { _Ids = Module1.ReadUlongList(ids) });
        }

        /// <summary>
        /// A frame with object commands hands its args to the owner; the next frame collects into
        /// fresh args. A frame without any raises nothing.
        /// </summary>
        internal static void OnFrameCompleted(ObjectHandlerSignaler* signaler)
        {
            // For example, one frame that adds 10, 11 and 12 and then updates 11 raises one batch
            // of two events.
            var args = Module1.GetObjectsChangedArgs(&signaler->m_changes);
            if (args.ObjectsChangedEvents.Count > 0)
            {
                // Fresh args are installed before the owner runs, so commands arriving during its
                // handlers go into the next batch and not into the args being delivered.
                Module1.SetObjectsChangedArgs(&signaler->m_changes, new ObjectsChangedEventArgs());
                GetOwner(signaler).OnObjectsChanged(args);
            }
        }

        private static IList<VdbReadOnlyObject> ReadOnlyObjects(ObjectHandlerSignaler* signaler, IList<ulong> ids)
        {
            var handler = signaler->m_objectHandler;
            // ToList builds the wrappers immediately, one per id, all sharing the same native
            // handler pointer.
            return ids.Select(id => (VdbReadOnlyObject)new NativeVdbLiveObject(id, handler)).ToList();
        }
    }
}

internal static unsafe partial class VdbInterop
{
    /// <summary>
    /// Constructs the signaler in mem: the owner and collection handles, then the subscriptions to
    /// the client's object commands, its Connected signal and its FrameCompleted signal.
    /// </summary>
    internal static ObjectHandlerSignaler* ObjectHandlerSignaler_new(ObjectHandlerSignaler* mem, ObjectHandler owner, hkVdbClient* client)
    {
        // Two handles get their targets here. The pending-args handle is allocated first, then
        // filled through SetObjectsChangedArgs.
        Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)&mem->m_owner), new WeakReference(owner));
        Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)&mem->m_disposedObjects), new DisposedObjectRegistry());
        Module1.AllocObjectHandle((ObjectSlot*)&mem->m_changes);
        Module1.SetObjectsChangedArgs(&mem->m_changes, new ObjectsChangedEventArgs());
        mem->m_objectHandler = hkVdbClient_getObjectHandler(client);

        var state = VdbClientState.Of(client);
        var signals = CmdSignals.Of(state.Signals);
        // These delegates are held in locals so that the public and internal signals connected
        // below share one handler each.
        ObjectsCmdReceivedHandler onObjects = (type, ids, tag) => ObjectHandlerSignaler.OnObjectsCmdReceived(mem, type, ids, tag);
        ObjectCacheEntriesDisposedHandler onDisposed = ids => ObjectHandlerSignaler.OnObjectCacheEntriesDisposed(mem, ids);
        Native.Connect(&mem->m_objectsCmd, signals.ObjectsCmdReceived, onObjects);
        Native.Connect(&mem->m_connectivityCmd, signals.ConnectivityCmdReceived, (ConnectivityCmdReceivedHandler)((fromId, toIds, tag) => ObjectHandlerSignaler.OnConnectivityCmdReceived(mem, fromId, toIds, tag)));
        Native.Connect(&mem->m_cacheEntriesDisposed, signals.ObjectCacheEntriesDisposed, onDisposed);
        Native.Connect(&mem->m_internalObjectsCmd, signals.InternalObjectsCmdReceived, onObjects);
        Native.Connect(&mem->m_internalCacheEntriesDisposed, signals.InternalObjectCacheEntriesDisposed, onDisposed);
        // Connected is forwarded to Module1.RaiseObjectHandlerReady with the signaler block.
        Native.Connect(&mem->m_connected, state.Connected, (ConnectionChangedHandler)((c, use, connection) => Module1.RaiseObjectHandlerReady(mem, c, use, connection)));
        Native.Connect(&mem->m_frameCompleted, state.FrameCompleted, (FrameCompletedHandler)((context, frame, cmd) => ObjectHandlerSignaler.OnFrameCompleted(mem)));
        return mem;
    }

    /// <summary>Unsubscribes and frees the handles, in reverse; the caller frees the block.</summary>
    internal static void ObjectHandlerSignaler_dispose(ObjectHandlerSignaler* signaler)
    {
        // The subscriptions are released in the reverse order of their Connect calls, then the
        // three handles in reverse order of allocation.
        Native.ReleaseSlot(&signaler->m_frameCompleted);
        Module1.ReleaseCeSlotJa(&signaler->m_connected);
        Module1.ReleaseBtSlot(&signaler->m_internalCacheEntriesDisposed);
        Module1.ReleaseBwSlot(&signaler->m_internalObjectsCmd);
        Module1.ReleaseBuSlot(&signaler->m_cacheEntriesDisposed);
        Module1.ReleaseBvSlot(&signaler->m_connectivityCmd);
        Module1.ReleaseBkSlot(&signaler->m_objectsCmd);
        Module1.ReleaseObjectsChangedRef((ObjectsChangedArgsSlotHolder*)&signaler->m_changes);
        Module1.ReleaseDisposedRegistryRef((DisposedObjectRegistrySlotHolder*)&signaler->m_disposedObjects);
        Module1.FreeWeakObjectHandlerHandle(&signaler->m_owner);
    }
}

internal unsafe partial class Module1
{
    /// <summary>
    /// A connection became active: tweakability is read again from the client's object handler.
    /// </summary>
    internal static void UpdateCanTweakObjects(ObjectHandlerSignaler* signaler, hkVdbClient** client)
    {
        // The flag is true when get_tweaksUseActiveSnapshot returns any nonzero value.
        var objectHandler = VdbInterop.hkVdbClient_getObjectHandler(*client);
        ObjectHandlerSignaler.GetOwner(signaler).SetCanTweakObjects(VdbInterop.get_tweaksUseActiveSnapshot(objectHandler) != 0);
    }
}
