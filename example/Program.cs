using System;
using System.Runtime.InteropServices;
using getDragHwand;

namespace Example
{
    /// <summary>
    /// Picks the window at the screen point given on the command line and prints its handle, its
    /// process id and its name.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The stand-in's user drag: releases the finder at screen point (x, y).
        /// </summary>
        [DllImport("ole32.dll")]
        static extern void DragGetWnd_Drop(int x, int y);

        static void Main(string[] args)
        {
            DragGetWnd control = new DragGetWnd();
            // Mono does not join COM events to an imported class: create the provider the runtime would.
            var attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(__DragGetWnd_Event), typeof(ComEventInterfaceAttribute));
            var events = (__DragGetWnd_Event)Activator.CreateInstance(attribute.EventProvider, control);
            events.GetWndOK += (hwnd, processID) =>
                Console.WriteLine("hwnd {0}, process {1}, name {2}", hwnd, processID, control.GetName(ref hwnd));
            DragGetWnd_Drop(int.Parse(args[0]), int.Parse(args[1]));
        }
    }
}
