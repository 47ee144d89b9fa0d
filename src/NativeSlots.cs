// The wrapper's own native pieces: gcroot-style handle slots and the closure structs of its
// converters. A slot is 8 bytes holding a GCHandle (as a long); Module1's Alloc*/Set*/Get*/Free*
// functions work on it, and Free* sets it back to 0.
namespace Havok.Vdb
{
    internal static class d
    {
        internal static class __l6
        {
            /// <summary>Captures the plugin pointer (read as a long by CreateRenderObjectPair).</summary>
            internal struct gp
            {
                long plugin;
            }
        }
    }

    // The array converters capture nothing.
    internal static class Convert
    {
        internal static class Array
        {
            internal static class g
            {
                internal static class __l2
                {
                    internal struct gr
                    {
                    }
                }
            }
            internal static class i
            {
                internal static class __l2
                {
                    internal struct ig
                    {
                    }
                }
            }
            internal static class j
            {
                internal static class __l2
                {
                    internal struct iu
                    {
                    }
                }
            }
        }
    }
}

internal struct cj { long handle; }
internal struct ci { long handle; }
internal struct fh { long handle; }
internal struct fi { long handle; }
internal struct fj { long handle; }
internal struct fk { long handle; }
internal struct fl { long handle; }
internal struct fm { long handle; }
internal struct fn { long handle; }
internal struct fo { long handle; }
internal struct fp { long handle; }
internal struct fq { long handle; }
internal struct fr { long handle; }
internal struct fs { long handle; }
internal struct ft { long handle; }
internal struct fu { long handle; }
internal struct gu { long handle; }
internal struct gv { long handle; }
internal struct gx { long handle; }
internal struct hv { long handle; }
internal struct ib { long handle; }
internal struct ii { long handle; }
internal struct jc { long handle; }
internal struct jd { long handle; }
internal struct je { long handle; }
internal struct jf { long handle; }
internal struct jg { long handle; }
internal struct jh { long handle; }
internal struct ju { long handle; }
internal struct ka { long handle; }
internal struct kf { long handle; }

internal unsafe partial class Module1
{
    internal static unsafe void bde(gv* handle)
    {
        FreeGCHandle((cj*)handle);
    }
}
