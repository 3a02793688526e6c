/*
 * Carries a keyboard height as an event payload; the height is set once in the constructor and is
 * read-only afterwards.
 */
using System;

namespace TorvoNex.Utils
{
    public class KeyboardHeightEventArgs : EventArgs
    {
        public KeyboardHeightEventArgs(double height)
        {
            Height = height;
        }

        public double Height { get; }
    }
}
