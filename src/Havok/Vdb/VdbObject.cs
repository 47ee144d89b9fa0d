//
// Object model types
//

namespace Havok.Vdb
{
    public delegate void ObjectsChangedEventHandler(ObjectHandler sender, ObjectsChangedEventArgs e);

    /// <summary>
    /// Base of the five ObjectsChangedEventArgs entries (added, updated, removed, connected,
    /// disposed).
    /// </summary>
    public abstract class ObjectsChangedEvent
    {
    }

    public abstract class VdbObject
    {
        internal ulong _Id;
        public ulong Id { get => _Id; }

        internal VdbObject(ulong id)
        {
            _Id = id;
        }
    }

    public interface VdbReadOnlyObject
    {
        ulong Id { get; }
    }

    public interface TweakableObject
    {
    }

    /// <summary>
    /// An object that may leave the server; IsAlive says whether it is still there.
    /// </summary>
    public abstract class VdbLiveObject : VdbObject, VdbReadOnlyObject, TweakableObject
    {
        internal VdbLiveObject(ulong id) : base(id)
        {
        }

        public abstract bool IsAlive { get; }
    }

    /// <summary>
    /// A live object that asks the native object handler, each time, whether its id is live.
    /// </summary>
    internal sealed unsafe class NativeVdbLiveObject : VdbLiveObject
    {
        private hkVdbObjectHandler* m_objectHandler;

        internal NativeVdbLiveObject(ulong id, hkVdbObjectHandler* objectHandler) : base(id)
        {
            m_objectHandler = objectHandler;
        }

        public override bool IsAlive { get => VdbInterop.hkVdbObjectHandler_isObjectLive(m_objectHandler, Id) != 0; }
    }

    public abstract class Tweaker
    {
    }

    /// <summary>
    /// Held in the object handler signaler's DisposedObjectRegistrySlot; nothing reads it, so it holds nothing.
    /// </summary>
    internal sealed class DisposedObjectRegistry
    {
    }
}
