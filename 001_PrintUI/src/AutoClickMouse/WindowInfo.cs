/*
 * Holds a window's native handle together with its title and class name strings.
 */
using System;

namespace AutoClickMouse
{
    public struct WindowInfo
    {
        public IntPtr hWnd;
        public string szWindowName;
        public string szClassName;
    }
}
