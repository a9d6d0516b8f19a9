/*
 * Tests for the DragGetWnd COM control that show real WinForms windows at fixed screen spots and
 * check the handle, process id and name the control reports. Event tests subscribe to GetWndOK in
 * one of two ways: through the provider named on __DragGetWnd_Event, or through a connection point
 * advised with the wrapper's multicaster. They then release the finder at (100, 250), which lies
 * inside the shown form. Parallel runs are off because the tests share that screen point.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using AxgetDragHwand;
using getDragHwand;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class DragGetWndTests
    {
        /// <summary>
        /// The stand-in's user drag: releases the finder at screen point (x, y).
        /// </summary>
        [DllImport("ole32.dll")]
        static extern void DragGetWnd_Drop(int x, int y);

        /// <summary>
        /// A form at (50, 200) with size 200x150 spans x 50..250 and y 200..350, so it contains the
        /// drop point (100, 250).
        /// </summary>
        static Form Show(string text, int x, int y)
        {
            Form form = new Form { Text = text, StartPosition = FormStartPosition.Manual, Location = new Point(x, y), Size = new Size(200, 150) };
            form.Show();
            // Pumps pending messages so the window is shown before a test finds it by handle or by
            // point.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Mono does not join COM events to an imported class, so this takes the runtime's part: it
        /// creates the event provider that __DragGetWnd_Event names.
        /// </summary>
        static __DragGetWnd_Event Events(DragGetWnd control)
        {
            // The provider type comes from the attribute, and the control is passed to its
            // constructor so that adding a handler can advise that control.
            var attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(__DragGetWnd_Event), typeof(ComEventInterfaceAttribute));
            return (__DragGetWnd_Event)Activator.CreateInstance(attribute.EventProvider, control);
        }

        [Fact]
        public void WrapperGetNameNeedsAttachedControl()
        {
            int hand = 0;
            // A wrapper that was never created and sited has no control to call, so GetName
            // throws.
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => new AxDragGetWnd().GetName(ref hand));
        }

        [Fact]
        public void GetNameGivesWindowsName()
        {
            using (Form first = Show("First", 10, 10))
            using (Form second = Show("Second", 300, 10))
            {
                // Two windows show that the returned name follows the handle passed by ref, not a
                // fixed window.
                DragGetWnd control = new DragGetWnd();
                int hand = (int)first.Handle;
                Assert.Equal("First", control.GetName(ref hand));
                hand = (int)second.Handle;
                Assert.Equal("Second", control.GetName(ref hand));
            }
        }

        [Fact]
        public void DropPicksWindowUnderPoint()
        {
            using (Show("Picked", 50, 200))
            {
                DragGetWnd control = new DragGetWnd();
                var picks = new List<int[]>();
                Events(control).GetWndOK += (hwnd, processID) => picks.Add(new[] { hwnd, processID });
                DragGetWnd_Drop(100, 250);
                // Exactly one event must arrive for one drop.
                int[] pick = Assert.Single(picks);
                // The picked form belongs to this test process.
                Assert.Equal(Process.GetCurrentProcess().Id, pick[1]);
                Assert.Equal("Picked", control.GetName(ref pick[0]));
            }
        }

        [Fact]
        public void ProviderAdvisesEachAddAndUnadvisesEachRemove()
        {
            using (Show("Rules", 50, 200))
            {
                __DragGetWnd_Event events = Events(new DragGetWnd());
                int calls = 0;
                getDragHwand.__DragGetWnd_GetWndOKEventHandler handler = (hwnd, processID) => calls++;
                // Two adds of the same handler give two calls per drop.
                events.GetWndOK += handler;
                events.GetWndOK += handler;
                // A different delegate instance matches nothing, so nothing is removed.
                events.GetWndOK -= (hwnd, processID) => { };
                DragGetWnd_Drop(100, 250);
                Assert.Equal(2, calls);
                // Each remove takes back one add: 2 + 1 = 3 calls, then no more after the second
                // remove.
                events.GetWndOK -= handler;
                DragGetWnd_Drop(100, 250);
                Assert.Equal(3, calls);
                events.GetWndOK -= handler;
                DragGetWnd_Drop(100, 250);
                Assert.Equal(3, calls);
                // After this add, Dispose must detach it, so the count stays at 3.
                events.GetWndOK += handler;
                ((IDisposable)events).Dispose();
                DragGetWnd_Drop(100, 250);
                Assert.Equal(3, calls);
            }
        }

        [Fact]
        public void WrapperRaisesGetWndOK()
        {
            using (Show("Wrapped", 50, 200))
            {
                AxDragGetWnd wrapper = new AxDragGetWnd();
                var events = new List<object>();
                wrapper.GetWndOK += (sender, e) => events.AddRange(new object[] { sender, e });
                // Mono's AxHost.ConnectionPointCookie is not implemented: this is CreateSink's connection.
                DragGetWnd control = new DragGetWnd();
                IConnectionPointContainer container = (IConnectionPointContainer)control;
                // The connection point is looked up by the source interface's GUID.
                Guid iid = typeof(__DragGetWnd).GUID;
                container.FindConnectionPoint(ref iid, out IConnectionPoint point);
                point.Advise(new AxDragGetWndEventMulticaster(wrapper), out int cookie);
                DragGetWnd_Drop(100, 250);
                Assert.Equal(2, events.Count);
                Assert.Same(wrapper, events[0]);
                // The second item is the event argument, whose hwnd field is passed by ref to
                // GetName.
                var e1 = (__DragGetWnd_GetWndOKEvent)events[1];
                Assert.Equal(Process.GetCurrentProcess().Id, e1.processID);
                Assert.Equal("Wrapped", control.GetName(ref e1.hwnd));
            }
        }
    }
}
