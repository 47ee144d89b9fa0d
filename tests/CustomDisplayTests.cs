/*
 * Checks that commands sent through a ServerFeed reach the managed CustomHandler, ProgressReporter
 * and DisplayHandler wrappers as events. Each case creates a native client, wraps it, attaches a
 * network feed, sends commands and calls Step(-1f), which raises the events. The Dispose case
 * checks that the wrapper leaves the native handler with no subscribers and gives back its
 * reference.
 */
using System.Collections.Generic;
using System.IO;
using Havok.Vdb;
using Xunit;

namespace Havok.Vdb.Tests
{
    public unsafe class CustomDisplayTests
    {
        /// <summary>
        /// Builds a feed over the client and attaches it to a network address. Each case sends
        /// commands only after this call.
        /// </summary>
        static ServerFeed Attach(hkVdbClient* client)
        {
            var feed = new ServerFeed(client);
            feed.Attach(ConnectionKind.Network, "127.0.0.1:25001");
            return feed;
        }

        /// <summary>
        /// Copies the stream from its current position into a byte array so the payload can be
        /// compared as a whole.
        /// </summary>
        static byte[] ReadAll(Stream s)
        {
            var m = new MemoryStream();
            s.CopyTo(m);
            return m.ToArray();
        }

        [Fact]
        public void CustomCommandOfRegisteredProtocolRaisesItsPayload()
        {
            var client = VdbInterop.hkVdbClient_create();
            var handler = new CustomHandler(client);
            // Only protocol 7 is registered, so the protocol 8 command sent below raises nothing
            // and exactly one event arrives.
            NativeCustomHandler.Of(VdbClientState.Of(client)).RegisterProtocol(7);
            var got = new List<CustomCmdReceivedArgs>();
            handler.CustomCmdReceived.Event += (s, e) => got.Add(e);

            var feed = Attach(client);
            feed.CustomCmd(7, 3, new byte[] { 1, 2, 250 });
            feed.CustomCmd(8, 3, new byte[] { 9 });
            feed.EndFrame(0, 16);
            // Commands are queued until Step runs, so events are raised during this call and not
            // while the feed is sending.
            VdbClientState.Of(client).Step(-1f);

            var e = Assert.Single(got);
            Assert.Equal(7, e.Protocol);
            Assert.Equal((ushort)3, e.CustomType);
            // 250 checks that a byte above 127 comes through unchanged.
            Assert.Equal(new byte[] { 1, 2, 250 }, ReadAll(e.MemoryStream));
            handler.Dispose();
        }

        [Fact]
        public void DisposedCustomHandlerHearsNothingAndReleasesItsReference()
        {
            var client = VdbInterop.hkVdbClient_create();
            var handler = new CustomHandler(client);
            var native = NativeCustomHandler.Of(VdbClientState.Of(client));
            native.RegisterProtocol(7);
            int raised = 0;
            handler.CustomCmdReceived.Event += (s, e) => raised++;
            // Disposing before any command is sent means a registered protocol no longer reaches
            // the managed event.
            handler.Dispose();

            var feed = Attach(client);
            feed.CustomCmd(7, 1, new byte[] { 1 });
            VdbClientState.Of(client).Step(-1f);

            Assert.Equal(0, raised);
            Assert.Equal(0, native.CustomCmdReceived.Count);
            // A count of one after Dispose shows the wrapper's own reference was released.
            Assert.Equal(1, native.RefCount);
        }

        [Fact]
        public void WorkEstimateUpdateRaisesAndSetsTheEstimate()
        {
            var client = VdbInterop.hkVdbClient_create();
            var reporter = new ProgressReporter(client);
            WorkEstimateUpdatedEventArgs got = null;
            reporter.WorkEstimateUpdated.Event += (s, e) => got = e;

            var feed = Attach(client);
            // No EndFrame is sent here, yet the event still fires on Step.
            feed.WorkEstimate(40, 120);
            VdbClientState.Of(client).Step(-1f);

            Assert.NotNull(got);
            Assert.Equal(40, got.WorkEstimate.Completed);
            Assert.Equal(120, got.WorkEstimate.Total);
            // The reporter keeps the same estimate instance that the event carried.
            Assert.Same(got.WorkEstimate, reporter.WorkEstimate);
            reporter.Dispose();
        }

        [Fact]
        public void DisplayOptionsUpdatedRaisesDisplayOptionsSet()
        {
            var client = VdbInterop.hkVdbClient_create();
            var handler = new DisplayHandler(client);
            DisplayOptionsSetEventArgs got = null;
            handler.DisplayOptionsSet.Event += (s, e) => got = e;

            var up = new Vector { X = 0, Y = 0, Z = 1, W = 0 };
            var bounds = new Aabb { Min = new Vector { X = -1, Y = -2, Z = -3 }, Max = new Vector { X = 4, Y = 5, Z = 6 } };
            var feed = Attach(client);
            // The up vector, bounds and unit size of 0.5 are each checked field by field after the
            // step.
            feed.DisplayOptions(up, bounds, 0.5f);
            feed.EndFrame(0, 16);
            VdbClientState.Of(client).Step(-1f);

            Assert.NotNull(got);
            Assert.Equal(up, got.DisplayOptions.Up);
            Assert.Equal(bounds, got.DisplayOptions.DisplayBounds);
            Assert.Equal(0.5f, got.DisplayOptions.UnitSize);
            handler.Dispose();
        }
    }
}
