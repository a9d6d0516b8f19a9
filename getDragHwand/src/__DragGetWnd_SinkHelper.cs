/*
 * Receives GetWndOK calls from the COM connection point and forwards them to a single managed
 * delegate. The provider sets the cookie and the delegate only after Advise, so a call can arrive
 * while the delegate is still null.
 */
using System.Runtime.InteropServices;

namespace getDragHwand
{
    /// <summary>
    /// COM Event Helper Class
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class __DragGetWnd_SinkHelper : __DragGetWnd
    {
        public __DragGetWnd_GetWndOKEventHandler m_GetWndOKDelegate;
        /// <summary>
        /// Cookie returned by Advise, which is needed to unadvise this sink.
        /// </summary>
        public int m_dwCookie;

        public void GetWndOK(int hwnd, int ProcessID)
        {
            if (m_GetWndOKDelegate != null)
            {
                m_GetWndOKDelegate(hwnd, ProcessID);
            }
        }

        internal __DragGetWnd_SinkHelper()
        {
            m_dwCookie = 0;
            m_GetWndOKDelegate = null;
        }
    }
}
