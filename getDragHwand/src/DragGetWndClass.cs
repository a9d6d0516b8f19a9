/*
 * Declares the COM class callers create. GetName and the GetWndOK event have no managed body, so
 * each call goes to the underlying COM object, and events come through the __DragGetWnd source
 * interface.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace getDragHwand
{
    /// <summary>
    /// DragGetWnd Class
    /// </summary>
    [ComImport,
    Guid("C9226EE6-D987-44EC-8396-8E117221A725"),
    ClassInterface(ClassInterfaceType.None),
    TypeLibType(TypeLibTypeFlags.FControl),
    ComSourceInterfaces("getDragHwand.__DragGetWnd\0\0")]
    public class DragGetWndClass : _DragGetWnd, DragGetWnd, __DragGetWnd_Event { 
      /// <summary>
      /// hand is passed by reference, so the COM object can read it and write a value back; the
      /// result comes back as a BSTR.
      /// </summary>
      [DispId(1610809350)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      public virtual extern string GetName([In, Out] ref int hand);

      public virtual extern event __DragGetWnd_GetWndOKEventHandler GetWndOK;
    }
}
