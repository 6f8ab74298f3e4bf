// Stand-in of the Silverlight runtime: the dispatcher that downloads, service replies and timers
// come back through, Silverlight's WebClient, and the browser bridge.
namespace System.Windows.Threading
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public class Dispatcher : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private int pending;

        internal static Dispatcher Instance { get; set; }

        internal List<DispatcherTimer> Timers { get; } = new List<DispatcherTimer>();

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(() => d(state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref pending);
        }

        // Wakes a Run that waits for the operation, even when its reply was taken before this.
        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref pending);
            queue.Add(() => { });
        }

        // The plug-in's part: runs what is queued, waiting for downloads and service replies still
        // under way (30 s at most), then gives each running timer one tick.
        public static void Run()
        {
            Instance.RunQueue();
            foreach (DispatcherTimer timer in Instance.Timers.ToList())
            {
                timer.RaiseTick();
            }
            Instance.RunQueue();
        }

        private void RunQueue()
        {
            Action action;
            while (queue.TryTake(out action, pending > 0 ? 30000 : 0))
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // As the plug-in does, an error the page leaves unhandled is reported, and the page runs on.
                    Console.Error.WriteLine("Unhandled error in the page: " + ex.Message);
                }
            }
        }
    }

    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }

        public bool IsEnabled { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            if (!IsEnabled)
            {
                Dispatcher.Instance.Timers.Add(this);
            }
            IsEnabled = true;
        }

        public void Stop()
        {
            Dispatcher.Instance.Timers.Remove(this);
            IsEnabled = false;
        }

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Net
{
    using System.ComponentModel;
    using System.IO;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows;

    public class DownloadStringCompletedEventArgs : EventArgs
    {
        public DownloadStringCompletedEventArgs(string result, Exception error)
        {
            Result = result;
            Error = error;
        }

        public string Result { get; }
        public Exception Error { get; }
    }

    public delegate void DownloadStringCompletedEventHandler(object sender, DownloadStringCompletedEventArgs e);

    // Relative addresses resolve against the application's location; the reply comes back through
    // the caller's dispatcher.
    public class WebClient
    {
        public event DownloadStringCompletedEventHandler DownloadStringCompleted;

        public void DownloadStringAsync(Uri address)
        {
            AsyncOperation operation = AsyncOperationManager.CreateOperation(null);
            Uri uri = address.IsAbsoluteUri ? address : new Uri(Application.Current.Host.Source, address);
            Task<string> download = uri.IsFile ? File.ReadAllTextAsync(uri.LocalPath) : new HttpClient().GetStringAsync(uri);
            download.ContinueWith(t => operation.PostOperationCompleted(
                s => DownloadStringCompleted?.Invoke(this, new DownloadStringCompletedEventArgs(t.IsFaulted ? null : t.Result, t.Exception?.InnerException)), null));
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlDocument Document { get; } = new HtmlDocument();
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlDocument
    {
        // The hosting page's address, set by the plug-in's part.
        public Uri DocumentUri { get; set; }
    }

    public class HtmlWindow
    {
        // The stand-in's browser goes nowhere: it records where it was sent.
        public Uri NavigatedTo { get; private set; }

        public void Navigate(Uri navigateToUri)
        {
            NavigatedTo = navigateToUri;
        }
    }
}
