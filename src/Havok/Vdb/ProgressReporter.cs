/*
 * Exposes the native progress reporter's work estimates to managed code. The ProgressReporter
 * constructor takes the client's reporter, adds a reference to it and builds a 16-byte signaler
 * through Hkg.ProgressReporterSignaler_construct. That signaler stores a handle to the owner and
 * connects to the reporter's WorkEstimateUpdated signal. On each update, the callback copies
 * completed and total into a new WorkEstimate, stores it on the owner and raises the owner's
 * event. DisposeImpl destructs and frees the signaler before dropping the reporter reference.
 */
using System;
using Havok.Vdb;

namespace Havok.Vdb
{
    /// <summary>
    /// An estimate of the work in progress: how much is done out of the total.
    /// </summary>
    public sealed class WorkEstimate
    {
        internal long _Completed;
        internal long _Total;

        public long Completed { get { return _Completed; } }
        public long Total { get { return _Total; } }
    }

    public sealed class WorkEstimateUpdatedEventArgs
    {
        internal WorkEstimate _WorkEstimate;

        public WorkEstimate WorkEstimate { get { return _WorkEstimate; } }
    }

    public delegate void WorkEstimateUpdatedEventHandler(ProgressReporter sender, WorkEstimateUpdatedEventArgs e);

    /// <summary>
    /// Only the first 8 bytes are declared as a field. Size reserves the second 8, which construct
    /// and destruct reach by byte offset.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct ProgressReporterSignaler
    {
        long opaque;
    }

    public unsafe sealed partial class ProgressReporter
    {
        internal ProgressReporter(hkVdbClient* client)
        {
            WorkEstimateUpdated = new WorkEstimateUpdatedEventSource();

            m_progressReporter = Hkg.hkVdbClient_getProgressReporter(client);

            // The same 16 bytes must be passed to vdbFree wherever the signaler is released.
            ProgressReporterSignaler* signaler = (ProgressReporterSignaler*)Hkg.vdbAlloc(16);
            // A null allocation leaves m_signaler null: estimates are not forwarded, and
            // DisposeImpl skips the signaler.
            if (signaler != null)
            {
                // If construct throws, the 16 bytes are freed before the exception goes on, so
                // nothing is left allocated.
                try
                {
                    m_signaler = Hkg.ProgressReporterSignaler_construct(signaler, this, client);
                }
                catch
                {
                    Hkg.vdbFree(signaler, 16);
                    throw;
                }
            }

            // This reference is balanced by the removeReference call in DisposeImpl.
            Hkg.hkReferencedObject_addReference((hkReferencedObject*)m_progressReporter);
        }

        private void DisposeImpl()
        {
            // Each step nulls its field, so a second DisposeImpl does nothing.
            if (m_signaler != null)
            {
                Hkg.ProgressReporterSignaler_destruct(m_signaler);
                Hkg.vdbFree(m_signaler, 16);
                m_signaler = null;
            }
            if (m_progressReporter != null)
            {
                Hkg.hkReferencedObject_removeReference((hkReferencedObject*)m_progressReporter);
                m_progressReporter = null;
            }
        }
    }
}

/// <summary>
/// ProgressReporterSignaler, in its 16 bytes: a handle to the owning ProgressReporter at 0, the
/// subscription to the native reporter's estimate updates at 8.
/// </summary>
internal static unsafe partial class Hkg
{
    internal static ProgressReporterSignaler* ProgressReporterSignaler_construct(ProgressReporterSignaler* mem, ProgressReporter owner, hkVdbClient* client)
    {
        Module1.SetObjectTarget(Module1.AllocObjectHandle((ObjectSlot*)mem), owner);
        var reporter = Native.Get<NativeProgressReporter>(hkVdbClient_getProgressReporter(client));
        // The connection lives at offset 8, after the owner handle. The lambda captures mem, so
        // the block must stay put until destruct releases the slot.
        Native.Connect((byte*)mem + 8, reporter.WorkEstimateUpdated, new WorkEstimateHandler(
            (r, estimate) => ProgressReporterSignaler_workEstimateUpdated(mem, estimate)));
        return mem;
    }

    internal static void ProgressReporterSignaler_workEstimateUpdated(ProgressReporterSignaler* signaler, hkVdbWorkEstimate* estimate)
    {
        var workEstimate = new WorkEstimate();
        workEstimate._Completed = estimate->m_completed;
        workEstimate._Total = estimate->m_total;
        // The owner is resolved through the handle at offset 0, which construct set.
        var owner = (ProgressReporter)Module1.GetObjectTarget((ObjectSlot*)signaler);
        // The estimate is stored on the owner before the event is raised, so the stored value
        // already matches the args when handlers run.
        owner._WorkEstimate = workEstimate;
        var args = new WorkEstimateUpdatedEventArgs();
        args._WorkEstimate = workEstimate;
        owner.OnWorkEstimateUpdated(args);
    }

    internal static void ProgressReporterSignaler_destruct(ProgressReporterSignaler* signaler)
    {
        // The slot is released before the handle is freed, so an update cannot resolve a freed
        // handle.
        Native.ReleaseSlot((byte*)signaler + 8);
        Module1.FreeObjectHandle((ObjectSlot*)signaler);
    }
}
