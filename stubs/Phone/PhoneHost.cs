// The phone stand-in (a device): its main thread. One queue of work and a list of timers, run by
// whichever thread pumps (RunUntil, Settle, Run), always one piece at a time and always with the
// phone's SynchronizationContext installed, so async continuations and async void methods of the
// app come back to this "main thread". Install() puts the platform in place (Platform.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xamarin.Forms;

namespace Phone
{
    public static partial class PhoneHost
    {
        sealed class Timer
        {
            public TimeSpan Due, Interval;
            public Func<bool> Callback;
            public bool Counts; // Settle waits for it; false for the animation ticker, timers longer than TimerHorizon and once a timer repeats
            public int Generation;
        }

        /// <summary>The main thread's SynchronizationContext; a new one for each started app.</summary>
        sealed class MainContext : SynchronizationContext
        {
            public readonly int Generation;
            public int AsyncVoidRunning;
            public MainContext(int generation) { Generation = generation; }
            public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state), Generation);
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref AsyncVoidRunning);
            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref AsyncVoidRunning);
                lock (QueueLock) Monitor.PulseAll(QueueLock);
            }
            public override SynchronizationContext CreateCopy() => this;
        }

        static readonly object Gate = new object();      // held while main-thread code runs
        static readonly object QueueLock = new object();
        static readonly Queue<(Action Work, int Generation)> Work = new Queue<(Action, int)>();
        static readonly List<Timer> Timers = new List<Timer>();
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static MainContext _context = new MainContext(0);
        static TimeSpan _lastActivity;

        /// <summary>Settle also waits for the first firing of a timer set to this time or less (the app uses 2-second one-shots); repeating and longer timers run but are not waited for.</summary>
        public static TimeSpan TimerHorizon { get; set; } = TimeSpan.FromSeconds(3);

        /// <summary>Unhandled exceptions of main-thread work (a real phone would crash); also printed.</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>True while the calling thread is running main-thread code.</summary>
        public static bool OnMainThread => Monitor.IsEntered(Gate);

        /// <summary>Queues work for the main thread (Device.BeginInvokeOnMainThread).</summary>
        public static void Post(Action action) => Enqueue(action, _context.Generation);

        static void Enqueue(Action action, int generation)
        {
            lock (QueueLock)
            {
                Work.Enqueue((action, generation));
                Monitor.PulseAll(QueueLock);
            }
        }

        /// <summary>Calls back on the main thread after each interval while the callback returns true (Device.StartTimer).</summary>
        public static void StartTimer(TimeSpan interval, Func<bool> callback) => AddTimer(interval, callback, interval <= TimerHorizon);

        internal static void AddTimer(TimeSpan interval, Func<bool> callback, bool counts)
        {
            lock (QueueLock)
            {
                Timers.Add(new Timer { Due = Clock.Elapsed + interval, Interval = interval, Callback = callback, Counts = counts, Generation = _context.Generation });
                Monitor.PulseAll(QueueLock);
            }
        }

        /// <summary>Runs code on the main thread now (waiting for the piece of work running elsewhere, if any); exceptions reach the caller.</summary>
        public static void Run(Action action) => Run<object>(() => { action(); return null; });

        public static T Run<T>(Func<T> func)
        {
            bool outer = !OnMainThread;
            lock (Gate)
            {
                var old = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(_context);
                try { return func(); }
                finally
                {
                    ShowPages();
                    if (outer) SendLifecycle();
                    SynchronizationContext.SetSynchronizationContext(old);
                }
            }
        }

        static List<Page> _onScreen = new List<Page>();

        /// <summary>
        /// As a platform's renderers do: Disappearing on the pages that left the screen (a pop, a push
        /// over them, another tab, a modal page, a new MainPage), then Appearing on those that came
        /// on it, until the screen stays. Popups are the Rg stand-in's.
        /// </summary>
        static void SendLifecycle()
        {
            for (int round = 0; round < 10; round++)
            {
                var shown = Screen.Chain(out _);
                var gone = _onScreen.Where(p => !shown.Contains(p)).Reverse().ToList();
                var come = shown.Where(p => !_onScreen.Contains(p)).ToList();
                if (gone.Count == 0 && come.Count == 0) return;
                _onScreen = shown;
                foreach (var page in gone) page.SendDisappearing();
                foreach (var page in come) page.SendAppearing();
            }
        }

        /// <summary>
        /// Marks the pages on screen or in a stack as shown by the platform (IsPlatformEnabled), as
        /// renderers would: a page's dialogs wait until then.
        /// </summary>
        static void ShowPages()
        {
            var app = Application.Current;
            if (app?.MainPage == null && Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0) return;
            var pages = new Stack<Page>(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack);
            if (app?.MainPage != null)
            {
                pages.Push(app.MainPage);
                foreach (var modal in app.MainPage.Navigation.ModalStack) pages.Push(modal);
            }
            while (pages.Count > 0)
            {
                var page = pages.Pop();
                if (page == null) continue;
                if (!page.IsPlatformEnabled) page.IsPlatformEnabled = true;
                IEnumerable<Page> inner = page is NavigationPage nav ? nav.Navigation.NavigationStack
                    : page is MultiPage<Page> multi ? multi.Children
                    : Enumerable.Empty<Page>();
                foreach (var p in inner) pages.Push(p);
            }
        }

        /// <summary>Runs one queued piece of work or one due timer; false if nothing was ready.</summary>
        public static bool PumpOne()
        {
            Action next = null;
            bool counts = true;
            lock (QueueLock)
            {
                while (next == null && Work.Count > 0)
                {
                    var (work, generation) = Work.Dequeue();
                    if (generation == _context.Generation) next = work;
                }
                if (next == null)
                {
                    var now = Clock.Elapsed;
                    var timer = Timers.Where(t => t.Due <= now).OrderBy(t => t.Due).FirstOrDefault();
                    if (timer != null)
                    {
                        Timers.Remove(timer);
                        counts = timer.Counts;
                        next = () =>
                        {
                            if (!timer.Callback()) return;
                            timer.Due = Clock.Elapsed + timer.Interval;
                            timer.Counts = false; // it repeats: background work that Settle does not wait for
                            lock (QueueLock)
                                if (timer.Generation == _context.Generation) Timers.Add(timer);
                        };
                    }
                }
            }
            if (next == null) return false;
            try { Run(next); }
            catch (Exception e)
            {
                Errors.Add(e);
                Say("[crash] " + e.GetType().Name + ": " + e.Message);
            }
            if (counts) _lastActivity = Clock.Elapsed;
            return true;
        }

        /// <summary>Pumps main-thread work until the condition (checked on the main thread) holds; false on timeout.</summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var deadline = Clock.Elapsed + timeout;
            while (true)
            {
                while (PumpOne())
                    if (Run(condition)) return true;
                if (Run(condition)) return true;
                if (Clock.Elapsed >= deadline) return false;
                WaitForWork(deadline);
            }
        }

        /// <summary>
        /// Pumps main-thread work until the phone is quiet: nothing ran for <paramref name="quiet"/>
        /// (default 200 ms), no async void method of the app is still running (an awaited HTTP call,
        /// say) and no timer is due within TimerHorizon. False if still busy after the timeout (default 15 s).
        /// </summary>
        public static bool Settle(TimeSpan? quiet = null, TimeSpan? timeout = null)
        {
            var q = quiet ?? TimeSpan.FromMilliseconds(200);
            var deadline = Clock.Elapsed + (timeout ?? TimeSpan.FromSeconds(15));
            _lastActivity = Clock.Elapsed;
            while (true)
            {
                while (PumpOne())
                    if (Clock.Elapsed >= deadline) break;
                var now = Clock.Elapsed;
                TimeSpan? timer;
                lock (QueueLock)
                    timer = Timers.Where(t => t.Counts).Select(t => (TimeSpan?)t.Due).Min();
                bool busy = _context.AsyncVoidRunning > 0 || (timer.HasValue && timer.Value - now <= TimerHorizon);
                if (!busy && now - _lastActivity >= q) return true;
                if (now >= deadline)
                {
                    Say($"[phone] still busy after {(timeout ?? TimeSpan.FromSeconds(15)).TotalSeconds:0.#} s ({_context.AsyncVoidRunning} async void methods running)");
                    return false;
                }
                var until = busy ? deadline : _lastActivity + q;
                WaitForWork(until < deadline ? until : deadline);
            }
        }

        /// <summary>Blocks (not holding the main thread) until work is queued, a timer is due, or the time is reached.</summary>
        static void WaitForWork(TimeSpan until)
        {
            lock (QueueLock)
            {
                if (Work.Count > 0) return;
                foreach (var t in Timers)
                    if (t.Due < until) until = t.Due;
                var wait = until - Clock.Elapsed;
                if (wait > TimeSpan.Zero)
                    Monitor.Wait(QueueLock, wait < TimeSpan.FromSeconds(1) ? wait : TimeSpan.FromSeconds(1));
            }
        }

        /// <summary>Forgets queued work, timers, popups, message subscribers and the records of an app run; posts of the old app are dropped.</summary>
        public static void Reset()
        {
            lock (QueueLock)
            {
                Work.Clear();
                Timers.Clear();
                _context = new MainContext(_context.Generation + 1);
                _onScreen = new List<Page>();
            }
            (Xamarin.Forms.Internals.Ticker.Default as PhoneTicker)?.Rearm();
            Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(false));
            // As in a new process, no message reaches the pages and view models of an earlier app; the
            // phone's own dialog subscribers come back.
            typeof(MessagingCenter).GetMethod("ClearSubscribers", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .Invoke(null, null);
            InstallDialogs();
            Errors.Clear();
            Log.Clear();
            OpenedUris.Clear();
            ResetDialogs();
        }

        /// <summary>
        /// Boots the phone with an app: Install, Reset (App Center too, as for a new process), then on the main thread creates the app
        /// (a Prism app runs its OnInitialized here), makes it Application.Current and queues OnStart.
        /// Pump afterwards (Settle / RunUntil) to let it run.
        /// </summary>
        public static T Start<T>(Func<T> createApp) where T : Application
        {
            Install();
            Reset();
            Microsoft.AppCenter.AppCenter.Reset();
            var app = Run(() =>
            {
                var a = createApp();
                Application.Current = a;
                return a;
            });
            Post(app.SendStart);
            return app;
        }
    }
}
