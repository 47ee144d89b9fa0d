// Drives a Client with the stand-in server feed: a network connection, two frames of objects,
// one Process, then Dispose. Running it needs the WPF runtime (the Client makes a RenderSurface).
using System;
using Havok.Vdb;

static unsafe class Program
{
    static void Main()
    {
        using var client = new Client();

        client.Connected.Event += (sender, info) => Console.WriteLine($"Connected: {info.Type} {info.Address}");
        client.FrameCompleted.Event += (sender, e) => Console.WriteLine($"Frame {e.FrameNumber}: start {e.StartTime}, duration {e.Duration}");
        client.ObjectHandler.ObjectsChanged.Event += (sender, e) =>
        {
            foreach (var change in e.ObjectsChangedEvents)
            {
                switch (change)
                {
                    case ObjectsAddedEvent added: Console.WriteLine($"Added (tag {added.Tag}): {string.Join(", ", added.Ids)}"); break;
                    case ObjectsUpdatedEvent updated: Console.WriteLine($"Updated: {string.Join(", ", updated.Ids)}"); break;
                    default: Console.WriteLine(change.GetType().Name); break;
                }
            }
        };

        var feed = new ServerFeed(client.getVdbClient());
        feed.Attach(ConnectionKind.Network, "127.0.0.1:" + Client.DefaulPort);

        feed.AddObjects(1, new ulong[] { 10, 11, 12 });
        feed.EndFrame(0, 16);
        feed.UpdateObjects(new ulong[] { 11 });
        feed.EndFrame(16, 17);

        // No Detach here: a disconnect clears the stats handler's timers, which the render surface
        // refuses before it is initialized; Dispose tears the connection down with the client.
        Console.WriteLine($"Process: {client.Process()}, source {client.ConnectedSource}");
    }
}
