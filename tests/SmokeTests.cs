using Xunit;

namespace Havok.Vdb.Tests
{
    public unsafe class SmokeTests
    {
        [Fact]
        public void VectorRoundTrip()
        {
            var v = (hkVector4f*)Native.Alloc(16);
            Module1.WriteVector(new Vector { X = 1, Y = 2, Z = 3, W = 4 }, v);
            Assert.Equal(2f, Module1.ReadVector(v).Y);
            Native.Free(v);
        }
    }
}
