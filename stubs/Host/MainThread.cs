// Stand-in for the phone's UI thread: one thread that runs the app's work in order, with a
// synchronization context so that awaits inside the app come back to it.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Chinese.Host
{
    public sealed class MainThread : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread thread;
        private int busy;

        public MainThread()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "Main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>
        /// True when nothing is queued or running on the thread.
        /// </summary>
        public bool IsIdle => queue.Count == 0 && Volatile.Read(ref busy) == 0;

        /// <summary>
        /// The last failure of a queued action, as the platform would report an unhandled error.
        /// </summary>
        public Exception LastError { get; private set; }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
            }
            else
            {
                Invoke(() => d(state));
            }
        }

        public void BeginInvoke(Action action) => Post(_ => action(), null);

        /// <summary>
        /// Runs an action on the thread and waits for it.
        /// </summary>
        public void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
            {
                return func();
            }
            var done = new TaskCompletionSource<T>();
            BeginInvoke(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Runs an asynchronous function on the thread and waits until its task ends.
        /// </summary>
        public T Run<T>(Func<Task<T>> func) => Invoke(func).GetAwaiter().GetResult();

        public void Run(Func<Task> func) => Invoke(func).GetAwaiter().GetResult();

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref busy);
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    LastError = e;
                    Console.Error.WriteLine("Unhandled on the main thread: " + e);
                }
                finally
                {
                    Interlocked.Decrement(ref busy);
                }
            }
        }
    }
}
