/*
 * Covers the session-level handlers: files, setup info, server settings, processes and playback.
 * Each case builds its handler on the shared client, calls Attach to connect a feed to
 * "server:25001", subscribes, sends commands, calls Step to drain them, and checks the raised
 * args. Some cases also dispose the handler and show that later commands no longer reach its
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Havok.Vdb.Tests
{
    public unsafe class SessionHandlerTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each case, so every case gets its own client.
        /// </summary>
        readonly hkVdbClient* m_client = VdbInterop.hkVdbClient_create();

        ServerFeed Attach()
        {
            var feed = new ServerFeed(m_client);
            feed.Attach(ConnectionKind.Network, "server:25001");
            return feed;
        }

        /// <summary>
        /// A step of -1f processes everything queued so far. Events are raised during this call.
        /// </summary>
        void Step() { VdbClientState.Of(m_client).Step(-1f); }

        [Fact]
        public void ReceivedFileRaisesFileCmdReceivedUntilDisposed()
        {
            var files = new FileHandler(m_client);
            // Building the handler leaves the monitor stream's pause count at zero.
            Assert.Equal(0, Native.Get<MonitorStream>(MonitorStream.Instance).Pauses);
            var feed = Attach();
            var got = new List<FileCmdReceivedArgs>();
            files.FileCmdReceived.Event += (s, e) => got.Add(e);
            feed.SendFile(7, "Snapshot", new[] { ".hkt", ".hkx" }, new byte[] { 1, 2, 3 });
            Step();
            Assert.Equal(7, got[0].Tag);
            Assert.Equal("Snapshot", got[0].TypeName);
            Assert.Equal(new[] { ".hkt", ".hkx" }, got[0].Extensions);
            // The payload arrives as a MemoryStream holding the bytes that were sent.
            Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)got[0].MemoryStream).ToArray());

            files.Dispose();
            // After Dispose, even an empty file with no extensions adds nothing to the list.
            feed.SendFile(8, "Snapshot", new string[0], new byte[0]);
            Step();
            Assert.Single(got);
        }

        [Fact]
        public void SetupInfoUpdatesOneArgsInPlaceAndCapabilitiesStayUnknownUntilReported()
        {
            var setup = new SetupHandler(m_client, new ObjectHandler(m_client));
            var feed = Attach();
            var got = new List<SetupInfoUpdatedEventArgs>();
            setup.SetupInfoUpdated.Event += (s, e) => got.Add(e);
            feed.SendServerInfo("ps5", 8, false);
            Step();
            // The handler's SetupInfo and the event args are the same object, updated in place.
            Assert.Same(setup.SetupInfo, got[0]);
            Assert.Equal(("ps5", 8, false), (got[0].ServerInfo.Platform, got[0].ServerInfo.PointerSize, got[0].ServerInfo.IsLittleEndian));
            // Client endianness is taken from the host, so it matches BitConverter.
            Assert.Equal(BitConverter.IsLittleEndian, got[0].ClientInfo.IsLittleEndian);
            // Capabilities stay Unknown until the server reports them.
            Assert.Equal(Capabilities.Unknown, got[0].Capabilities);

            var caps = Capabilities.SaveCommandInputBuffer | Capabilities.QuickStartRecording;
            feed.SendCapabilities((uint)caps);
            Step();
            // The capabilities update raises again with the same args instance.
            Assert.Same(got[0], got[1]);
            Assert.Equal(caps, setup.SetupInfo.Capabilities);
            setup.Dispose();
        }

        [Fact]
        public void ServerSettingsUpdatedOnlyForValidSettings()
        {
            var setup = new SetupHandler(m_client, new ObjectHandler(m_client));
            var feed = Attach();
            var got = new List<ServerSettingsUpdatedEventArgs>();
            setup.ServerSettingsUpdated.Event += (s, e) => got.Add(e);
            // Settings marked not valid raise nothing.
            feed.SendServerSettings(new[] { "maxFrames=10" }, false);
            Step();
            Assert.Empty(got);
            feed.SendServerSettings(new[] { "maxFrames=20" }, true);
            Step();
            // The cast picks the collection overload of Assert.Equal so the lists are compared
            // item by item.
            Assert.Equal(new[] { "maxFrames=20" }, (IList<string>)Assert.Single(got).Settings);
            setup.Dispose();
        }

        [Fact]
        public void ProcessesUpdatedRaisesRegisteredUpdatedAndSelectionChanged()
        {
            var objects = new ObjectHandler(m_client);
            var processes = new ProcessHandler(m_client, objects);
            var feed = Attach();
            var got = new List<ProcessEventArgs>();
            processes.ProcessRegistered.Event += (s, e) => got.Add(e);
            processes.ProcessUpdated.Event += (s, e) => got.Add(e);
            processes.ProcessSelectionChanged.Event += (s, e) => got.Add(e);
            // The three commands are handled in one step and arrive in send order: registered,
            // updated, selection changed.
            feed.SendProcessRegistered(3, "Physics");
            feed.SendProcessUpdated(3);
            feed.SendProcessSelected(3, true);
            Step();
            var registered = Assert.IsType<ProcessRegisteredEventArgs>(got[0]);
            // Options is a Process that carries the same tag and name as the registration.
            var options = Assert.IsType<Process>(registered.Options);
            Assert.Equal((3, "Physics", 3, "Physics"), (registered.Tag, registered.Name, options.Tag, options.Name));
            var updated = Assert.IsType<ProcessUpdatedEventArgs>(got[1]);
            Assert.Equal((3, "Physics"), (updated.Tag, ((Process)updated.Options).Name));
            var selected = Assert.IsType<ProcessSelectionChangedEventArgs>(got[2]);
            Assert.Equal((3, true), (selected.Tag, selected.Selected));

            // A tweakability change re-reports every process; after Dispose it no longer reaches it.
            objects.OnCanTweakObjectsChanged(true);
            Assert.Equal(3, Assert.IsType<ProcessUpdatedEventArgs>(got[3]).Tag);
            processes.Dispose();
            objects.OnCanTweakObjectsChanged(false);
            Assert.Equal(4, got.Count);
        }

        [Fact]
        public void PlaybackReportsInfoChangesFrameMovesAndSaves()
        {
            var playback = new PlaybackHandler(m_client);
            Assert.Equal(0, Native.Get<MonitorStream>(MonitorStream.Instance).Pauses);
            var feed = Attach();
            var infos = new List<PlaybackInfoUpdatedArgs>();
            PlaybackSaveArgs save = null;
            playback.PlaybackInfoUpdated.Event += (s, e) => infos.Add(e);
            playback.PlaybackSave.Event += (s, e) => save = e;
            // The feed takes raw integers, so the enum values are cast on the way in.
            feed.SendPlaybackInfo((int)PlaybackState.Playing, (int)PlaybackDirection.Backward, (uint)PlaybackFlags.Recording, 5, true);
            feed.SendPlaybackSave((int)PlaybackSaveAction.Stop, 1, 4);
            Step();
            var a = infos[0];
            // The first update compares against the starting values: Paused, Forward, no flags and
            // frame 0.
            Assert.Equal((PlaybackState.Paused, PlaybackState.Playing), (a.PreviousState, a.TargetState));
            Assert.Equal((PlaybackDirection.Forward, PlaybackDirection.Backward), (a.PreviousDirection, a.TargetDirection));
            Assert.Equal((PlaybackFlags.None, PlaybackFlags.Recording), (a.PreviousFlags, a.TargetFlags));
            Assert.Equal((0L, 5L, true), (a.PreviousFrame, a.TargetFrame, a._FrameEnded));
            // The save args carry the connection type and address used by Attach.
            Assert.Equal((ConnectionType.Network, "server:25001"), (save.Connection.Type, save.Connection.Address));
            Assert.Equal((PlaybackSaveAction.Stop, 1L, 4L), (save.Action, save.StartFrame, save.EndFrame));

            // Setting CurrentFrame raises another info update at once, with no Step: from frame 5
            // to 2, with FrameEnded false and the state still Playing.
            playback.CurrentFrame = 2;
            Assert.Equal(2, playback.CurrentFrame);
            var b = infos[1];
            Assert.Equal((5L, 2L, false, PlaybackState.Playing), (b.PreviousFrame, b.TargetFrame, b._FrameEnded, b.TargetState));
            playback.Dispose();
        }

        [Fact]
        public void FlagQueriesCompareBeforeAndAfter()
        {
            // The underscore fields let flag queries be checked without a client. Recording goes
            // from on to off and Looping from off to on.
            var a = new PlaybackInfoUpdatedArgs { _PreviousFlags = PlaybackFlags.Recording, _TargetFlags = PlaybackFlags.Looping };
            Assert.True(a.FlagWasSet(PlaybackFlags.Looping));
            Assert.False(a.FlagWasSet(PlaybackFlags.Recording));
            Assert.True(a.FlagWasCleared(PlaybackFlags.Recording));
            Assert.False(a.FlagWasCleared(PlaybackFlags.Looping));
            // FlagChanged is true for a flag that was cleared as well as one that was set.
            Assert.True(a.FlagChanged(PlaybackFlags.Recording));
        }

        [Fact]
        public void IsPartialForCompletePartialAndUnknownFrames()
        {
            var playback = new PlaybackHandler(m_client);
            var feed = Attach();
            // Frame 0 is complete and frame 1 is sent as partial. Frame 2 was never received and
            // is also reported as partial.
            feed.EndFrame(0, 10);
            feed.EndFrame(10, 10, partial: true);
            Step();
            Assert.False(playback.IsPartial(0));
            Assert.True(playback.IsPartial(1));
            Assert.True(playback.IsPartial(2));
            playback.Dispose();
        }
    }
}
