namespace Havok.Vdb
{
    /// <summary>
    ///represents an object the render surface draws, by its id.
    /// </summary>
    public interface RenderObject
    {
        ulong Id { get; }
    }

    /// <summary>
    /// A render object of the renderer's geometry control, highlighted and selected through its
    /// selection widget.
    /// </summary>
    internal sealed unsafe class RenderObjectImpl : RenderObject
    {
        internal readonly hkgVdbGeometryControl* m_geometryControl;
        internal readonly hkgVdbSelectionWidget* m_selectionWidget;
        readonly ulong m_id;
        internal readonly int m_index;

        internal RenderObjectImpl(hkgVdbGeometryControl* geometryControl, hkgVdbSelectionWidget* selectionWidget, ulong id, int index)
        {
            m_geometryControl = geometryControl;
            m_selectionWidget = selectionWidget;
            m_id = id;
            m_index = index;
        }

        public ulong Id { get { return m_id; } }
    }
}
