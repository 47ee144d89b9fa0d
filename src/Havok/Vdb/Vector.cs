namespace Havok.Vdb
{
    /// <summary>
    /// Four components, as stored in a native hkVector4f.
    /// </summary>
    public struct Vector
    {
        public float X;
        public float Y;
        public float Z;
        public float W;
    }

    public struct Aabb
    {
        public Vector Min;
        public Vector Max;
    }

    /// <summary>
    /// A rotation matrix given by its three columns, in the order the native transform stores them.
    /// </summary>
    public struct Rotation
    {
        public Vector Column0;
        public Vector Column1;
        public Vector Column2;
    }

    public struct Transform
    {
        public Vector Translation;
        public Rotation Rotation;
    }
}
