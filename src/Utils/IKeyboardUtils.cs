/*
 * Keyboard contract exposing a KeyboardShowing event with height arguments, plus calls to start
 * and stop listening.
 */
using System;
namespace TorvoNex.Utils
{
    public interface IKeyboardUtils
    {
        event EventHandler<KeyboardHeightEventArgs> KeyboardShowing;
        void StartListening();
        void StopListening();
    }
}
