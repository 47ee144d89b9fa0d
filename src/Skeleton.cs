// Skeleton of the declarations that the first commit uses and nobody declared; each member
// that still throws belongs to a later issue and moves to its own file when it is done.
using System;
using System.Collections.Generic;
using Color = System.Windows.Media.Color;

namespace Havok.Vdb
{
    unsafe partial class RenderSurface
    {
        private hkgVdbCameraInfo* GetCameraInfo(string cameraName) => throw new System.NotImplementedException();
        public void ClearHighlightedObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        public int HighlightObjects(IList<RenderObject> renderObjects) => throw new System.NotImplementedException();
        public int HighlightObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        public void ClearSelectedObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        public int SelectObjects(IList<RenderObject> renderObjects) => throw new System.NotImplementedException();
        public int SelectObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        public void ClearHighlightedAndSelectedObjects(IList<VdbReadOnlyObject> displayables) => throw new System.NotImplementedException();
        private void ExtractDisplayableIds(IList<VdbReadOnlyObject> displayables, ref IList<ulong> ids) => throw new System.NotImplementedException();
    }

    unsafe partial class CameraProperties
    {
        internal CameraProperties(RenderSurface owner, string name) => throw new System.NotImplementedException();
        private hkgCamera* getCamera() => throw new System.NotImplementedException();
        private void UpdateCameraProperty(hkgCamera* camera, hkgViewport* viewport, string propertyName, object value) => throw new System.NotImplementedException();
    }

    // Object model types
    public interface RenderObject
    {
    }
    internal sealed unsafe class RenderObjectImpl : RenderObject
    {
        internal RenderObjectImpl(hkgVdbGeometryControl* geometryControl, hkgVdbSelectionWidget* selectionWidget, ulong id, int index) => throw new System.NotImplementedException();
    }
    public abstract class CameraControllerBase : CameraController
    {
        public abstract string Name { get; }
        internal void SetEnabled(bool enabled) => throw new System.NotImplementedException();
    }
    internal sealed class PropertyBag
    {
        internal IReadOnlyCollection<WritableProperty> GetInterface() => throw new System.NotImplementedException();
        internal object GetPropertyValue(string name) => throw new System.NotImplementedException();
        internal void SetPropertyValue(string name, object value) => throw new System.NotImplementedException();
    }
    public class WritableProperty
    {
    }

    // Managed enums (Havok.Vdb)
    public enum ObjectFlags : uint
    {
    }

    // Delegates, event sources, event args
    public delegate void SelectionChangedEventHandler(RenderSurface sender, SelectionChangedEventArgs e);
    public sealed class CameraEventArgs
    {
    }

    // Native structs: Havok.Vdb

    // Havok.Vdb.NativeMethods
    internal static unsafe partial class NativeMethods
    {
    }

}
