/*
 * Maps managed subscriptions to GetWndOK onto the COM connection point protocol. Each added
 * handler gets its own sink helper, advised on the __DragGetWnd connection point that is found
 * through the object's container. The cookie returned by Advise is kept with the helper so that
 * removal can unadvise exactly that sink. The connection point is looked up on the first add and
 * released when the last sink is removed or the provider is disposed, and every change runs under
 * a lock on the provider.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;


namespace getDragHwand
{
    /// <summary>
    /// Event Provider Class for __DragGetWnd
    /// </summary>
    internal sealed class __DragGetWnd_EventProvider : __DragGetWnd_Event, IDisposable
    {
        /// <summary>
        /// Set in the constructor from the source object and queried only in Init.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink helper per added handler, in the order they were added; null until the first
        /// add, and null again after the last removal or Dispose.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            // The connection point of __DragGetWnd delivers GetWndOK events.
            Guid tmpIID = typeof(__DragGetWnd).GUID;
            // The point is looked up by the event interface's GUID; a failing HRESULT surfaces as
            // an exception.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out m_ConnectionPoint);
            m_aEventSinkHelpers = new ArrayList();
        }
        public void add_GetWndOK(__DragGetWnd_GetWndOKEventHandler handler)
        {
            lock (this)
            {
                // Null means no sink is advised, either before the first add or after the last
                // removal, so the point must be found again.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                __DragGetWnd_SinkHelper tmpSinkHelper = new __DragGetWnd_SinkHelper();
                int tmpCookie;
                // Advise runs before the delegate is assigned, so an event raised in between
                // reaches a helper whose null check skips it.
                m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_GetWndOKDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        public void remove_GetWndOK(__DragGetWnd_GetWndOKEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null) return;
                int tmpCount = m_aEventSinkHelpers.Count;
                int i = 0;
                if (0 < tmpCount)
                {
                    do
                    {
                        __DragGetWnd_SinkHelper tmpSinkHelper = (__DragGetWnd_SinkHelper)m_aEventSinkHelpers[i];
                        // Delegate equality selects the first matching sink only, so a handler
                        // added twice needs two removals.
                        if (tmpSinkHelper.m_GetWndOKDelegate != null && tmpSinkHelper.m_GetWndOKDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // tmpCount is the count taken before RemoveAt, so 1 means the list is
                            // now empty; with two handlers, removing one keeps the point open.
                            if (tmpCount == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        i++;
                    }
                    while (i < tmpCount);
                }
            }
        }
        event __DragGetWnd_GetWndOKEventHandler __DragGetWnd_Event.GetWndOK
        {
            add { add_GetWndOK(value); }
            remove { remove_GetWndOK(value); }
        }
        public __DragGetWnd_EventProvider(object objectWithEvents)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)objectWithEvents;
        }
        public void Dispose()
        {
            lock (this)
            {
                // Sinks still advised are unadvised and the connection point is released, as after
                // the last removal.
                if (m_ConnectionPoint != null)
                {
                    // Each remaining cookie is unadvised before the point itself is released.
                    foreach (__DragGetWnd_SinkHelper tmpSinkHelper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            GC.SuppressFinalize(this);
        }
    }
}
