namespace Havok.Vdb
{
    /// <summary>
    /// The platform that a client or a server runs on, as its native platform info reports it.
    /// </summary>
    public sealed class SetupInfo
    {
        internal string _Platform;
        internal int _PointerSize;
        internal bool _IsLittleEndian;

        public string Platform { get => _Platform; }
        public int PointerSize { get => _PointerSize; }
        public bool IsLittleEndian { get => _IsLittleEndian; }

        /// <summary>
        /// Reads the platform info at the start of an hkVdbClientInfo or hkVdbServerInfo.
        /// </summary>
        internal unsafe SetupInfo(hkVersionReporter.PlatformInfo* info)
        {
            var fields = (PlatformInfoFields*)info;
            _Platform = NativeMethods.ReadStringPtr(&fields->m_platform);
            _PointerSize = fields->m_pointerSize;
            _IsLittleEndian = fields->m_littleEndian != 0;
        }
    }
}
