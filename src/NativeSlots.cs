// The wrapper's own native pieces: gcroot-style handle slots and the closure structs of its
// converters. A slot is 8 bytes holding a GCHandle (as a long); Module1's Alloc*/Set*/Get*/Free*
// functions work on it, and Free* sets it back to 0.
namespace Havok.Vdb
{
    /// <summary>
    /// Inside Hkg the name ReadRenderObjects means its method, so Hkg names this class by its full
    /// Havok.Vdb path.
    /// </summary>
    internal static class ReadRenderObjects
    {
        internal static class __l6
        {
            /// <summary>Captures the plugin pointer (read as a long by CreateRenderObjectPair).</summary>
            internal struct RenderObjectPairClosure
            {
                /// <summary>
                /// Never named in code; as the only field it makes the struct 8 bytes and lets Hkg
                /// write the plugin pointer by casting the struct's address to long*.
                /// </summary>
                long plugin;
            }
        }
    }

    // The array converters capture nothing.
    internal static class Convert
    {
        /// <summary>
        /// Array only groups the three converter scopes below; it has no members of its own.
        /// </summary>
        internal static class Array
        {
            internal static class CopyUlongListToHk
            {
                internal static class __l2
                {
                    /// <summary>
                    /// No fields, so any instance, default included, behaves the same.
                    /// </summary>
                    internal struct UlongToHkConverter
                    {
                    }
                }
            }
            internal static class ReadStringList
            {
                internal static class __l2
                {
                    internal struct HkStringToStringConverter
                    {
                    }
                }
            }
            internal static class ReadUlongList
            {
                internal static class __l2
                {
                    internal struct HkUlongToUlongConverter
                    {
                    }
                }
            }
        }
    }
}

/// <summary>
/// Every slot type here is one long, the same layout as the signalers' long fields, which is why
/// those fields' addresses can be cast to ObjectSlot*, GCHandleSlot* and the like.
/// </summary>
internal struct GCHandleSlot { long handle; }
internal struct WeakClientSlot { long handle; }
internal struct RenderSurfaceSlotHolder { long handle; }
internal struct ActionSlotHolder { long handle; }
internal struct ObjectSlotHolder { long handle; }
internal struct PanelSlotHolder { long handle; }
internal struct D3DImageSlotHolder { long handle; }
internal struct ValueTypeSlotHolder { long handle; }
internal struct WeakPanelSlot { long handle; }
internal struct WeakHwndSourceSlot { long handle; }
internal struct ValueTypeSlot { long handle; }
internal struct D3DImageSlot { long handle; }
internal struct PanelSlot { long handle; }
internal struct ObjectSlot { long handle; }
internal struct ActionSlot { long handle; }
internal struct RenderSurfaceSlot { long handle; }
internal struct gu { long handle; }
internal struct gv { long handle; }
internal struct gx { long handle; }
internal struct hv { long handle; }
internal struct ib { long handle; }
internal struct ii { long handle; }
internal struct jc { long handle; }
internal struct WeakObjectHandlerSlot { long handle; }
internal struct DisposedObjectRegistrySlotHolder { long handle; }
/// <summary>
/// ObjectsChangedArgs and DisposedObjectRegistry each have a holder and a plain slot type,
/// identical in layout.
/// </summary>
internal struct ObjectsChangedArgsSlotHolder { long handle; }
internal struct ObjectsChangedArgsSlot { long handle; }
internal struct DisposedObjectRegistrySlot { long handle; }
internal struct ju { long handle; }
internal struct ka { long handle; }
internal struct kf { long handle; }

internal unsafe partial class Module1
{
    /// <summary>
    /// Casts to GCHandleSlot and frees through it; the cast works because gv is also a single long.
    /// </summary>
    internal static unsafe void FreeGvHandle(gv* handle)
    {
        FreeGCHandle((GCHandleSlot*)handle);
    }
}
