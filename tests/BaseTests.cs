/*
 * Round-trips the low-level marshalling helpers in Module1 through raw memory from Native.Alloc:
 * vectors, boxes, transforms, id and string lists, GC handle slots and the deleting destructor.
 * Each case gives typed pointers into that memory to a read or write helper, checks the values
 * that come back, and frees the block itself.
 */
using System.Collections.Generic;
using Xunit;

namespace Havok.Vdb.Tests
{
    public unsafe class BaseTests
    {
        [Fact]
        public void VectorRoundTripLeavesStoredWAlone()
        {
            // Slot 3 is set to 9 before the write and is still 9 after the read, so WriteVector
            // stores only X, Y and Z, while ReadVector returns all four floats.
            var v = (hkVector4f*)Native.Alloc(16);
            ((float*)v)[3] = 9;
            Module1.WriteVector(new Vector { X = 1, Y = 2, Z = 3, W = 4 }, v);
            var r = Module1.ReadVector(v);
            Assert.Equal((1f, 2f, 3f, 9f), (r.X, r.Y, r.Z, r.W));
            Native.Free(v);
        }

        [Fact]
        public void AabbRoundTrip()
        {
            var f = (float*)Native.Alloc(32);
            var box = new Aabb { Min = new Vector { X = -1, Y = -2, Z = -3 }, Max = new Vector { X = 4, Y = 5, Z = 6 } };
            // The 32-byte block holds two runs of four floats: the minimum corner starts at f and
            // the maximum corner at f + 4.
            Module1.WriteAabb(box, f, f + 4);
            var r = Module1.ReadAabb(f, f + 4);
            Assert.Equal((-1f, -2f, -3f), (r.Min.X, r.Min.Y, r.Min.Z));
            Assert.Equal((4f, 5f, 6f), (r.Max.X, r.Max.Y, r.Max.Z));
            Native.Free(f);
        }

        [Fact]
        public void TransformReadsTranslationAndRotationColumns()
        {
            var t = (float*)Native.Alloc(64);
            // The block is filled with 1 to 16. The checks expect the translation at floats 12 to
            // 14 (values 13, 14, 15) and rotation columns starting at floats 0, 4 and 8, with
            // every fourth float ignored.
            for (int i = 0; i < 16; i++) t[i] = i + 1;
            var r = Module1.ReadTransform((hkTransformf*)t);
            Assert.Equal((13f, 14f, 15f), (r.Translation.X, r.Translation.Y, r.Translation.Z));
            Assert.Equal((1f, 2f, 3f), (r.Rotation.Column0.X, r.Rotation.Column0.Y, r.Rotation.Column0.Z));
            Assert.Equal((5f, 6f, 7f), (r.Rotation.Column1.X, r.Rotation.Column1.Y, r.Rotation.Column1.Z));
            Assert.Equal((9f, 10f, 11f), (r.Rotation.Column2.X, r.Rotation.Column2.Y, r.Rotation.Column2.Z));
            Native.Free(t);
        }

        [Fact]
        public void UlongListRoundTripKeepsHighBitsAndNullEmpties()
        {
            var a = (hkUlongArray*)Native.Alloc(16);
            // 0x8000000000000001 has the top bit set, which checks that ids above long.MaxValue
            // come back unchanged.
            var ids = new ulong[] { 1, 0x8000000000000001, ulong.MaxValue };
            Module1.CopyUlongListToHk(ids, a, default);
            Assert.Equal(ids, Module1.ReadUlongList((hkObjectIdArray*)a));
            // A null list overwrites the earlier contents and reads back as an empty list.
            Module1.CopyUlongListToHk(null, a, default);
            Assert.Empty(Module1.ReadUlongList((hkObjectIdArray*)a));
            NativeArray.Delete(a);
        }

        [Fact]
        public void ReadStringList()
        {
            // "größe" checks that a non-ASCII string comes back unchanged.
            var a = NativeArray.NewStrings(new[] { "box", "größe" });
            Assert.Equal(new List<string> { "box", "größe" }, Module1.ReadStringList(a));
            NativeArray.Delete(a);
        }

        [Fact]
        public void GCHandleSlotAllocSetGetFree()
        {
            var s = (ObjectSlot*)Native.Alloc(8);
            Module1.AllocObjectHandle(s);
            var target = new object();
            Module1.SetObjectTarget(s, target);
            Assert.Same(target, Module1.GetObjectTarget(s));
            Module1.FreeObjectHandle(s);
            // Freeing the handle zeroes the whole 8-byte slot.
            Assert.Equal(0L, *(long*)s);

            Module1.AllocObjectHandle(s);
            // ReleaseGuHandle on the same slot layout also zeroes it.
            Module1.ReleaseGuHandle((gu*)s);
            Assert.Equal(0L, *(long*)s);
            Native.Free(s);
        }

        [Fact]
        public void DeletingDestructorFreesOnlyWithBit1()
        {
            var block = (hkUlongArrayStorage*)Native.Alloc(16);
            ((NativeArray*)block)->Data = Native.Alloc(8);
            long frees = Native.FreeCount;
            // Flag 4 without bit 1 returns the same pointer and frees only the Data buffer, so the
            // count rises by one and the block stays usable.
            Assert.True(Module1.DestroyUlongArrayStorage(block, 4) == block);
            Assert.True(((NativeArray*)block)->Data == null);
            Assert.Equal(frees + 1, Native.FreeCount);
            // The two calls that set bit 1 add two more frees between them.
            Module1.DestroyUlongArrayStorage(block, 1 | 4);
            Module1.DestroyUlongArrayStorage((hkUlongArrayStorage*)Native.Alloc(16), 1);
            Assert.Equal(frees + 3, Native.FreeCount);
        }
    }
}
