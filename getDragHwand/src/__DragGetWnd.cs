/*
 * Declares the dispatch-only event interface the COM object calls to raise GetWndOK, and the
 * matching delegate type for managed handlers. Sink objects implement the interface and forward
 * each call to such a delegate.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices; // DispIdAttribute, InterfaceTypeAttribute

namespace getDragHwand
{
    [
        ComImport,
        TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FHidden),
        InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
        Guid("0DDB186C-EB88-49C3-ACA9-282EC5933B31")
    ]
    public interface __DragGetWnd
    {
        /// <summary>
        /// The source object invokes DispId 1, passing a window handle and a process ID as 32-bit
        /// integers.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void GetWndOK([In] int hwnd, [In] int ProcessID);
    }

    [
        ComVisible(false)]
    public delegate void __DragGetWnd_GetWndOKEventHandler([In] int hwnd, [In] int ProcessID);
}
