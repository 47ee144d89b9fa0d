/*
 * Builds the SelectionChangedEventArgs a render surface receives when the selection widget
 * changes. The surface comes back from the signaler's handle slot, and the renderer plugin pointer
 * is packed into a closure. ReadRenderObjects then turns each of six id arrays into an
 * id-to-render-object dictionary through CreateRenderObjectPair: four deltas come from the change
 * info, and the two full sets come from the widget.
 */
using System.Collections.Generic;
using Havok.Vdb;

internal static unsafe partial class Hkg
{
    /// <summary>
    /// The selection widget changed: the surface gets what was added to and removed from each set
    /// and both full sets, each id with its render object.
    /// </summary>
    internal static void RenderSurfaceSignaler_onSelectionChanged(RenderSurfaceSignaler* signaler, hkgVdbSelectionWidget* widget, hkgVdbSelectionWidget.SelectionChangedInfo* info)
    {
        var surface = Module1.GetRenderSurfaceTarget(&signaler->surface);
        // The closure's single field is a long, so the write below stores the plugin pointer
        // straight into it.
        Havok.Vdb.ReadRenderObjects.__l6.RenderObjectPairClosure plugin = default;
        *(long*)&plugin = (long)surface.GetHkgPlugin();

        var args = new SelectionChangedEventArgs();
        args._AddedToSelected = ReadRenderObjects(&plugin, hkgVdbSelectionChangedInfo_getAddedToSelected(info));
        args._RemovedFromSelected = ReadRenderObjects(&plugin, hkgVdbSelectionChangedInfo_getRemovedFromSelected(info));
        args._AddedToHighlighted = ReadRenderObjects(&plugin, hkgVdbSelectionChangedInfo_getAddedToHighlighted(info));
        args._RemovedFromHighlighted = ReadRenderObjects(&plugin, hkgVdbSelectionChangedInfo_getRemovedFromHighlighted(info));
        args._Selected = ReadRenderObjects(&plugin, hkgVdbSelectionWidget_getSelectedObjects(widget));
        args._Highlighted = ReadRenderObjects(&plugin, hkgVdbSelectionWidget_getHighlightedObjects(widget));
        surface.OnSelectionChanged(args);
    }

    static IDictionary<ulong, RenderObject> ReadRenderObjects(Havok.Vdb.ReadRenderObjects.__l6.RenderObjectPairClosure* plugin, hkgVdbSelectionWidget.SelectionSet* ids)
    {
        var renderObjects = new Dictionary<ulong, RenderObject>();
        for (int i = 0; i < Module1.hkUlongArrayBase_getSize((hkUlongArrayBase*)ids); i++)
        {
            var pair = Module1.CreateRenderObjectPair(plugin, Module1.hkUlongArrayBase_getElement((hkUlongArrayBase*)ids, i), null);
            // The indexer, not Add, so a repeated key replaces the earlier entry instead of
            // throwing; an empty id array gives an empty dictionary, not null.
            renderObjects[pair.Item1] = pair.Item2;
        }

        return renderObjects;
    }
}
