using System.Runtime.InteropServices;

namespace getDragHwand
{
    /// <summary>
    /// Event interface of __DragGetWnd; the runtime joins it through __DragGetWnd_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(__DragGetWnd), typeof(__DragGetWnd_EventProvider)),
    TypeLibType(TypeLibTypeFlags.FHidden),
    ComVisible(false)]
    public interface __DragGetWnd_Event
    {
        event __DragGetWnd_GetWndOKEventHandler GetWndOK;
    }
}
