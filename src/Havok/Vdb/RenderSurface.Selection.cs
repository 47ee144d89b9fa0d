using System.Collections.Generic;

namespace Havok.Vdb
{
    public delegate void SelectionChangedEventHandler(RenderSurface sender, SelectionChangedEventArgs e);

    public unsafe sealed partial class RenderSurface
    {
        /// <summary>
        ///highlights render objects.
        /// </summary>
        /// <returns>
        ///A <see cref="System.Int32"/> how many of them were not highlighted yet.
        ///</returns>
        public int HighlightObjects(IList<RenderObject> renderObjects)
        {
            return ChangeSelectionWidget(ExtractRenderObjectIds(renderObjects), &Hkg.hkgVdbSelectionWidget_highlightObjects);
        }

        /// <summary>
        ///highlights readonly objects.
        /// </summary>
        /// <returns>
        ///A <see cref="System.Int32"/> how many of them were not highlighted yet.
        ///</returns>
        public int HighlightObjects(IList<VdbReadOnlyObject> displayables)
        {
            IList<ulong> ids = null;
            ExtractDisplayableIds(displayables, ref ids);
            return ChangeSelectionWidget(ids, &Hkg.hkgVdbSelectionWidget_highlightObjects);
        }

        /// <summary>
        ///clears the highlight of these objects; null clears all highlighted objects.
        /// </summary>
        public void ClearHighlightedObjects(IList<VdbReadOnlyObject> displayables)
        {
            IList<ulong> ids = null;
            if (displayables != null)
            {
                ExtractDisplayableIds(displayables, ref ids);
            }

            ChangeSelectionWidget(ids, &Hkg.hkgVdbSelectionWidget_unhighlightObjects);
        }

        /// <summary>
        ///selects render objects.
        /// </summary>
        /// <returns>
        ///A <see cref="System.Int32"/> how many of them were not selected yet.
        ///</returns>
        public int SelectObjects(IList<RenderObject> renderObjects)
        {
            return ChangeSelectionWidget(ExtractRenderObjectIds(renderObjects), &Hkg.hkgVdbSelectionWidget_selectObjects);
        }

        /// <summary>
        ///selects readonly objects.
        /// </summary>
        /// <returns>
        ///A <see cref="System.Int32"/> how many of them were not selected yet.
        ///</returns>
        public int SelectObjects(IList<VdbReadOnlyObject> displayables)
        {
            IList<ulong> ids = null;
            ExtractDisplayableIds(displayables, ref ids);
            return ChangeSelectionWidget(ids, &Hkg.hkgVdbSelectionWidget_selectObjects);
        }

        /// <summary>
        ///clears the selection of these objects; null clears all selected objects.
        /// </summary>
        public void ClearSelectedObjects(IList<VdbReadOnlyObject> displayables)
        {
            IList<ulong> ids = null;
            if (displayables != null)
            {
                ExtractDisplayableIds(displayables, ref ids);
            }

            ChangeSelectionWidget(ids, &Hkg.hkgVdbSelectionWidget_deselectObjects);
        }

        /// <summary>
        ///clears the highlight and the selection of these objects; null clears all.
        /// </summary>
        public void ClearHighlightedAndSelectedObjects(IList<VdbReadOnlyObject> displayables)
        {
            ClearHighlightedObjects(displayables);
            ClearSelectedObjects(displayables);
        }

        /// <summary>
        ///the ids of the displayables; a null displayable has none.
        /// </summary>
        private void ExtractDisplayableIds(IList<VdbReadOnlyObject> displayables, ref IList<ulong> ids)
        {
            ids = new List<ulong>();
            foreach (var displayable in displayables)
            {
                if (displayable != null)
                {
                    ids.Add(displayable.Id);
                }
            }
        }

        static IList<ulong> ExtractRenderObjectIds(IList<RenderObject> renderObjects)
        {
            var ids = new List<ulong>();
            foreach (var renderObject in renderObjects)
            {
                if (renderObject != null)
                {
                    ids.Add(renderObject.Id);
                }
            }

            return ids;
        }

        /// <summary>
        ///passes the ids (null for all) to a change of the selection widget and returns the count
        ///it gives; without a plugin or selection widget nothing changes and the count is 0.
        /// </summary>
        int ChangeSelectionWidget(IList<ulong> ids, delegate*<hkgVdbSelectionWidget*, hkUlongArray*, int> change)
        {
            if (m_plugin == null)
            {
                return 0;
            }

            var selectionWidget = Hkg.hkgVdbWidgetManager_getSelectionWidget(Hkg.hkgVdbPlugin_getWidgetManager(m_plugin));
            if (selectionWidget == null)
            {
                return 0;
            }

            if (ids == null)
            {
                return change(selectionWidget, null);
            }

            hkUlongArray hkIds = default;
            Module1.CopyUlongListToHk(ids, &hkIds, default);
            int count = change(selectionWidget, &hkIds);
            Module1.DestroyUlongArrayStorage((hkUlongArrayStorage*)&hkIds, 0);
            return count;
        }
    }
}
