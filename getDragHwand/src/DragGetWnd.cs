using System.Runtime.InteropServices;

namespace getDragHwand
{
    /// <summary>
    /// The control's coclass interface: programs create the control with new DragGetWnd().
    /// </summary>
    [ComImport,
    Guid("A23A5A5A-199E-4DFF-AEAD-417ED21780CB"),
    CoClass(typeof(DragGetWndClass))]
    public interface DragGetWnd : _DragGetWnd, __DragGetWnd_Event
    {
    }
}
