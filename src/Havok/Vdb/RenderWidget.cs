namespace Havok.Vdb
{
    /// <summary>
    ///represents a widget the render surface draws over the scene.
    /// </summary>
    public interface RenderWidget
    {
    }

    /// <summary>
    /// One widget of the renderer's widget manager.
    /// </summary>
    internal sealed unsafe class RenderWidgetImpl : RenderWidget
    {
        internal readonly hkgVdbWidget* m_widget;

        internal RenderWidgetImpl(hkgVdbWidget* widget)
        {
            m_widget = widget;
        }
    }
}
