/*
 * Wraps a COM ActiveX control in a Windows Forms AxHost so a form can call its GetName method and
 * receive its GetWndOK notification. AxHost calls AttachInterfaces to fetch the control's
 * interface and CreateSink to connect a multicaster to the control's event source. When the
 * control fires GetWndOK, the multicaster packs the window handle and process ID into an event
 * object and hands it to the host, which passes it to subscribed handlers.
 */
namespace AxgetDragHwand
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Windows.Forms;

    [DefaultEvent("GetWndOK"), DesignTimeVisible(true), AxHost.ClsidAttribute("{c9226ee6-d987-44ec-8396-8e117221a725}")]
    public class AxDragGetWnd : AxHost
    {
        private getDragHwand._DragGetWnd ocx;
        private AxDragGetWndEventMulticaster eventMulticaster;
        private AxHost.ConnectionPointCookie cookie;

        public virtual string GetName(ref int hand)
        {
            // ocx stays null until AttachInterfaces succeeds, so a call made before the control
            // exists throws this exception instead.
            if (ocx == null)
                throw new AxHost.InvalidActiveXStateException("GetName", AxHost.ActiveXInvokeKind.MethodInvoke);

            return ocx.GetName(ref hand);
        }

        protected override void CreateSink()
        {
            try
            {
                eventMulticaster = new AxDragGetWndEventMulticaster(this);
                // Any exception here is discarded and leaves cookie unset, in which case no
                // GetWndOK events reach the host.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster,
                    typeof(getDragHwand.__DragGetWnd));
            }
            catch (Exception)
            {
            }
        }

        protected override void DetachSink()
        {
            try
            {
                // If CreateSink failed, cookie is null and the resulting exception is caught
                // below.
                cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                ocx = (getDragHwand._DragGetWnd)GetOcx();
            }
            catch (Exception)
            {
            }
        }
        public AxDragGetWnd() : base("c9226ee6-d987-44ec-8396-8e117221a725")
        {
        }

        private __DragGetWnd_GetWndOKEventHandler GetWndOKDelegate;

        public event __DragGetWnd_GetWndOKEventHandler GetWndOK
        {
            add { GetWndOKDelegate += value; }
            remove { GetWndOKDelegate -= value; }
        }


        internal void RaiseOnGetWndOK(object sender, __DragGetWnd_GetWndOKEvent e)
        {
            // The delegate is null while no handler is subscribed, so raising is skipped.
            if (GetWndOKDelegate != null)
                GetWndOKDelegate(sender, e);
        }

    }

    public class __DragGetWnd_GetWndOKEvent
    {
        public int hwnd;
        public int processID;

        public __DragGetWnd_GetWndOKEvent(int hwnd, int processID)
        {
            this.hwnd = hwnd;
            this.processID = processID;
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public class AxDragGetWndEventMulticaster : getDragHwand.__DragGetWnd
    {

        private AxDragGetWnd parent;

        public AxDragGetWndEventMulticaster(AxDragGetWnd parent)
        {
            this.parent = parent;
        }


        public virtual void GetWndOK(int hwnd, int processID)
        {
            __DragGetWnd_GetWndOKEvent e = new __DragGetWnd_GetWndOKEvent(hwnd, processID);
            // The host, not the multicaster, is passed as the sender.
            parent.RaiseOnGetWndOK(parent, e);
        }

    }

    public delegate void __DragGetWnd_GetWndOKEventHandler(object sender, __DragGetWnd_GetWndOKEvent e);
}
