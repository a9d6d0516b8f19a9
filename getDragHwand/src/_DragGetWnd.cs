/*
 * Declares the dual interface through which GetName is called on the COM object. Its GUID and
 * DispId must match the type library entries the object was built with.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;  // DispIdAttribute, TypeLibTypeAttribute

namespace getDragHwand
{
    [
        ComImport,
        Guid("A23A5A5A-199E-4DFF-AEAD-417ED21780CB"),
        TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)
    ]
    public interface _DragGetWnd
    {
        /// <summary>
        /// Same DispId as GetName on the class.
        /// </summary>
        [DispId(1610809350)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName([In, Out] ref int hand);
    }
}
