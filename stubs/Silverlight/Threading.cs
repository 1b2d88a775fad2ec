// Stand-in of Silverlight's UI thread: one queue, run by whoever pumps it (the host, a test).
// DispatcherTimer ticks arrive through it in real time, and as the thread's SynchronizationContext
// it brings BackgroundWorker's RunWorkerCompleted back to it.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public sealed class Dispatcher : SynchronizationContext
    {
        internal static readonly Dispatcher UI = new Dispatcher();
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        /// <summary>
        /// Delayed calls sleep on pool threads (Perform); enough of them keeps each call on time.
        /// </summary>
        static Dispatcher() => ThreadPool.SetMinThreads(32, 32);

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        /// <summary>Plug-in side: runs the page on this thread for that long.</summary>
        public static void Pump(TimeSpan duration)
        {
            SetSynchronizationContext(UI);
            DateTime end = DateTime.UtcNow + duration;
            for (DateTime now = DateTime.UtcNow; now < end; now = DateTime.UtcNow)
            {
                DateTime next = end;
                foreach (DispatcherTimer timer in UI.Timers.ToArray())
                {
                    if (UI.Timers.Contains(timer) && timer.Due <= now)
                    {
                        // Keeps the cadence, so a 60 s countdown lasts 60 s; time not pumped is not made up.
                        timer.Due = timer.Due + timer.Interval > now ? timer.Due + timer.Interval : now + timer.Interval;
                        timer.Raise();
                    }
                }
                foreach (DispatcherTimer timer in UI.Timers)
                {
                    next = timer.Due < next ? timer.Due : next;
                }
                if (UI.queue.TryTake(out Action action, next > now ? next - now : TimeSpan.Zero))
                {
                    action();
                }
            }
        }
    }

    public class DispatcherTimer
    {
        internal DateTime Due;

        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            Due = DateTime.UtcNow + Interval;
            if (!Dispatcher.UI.Timers.Contains(this))
            {
                Dispatcher.UI.Timers.Add(this);
            }
        }

        public void Stop() => Dispatcher.UI.Timers.Remove(this);

        internal void Raise() => Tick?.Invoke(this, EventArgs.Empty);
    }
}
