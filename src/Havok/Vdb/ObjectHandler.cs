//
// ObjectHandler: native teardown
//

namespace Havok.Vdb
{
    public sealed unsafe partial class ObjectHandler
    {
        /// <summary>
        /// Frees the signaler (its subscriptions, handles and 88-byte block), then drops the two
        /// references the constructor took, in reverse order. A second call finds nothing left.
        /// </summary>
        private void DisposeSignaler()
        {
            if (m_signaler != null)
            {
                VdbInterop.ObjectHandlerSignaler_dispose(m_signaler);
                VdbInterop.hkMemory_bufFree(m_signaler, 88);
                m_signaler = null;
            }
            if (m_objectHandler != null)
            {
                VdbInterop.hkReferencedObject_removeReference((hkReferencedObject*)m_objectHandler);
                m_objectHandler = null;
            }
            if (m_client != null)
            {
                VdbInterop.hkReferencedObject_removeReference((hkReferencedObject*)m_client);
                m_client = null;
            }
        }
    }
}
