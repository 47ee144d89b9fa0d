/*
 * Keeps a reference on the client's native text handler: the constructor fetches it and adds a
 * reference, and Dispose drops that reference once and nulls the pointer, so a second Dispose does
 * nothing.
 */
#region Using Directives

using System;

#endregion

namespace Havok.Vdb
{
/// <summary>
/// Holds the client's native text handler while the client lives.
/// </summary>
public sealed partial class TextHandler : IDisposable
{
  #region Internal and Private Members

  unsafe hkVdbTextHandler* m_textHandler;

  internal unsafe TextHandler(hkVdbClient* client)
  {
    m_textHandler = VdbInterop.hkVdbClient_getTextHandler(client);
    VdbInterop.hkReferencedObject_addReference((hkReferencedObject*)m_textHandler);
  }

  public unsafe void Dispose()
  {
    if (m_textHandler != null)
    {
      VdbInterop.hkReferencedObject_removeReference((hkReferencedObject*)m_textHandler);
      m_textHandler = null;
    }
  }

  #endregion
}
}
