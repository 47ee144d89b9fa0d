using System;
using System.Runtime.InteropServices;

namespace Havok.Vdb
{
    /// <summary>
    /// A camera controller of the renderer; the render surface enables the one that drives the
    /// local camera.
    /// </summary>
    public abstract class CameraControllerBase : CameraController
    {
        public abstract string Name { get; }

        internal abstract void SetEnabled(bool enabled);
    }

    internal sealed unsafe class CameraControllerImpl : CameraControllerBase
    {
        readonly hkgVdbCameraController* m_controller;

        internal CameraControllerImpl(hkgVdbCameraController* controller)
        {
            m_controller = controller;
        }

        public override string Name
        {
            get { return Marshal.PtrToStringUTF8((IntPtr)Hkg.hkgVdbCameraController_getName(m_controller)); }
        }

        internal override void SetEnabled(bool enabled)
        {
            Hkg.hkgVdbCameraController_setEnabled(m_controller, enabled);
        }
    }
}
