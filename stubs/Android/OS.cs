// Stand-in for Android.OS and Android.Runtime: the main thread's Looper (one UI thread with a message loop), Bundle, Build, Process, Environment.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>The main thread's message loop: messages run in due order on one thread, whose SynchronizationContext posts back to it.</summary>
    public sealed class Looper
    {
        private static readonly Lazy<Looper> main = new(() => new Looper());
        private readonly List<(long Due, long Seq, Action Run)> queue = new();
        private readonly System.Threading.Thread thread;
        private long seq;
        private bool quit;

        private Looper()
        {
            // Unlike Android, where the main looper runs on the process's own main thread, this
            // stub starts a separate background thread named main and runs every posted message
            // there.
            thread = new System.Threading.Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper => main.Value;

        /// <summary>Runs on the UI thread after each message (the Forms platform follows the shown pages there).</summary>
        internal static event Action? MessageDone;
        internal bool IsCurrentThread => System.Threading.Thread.CurrentThread == thread;

        internal void Post(Action action, long delayMillis = 0)
        {
            lock (queue)
            {
                queue.Add((System.Environment.TickCount64 + Math.Max(0, delayMillis), seq++, action));
                Monitor.PulseAll(queue);
            }
        }

        internal void Quit()
        {
            lock (queue)
            {
                quit = true;
                Monitor.PulseAll(queue);
            }
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperContext(this));
            while (true)
            {
                Action run;
                lock (queue)
                {
                    while (true)
                    {
                        if (quit)
                            return;
                        int next = -1;
                        for (int i = 0; i < queue.Count; i++)
                            if (next < 0 || (queue[i].Due, queue[i].Seq).CompareTo((queue[next].Due, queue[next].Seq)) < 0)
                                next = i;
                        long wait = next < 0 ? Timeout.Infinite : queue[next].Due - System.Environment.TickCount64;
                        if (next >= 0 && wait <= 0)
                        {
                            run = queue[next].Run;
                            queue.RemoveAt(next);
                            break;
                        }

                        Monitor.Wait(queue, (int)Math.Min(wait, int.MaxValue));
                    }
                }

                try
                {
                    run();
                    MessageDone?.Invoke();
                }
                catch (Exception e)
                {
                    PhoneOS.Crash(e);
                }
            }
        }

        private sealed class LooperContext(Looper looper) : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object? state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object? state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }

                var done = new TaskCompletionSource();
                looper.Post(() =>
                {
                    try
                    {
                        d(state);
                        done.SetResult();
                    }
                    catch (Exception e)
                    {
                        done.SetException(e);
                    }
                });
                done.Task.GetAwaiter().GetResult();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public sealed class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, string?> Values = new();
        public ICollection<string> KeySet() => Values.Keys;
        public bool ContainsKey(string? key) => key is not null && Values.ContainsKey(key);
        public string? GetString(string? key) => key is not null && Values.TryGetValue(key, out string? value) ? value : null;
        public void PutString(string? key, string? value) => Values[key ?? ""] = value;

        public void PutAll(Bundle bundle)
        {
            foreach (var pair in bundle.Values)
                Values[pair.Key] = pair.Value;
        }
    }

    public enum BuildVersionCodes { S = 31, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always reports Tiramisu (33), whatever machine it runs on, while Android's
            /// Build.VERSION.SdkInt gives the API level of the device.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>The app's process dies: nothing more runs on its UI thread (the test process itself goes on).</summary>
        public static void KillProcess(int pid) => PhoneOS.End("killed");
    }

    public static class Environment
    {
        public static string? DirectoryDownloads => "Download";
        /// <summary>
        /// Points at the device data folder (DALVOZO_DATA_DIR or the temp fallback), which is
        /// created when its space is first read, rather than the phone's primary shared storage.
        /// </summary>
        public static Java.IO.File? ExternalStorageDirectory => new(PhoneOS.DataDir);
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
