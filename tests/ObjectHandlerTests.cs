/*
 * Drives ObjectHandler, the managed view of the client's object commands, through a ServerFeed.
 * Frame ends a frame and steps the client, and the handler then raises ObjectsChanged once with
 * every object command of that frame in arrival order. Other cases cover live and total counts,
 * how tweakability follows the connection, lookups with TweakObject, and what Dispose leaves on
 * the native side.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Havok.Vdb.Tests
{
    public unsafe class ObjectHandlerTests
    {
        /// <summary>
        /// Attaching is optional so a case can set feed options before the connection exists.
        /// </summary>
        static ObjectHandler Start(out ServerFeed feed, out hkVdbClient* client, bool attach = true)
        {
            client = VdbInterop.hkVdbClient_create();
            var handler = new ObjectHandler(client);
            feed = new ServerFeed(client);
            if (attach) feed.Attach(ConnectionKind.Network, "localhost:25001");
            return handler;
        }

        /// <summary>
        /// Ends a frame and steps the client, which is when the collected object commands are
        /// delivered.
        /// </summary>
        static void Frame(ServerFeed feed, hkVdbClient* client)
        {
            feed.EndFrame(0, 16);
            VdbClientState.Of(client).Step(-1f);
        }

        [Fact]
        public void FrameCollectsObjectCommandsInOrderIntoOneArgs()
        {
            var handler = Start(out var feed, out var client);
            var raised = new List<ObjectsChangedEventArgs>();
            handler.ObjectsChanged.Event += (s, e) => raised.Add(e);

            feed.AddObjects(5, [1, 2]);
            feed.AddObjects(6, [3], internalObjects: true);
            feed.UpdateObjects([1]);
            feed.ConnectObjects(7, 1, [2, 3]);
            feed.RemoveObjects([2]);
            feed.DisposeObjects([2]);
            Frame(feed, client);

            var ev = Assert.Single(raised).ObjectsChangedEvents;
            // Six commands give six events in the same order, gathered into a single args.
            Assert.Equal(6, ev.Count);
            var a = Assert.IsType<ObjectsAddedEvent>(ev[0]);
            Assert.Equal((5, 6, 7), (a.Tag, ((ObjectsAddedEvent)ev[1]).Tag, ((ObjectConnectedEvent)ev[3]).Tag));
            Assert.Equal(new ulong[] { 1, 2 }, a.Ids);
            // Objects holds one entry per id, in the same order as Ids.
            Assert.Equal(a.Ids, a.Objects.Select(o => o.Id));
            Assert.Equal(new ulong[] { 3 }, Assert.IsType<ObjectsAddedEvent>(ev[1]).Ids);
            Assert.Equal(new ulong[] { 1 }, Assert.IsType<ObjectsUpdatedEvent>(ev[2]).Ids);
            var c = Assert.IsType<ObjectConnectedEvent>(ev[3]);
            Assert.Equal(1ul, c.FromId);
            Assert.Equal(new ulong[] { 2, 3 }, c.ToIds);
            Assert.Equal(new ulong[] { 2 }, Assert.IsType<ObjectsRemovedEvent>(ev[4]).Ids);
            Assert.Equal(new ulong[] { 2 }, Assert.IsType<ObjectsDisposedEvent>(ev[5]).Ids);

            // A frame with no object commands raises nothing.
            Frame(feed, client);
            Assert.Single(raised);

            // The next batch holds only the new removal, so the collected events are cleared
            // between frames.
            feed.RemoveObjects([1]);
            Frame(feed, client);
            Assert.Equal(2, raised.Count);
            Assert.IsType<ObjectsRemovedEvent>(Assert.Single(raised[1].ObjectsChangedEvents));
        }

        [Fact]
        public void CountsFollowAddsRemovalsAndDisposals()
        {
            var handler = Start(out var feed, out var client);
            feed.AddObjects(0, [1, 2, 3]);
            feed.RemoveObjects([2]);
            feed.DisposeObjects([3]);
            Frame(feed, client);
            // Three adds, one removal and one disposal: the total drops only for the disposed id
            // (3 - 1 = 2), and the live count drops for both (3 - 2 = 1).
            Assert.Equal((1, 2), (handler.LiveObjectCount, handler.ObjectCount));
        }

        [Fact]
        public void ActiveConnectionRereadsTweakabilityAndRaisesOnlyOnChange()
        {
            var handler = Start(out var feed, out var client, attach: false);
            var raised = new List<bool>();
            handler.CanTweakObjectsChanged.Event += (s, v) => raised.Add(v);
            // Before any connection the handler reports no tweakability.
            Assert.False(handler.CanTweakObjects);

            // The option is set before attaching, so the network attach turns tweakability on and
            // raises one event.
            feed.SetTweaksUseActiveSnapshot(true);
            feed.Attach(ConnectionKind.Network, "localhost:25001");
            Assert.True(handler.CanTweakObjects);
            feed.Detach();
            feed.Attach(ConnectionKind.File, "capture.hkm");
            // Detaching and then attaching a file capture raises nothing further, and a new
            // handler on the same client still reads true.
            Assert.Equal(new[] { true }, raised);
            Assert.True(new ObjectHandler(client).CanTweakObjects);
        }

        [Fact]
        public void TweakObjectGivesLiveObjectsOnly()
        {
            var handler = Start(out var feed, out var client);
            feed.AddObjects(0, [1, 2]);
            feed.RemoveObjects([2]);
            Frame(feed, client);
            // Only a live id yields an object. The removed id 2 and the unknown id 9 give null.
            var live = Assert.IsAssignableFrom<VdbLiveObject>(handler.TweakObject(1));
            Assert.Equal(1ul, live.Id);
            Assert.Null(handler.TweakObject(2));
            Assert.Null(handler.TweakObject(9));

            feed.RemoveObjects([1]);
            Frame(feed, client);
            // The object handed out earlier reports IsAlive false after its id is removed.
            Assert.False(live.IsAlive);
        }

        [Fact]
        public void DisposeUnsubscribesAndDropsBothReferences()
        {
            var handler = Start(out var feed, out var client);
            // The native handler and signal set are fetched before Dispose so their state can be
            // checked afterwards.
            var objects = VdbInterop.hkVdbClient_getObjectHandler(client);
            var signals = CmdSignals.Of(VdbClientState.Of(client).Signals);
            int raised = 0;
            handler.ObjectsChanged.Event += (s, e) => raised++;

            handler.Dispose();
            feed.AddObjects(0, [1]);
            Frame(feed, client);
            Assert.Equal(0, raised);
            // After Dispose the signal keeps one subscriber, and both native objects are back to a
            // reference count of one.
            Assert.Equal(1, signals.ObjectsCmdReceived.Count);
            Assert.Equal(1, Native.Get<NativeObject>(client).RefCount);
            Assert.Equal(1, Native.Get<NativeObject>(objects).RefCount);
            // The native handler still counted the add even though the managed event was not
            // raised.
            Assert.Equal(1, VdbInterop.hkVdbObjectHandler_getLiveObjectCount(objects));
        }
    }
}
