namespace Havok.Vdb
{
    public unsafe sealed partial class RenderSurface
    {
        /// <summary>
        ///gets the renderer's info of the camera with this name; null when there is none.
        /// </summary>
        internal hkgVdbCameraInfo* GetCameraInfo(string cameraName)
        {
            byte[] name = System.Text.Encoding.UTF8.GetBytes(cameraName + "\0");
            fixed (byte* p = name)
            {
                return Hkg.hkgVdbCameraControl_getCameraInfo(Hkg.hkgVdbPlugin_getCameraControl(m_plugin), (sbyte*)p);
            }
        }

        /// <summary>
        ///the renderer added a camera (the server's camera commands named a new one): its
        ///properties become available by its name.
        /// </summary>
        internal void OnCameraAdded(string cameraName)
        {
            m_cameraNameToCameraProperties[cameraName] = new CameraProperties(this, cameraName);
        }
    }
}
