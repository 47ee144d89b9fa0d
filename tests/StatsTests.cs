/*
 * Covers StatsHandler. Perf stats become a tree of ITimerNode, enabled flags carry over to later
 * trees until the connection drops, and memory and frame statistics arrive as event args. The
 * constructor gives each case its own client, handler and attached feed, and Dispose tears them
 * down. Step sends through a callback, ends the frame and steps the client. Tree builds a fixed
 * timer tree whose first Solve value is a parameter.
 */
using System.Collections.Generic;
using Xunit;
using NodeType = Havok.Vdb.ITimerNode.NodeType;
using EnabledFlags = Havok.Vdb.ITimerNode.EnabledFlags;

namespace Havok.Vdb.Tests
{
    public unsafe class StatsTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each case, so each case gets a fresh client that Dispose
        /// releases.
        /// </summary>
        readonly hkVdbClient* m_client = VdbInterop.hkVdbClient_create();
        readonly ServerFeed m_feed;
        readonly StatsHandler m_stats;

        public StatsTests()
        {
            m_stats = new StatsHandler(m_client);
            m_feed = new ServerFeed(m_client);
            m_feed.Attach(ConnectionKind.Network, "localhost:25001");
        }

        /// <summary>
        /// xUnit calls this after each case. The handler is disposed before the client reference is
        /// removed.
        /// </summary>
        public void Dispose()
        {
            m_stats.Dispose();
            VdbInterop.hkReferencedObject_removeReference((hkReferencedObject*)m_client);
        }

        void Step(System.Action<ServerFeed> send)
        {
            send(m_feed);
            m_feed.EndFrame(0, 16);
            VdbClientState.Of(m_client).Step(-1f);
        }

        /// <summary>
        /// Root is a directory with no data. Physics has values 1 and 2 with counts 1 and 1, and
        /// its child Solve has values (solve, 0.25) with counts 2 and 3. Render is a draw call with
        /// value 4 and count 7.
        /// </summary>
        static TimerData Tree(float solve) =>
            new TimerData("Root", NodeType.Directory, 0, new float[0], new uint[0],
                new TimerData("Physics", NodeType.Timer, 0xFF00FF00, new[] { 1f, 2f }, new uint[] { 1, 1 },
                    new TimerData("Solve", NodeType.Timer, 0, new[] { solve, 0.25f }, new uint[] { 2, 3 })),
                new TimerData("Render", NodeType.TimerDrawCall, 0, new[] { 4f }, new uint[] { 7 }));

        /// <summary>
        /// Subscribes a handler only for one step and removes it afterwards, so repeated calls do
        /// not pile up subscribers.
        /// </summary>
        ITimerNode ReceivePerf(float solve)
        {
            ITimerNode root = null;
            PerfStatsReceivedEventHandler h = (s, e) => root = e.RootTimerNode;
            m_stats.PerfStatsReceived.Event += h;
            Step(f => f.SendPerfStats(Tree(solve)));
            m_stats.PerfStatsReceived.Event -= h;
            return root;
        }

        [Fact]
        public void PerfStatsBuildTimerTree()
        {
            var root = ReceivePerf(0.5f);
            // FindChild takes a path relative to the node it is called on, while Path includes the
            // root name.
            var solve = root.FindChild("Physics/Solve");
            Assert.Equal("Root/Physics/Solve", solve.Path);
            // Sums are taken over the thread data: 0.5 + 0.25 = 0.75 and 2 + 3 = 5.
            Assert.Equal((NodeType.Timer, "Solve", 0.75f, 5u), (solve.Type, solve.Name, solve.ValueSum, solve.CountSum));
            Assert.Equal(new[] { 0.5f, 0.25f }, solve.ThreadData);
            Assert.Equal(new uint[] { 2, 3 }, solve.ThreadDataCount);
            var physics = root.Children[0];
            // Physics sums its own values (1 + 2 = 3, counts 1 + 1 = 2). Its TotalChildCallCount
            // of 5 is the counts of its child Solve.
            Assert.Equal(("Root/Physics", 3f, 2u, 5u), (physics.Path, physics.ValueSum, physics.CountSum, physics.TotalChildCallCount));
            Assert.Same(solve, physics.Children[0]);
            // Root totals the counts of every node below it: Physics 2, Solve 5 and Render 7 make
            // 14.
            Assert.Equal(14u, root.TotalChildCallCount);
            Assert.Equal(NodeType.TimerDrawCall, root.FindChild("Render").Type);
            Assert.Null(root.FindChild("Physics/Broadphase"));

            // Missing levels such as Broadphase are created on the way, and an existing path gives
            // back the existing node.
            var created = root.FindOrCreateChild("Physics/Broadphase/Pairs");
            Assert.Equal("Root/Physics/Broadphase/Pairs", created.Path);
            Assert.Same(created, physics.FindChild("Broadphase/Pairs"));
            Assert.Same(solve, root.FindOrCreateChild("Physics/Solve"));
        }

        [Fact]
        public void EnabledChangeRaisesTimerNodeChangedOnce()
        {
            var solve = ReceivePerf(0.5f).FindChild("Physics/Solve");
            var changed = new List<(StatsHandler, ITimerNode)>();
            m_stats.TimerNodeChanged += (s, n) => changed.Add((s, n));
            Assert.Equal(EnabledFlags.Default, solve.Enabled);
            solve.Enabled = EnabledFlags.Default | EnabledFlags.StatLineGraph;
            // Setting the same value a second time raises nothing, so one entry is recorded.
            solve.Enabled = EnabledFlags.Default | EnabledFlags.StatLineGraph;
            Assert.Equal(new[] { (m_stats, solve) }, changed);
        }

        [Fact]
        public void NextTreeKeepsSettingsUntilDisconnect()
        {
            ReceivePerf(0.5f).FindChild("Physics/Solve").Enabled = EnabledFlags.StatLineGraph;
            var next = ReceivePerf(9f).FindChild("Physics/Solve");
            // The new tree has the new value (9 + 0.25 = 9.25) but keeps the flags set on the
            // previous tree's node at the same path.
            Assert.Equal((9.25f, EnabledFlags.StatLineGraph), (next.ValueSum, next.Enabled));

            var cleared = new List<StatsHandler>();
            m_stats.TimerNodesCleared += s => cleared.Add(s);
            // Detaching raises TimerNodesCleared once. After reattaching, the same node is back to
            // Default.
            m_feed.Detach();
            Assert.Equal(new[] { m_stats }, cleared);
            m_feed.Attach(ConnectionKind.Network, "localhost:25001");
            Assert.Equal(EnabledFlags.Default, ReceivePerf(0.5f).FindChild("Physics/Solve").Enabled);
        }

        [Fact]
        public void MemStatsFillOneNodePerEntryAndNullWhenNone()
        {
            var got = new List<MemStatsReceivedEventArgs>();
            m_stats.MemStatsReceived.Event += (s, e) => got.Add(e);
            // Two entries give two child nodes in order. "débug" checks that a non-ASCII name
            // comes back unchanged.
            Step(f => f.SendMemStats(("heap", 1, 2, 3, 4, 5, 6), ("débug", 10, 20, 30, 40, 50, 60)));
            // With no entries, Children is null rather than an empty list.
            Step(f => f.SendMemStats());
            var n = got[0].Children;
            Assert.Equal(2, n.Count);
            Assert.Equal(("heap", 1L, 2L, 3L, 4L, 5L, 6L), (n[0].Name, n[0].Mem_Allocated, n[0].Mem_InUse, n[0].Mem_PeakInUse, n[0].Mem_Available, n[0].Mem_TotalAvailable, n[0].Mem_LargestBlock));
            Assert.Equal(("débug", 60L), (n[1].Name, n[1].Mem_LargestBlock));
            Assert.Null(got[1].Children);
        }

        [Fact]
        public void FrameStatsCarryEachFigure()
        {
            FrameStatsReceivedEventArgs a = null;
            m_stats.FrameStatsReceived.Event += (s, e) => a = e;
            Step(f => f.SendFrameStats(new hkVdbFrameStats
            {
                m_frameCount = 100, m_sampleWindowSize = 30,
                m_mean = 1, m_standardDeviation = 2, m_max = 3, m_min = 4,
                m_frameMean = 5, m_frameStandardDeviation = 6, m_frameMax = 7, m_frameMin = 8,
                m_stepMean = 9, m_stepStandardDeviation = 10, m_stepMax = 11, m_stepMin = 12,
                m_lastStepElapsedSeconds = 13,
            }));
            Assert.Equal((100ul, (ushort)30), (a.FrameCount, a.SampleWindowSize));
            // Every figure comes back as a double, in the same order it was set.
            Assert.Equal(new[] { 1d, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 }, new[] {
                a.Mean, a.StandardDeviation, a.Max, a.Min, a.FrameMean, a.FrameStandardDeviation, a.FrameMax, a.FrameMin,
                a.StepMean, a.StepStandardDeviation, a.StepMax, a.StepMin, a.LastStepElapsedSeconds });
        }

        [Fact]
        public void DisposedHandlerHearsNothing()
        {
            // After Dispose, neither the perf stats nor the detach below may reach the subscriber
            // added here.
            m_stats.Dispose();
            m_stats.TimerNodesCleared += s => Assert.Fail("raised after Dispose");
            Step(f => f.SendPerfStats(Tree(1)));
            m_feed.Detach();
        }
    }
}
