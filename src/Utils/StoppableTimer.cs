using System;
using System.Threading;
using Xamarin.Forms;

namespace TorvoNex.Utils
{
    /// <summary>
    /// A timer on the main thread that can be stopped: it runs the action after each interval while
    /// started with repeat, or once after one interval without it.
    /// </summary>
    public class StoppableTimer
    {
        readonly TimeSpan _interval;
        readonly Action _action;
        CancellationTokenSource _cancel;

        public StoppableTimer(TimeSpan interval, Action action)
        {
            _interval = interval;
            _action = action;
        }

        public void Start(bool repeat = true)
        {
            var cancel = _cancel = new CancellationTokenSource();
            Device.StartTimer(_interval, () =>
            {
                if (cancel.IsCancellationRequested)
                    return false;
                _action();
                return repeat && !cancel.IsCancellationRequested;
            });
        }

        public void Stop()
        {
            Interlocked.Exchange(ref _cancel, null)?.Cancel();
        }
    }
}
