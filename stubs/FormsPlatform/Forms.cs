// Stand-in for the phone's Xamarin.Forms platform (no platform package of Xamarin.Forms runs
// here). Init installs the platform services as "Android" and a main thread: Run pumps the work
// that the app posts to it (awaits, BeginInvokeOnMainThread, timers, animation frames) on the
// calling thread, as a phone's UI loop would. Start and Resume send the app what the phone
// sends it; from the start on, the lists' header views join their lists as the renderers do.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatform
{
    public static class Forms
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly MainThreadContext context = new MainThreadContext();
        static int mainThreadId = -1;

        public static bool IsMainThread => Environment.CurrentManagedThreadId == mainThreadId;

        static bool initialized;

        public static void Init()
        {
            if (initialized)
                return;
            initialized = true;
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        /// <summary>Runs body on this thread as the app's main thread, until its task ends.</summary>
        public static void Run(Func<Task> body)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            mainThreadId = Environment.CurrentManagedThreadId;
            try
            {
                var task = body();
                task.ContinueWith(_ => queue.Add(() => { }), TaskScheduler.Default);
                while (!task.IsCompleted)
                    queue.Take()();
                task.GetAwaiter().GetResult();
            }
            finally
            {
                mainThreadId = -1;
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        public static void Start(Application app)
        {
            // What a phone's list renderer does when a list is shown: its header view joins the
            // list, and so takes the list's binding context.
            app.DescendantAdded += (sender, e) =>
            {
                if (e.Element is StructuredItemsView list && list.Header is Element header && header.Parent == null)
                    list.AddLogicalChild(header);
            };
            app.SendStart();
        }

        public static void Resume(Application app) => app.SendResume();

        internal static void Post(Action action) => queue.Add(action);

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    queue.Add(() => { d(state); done.Set(); });
                    done.Wait();
                }
            }
        }
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Sends animation frames every 16 ms through the main thread.</summary>
    class TimerTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            timer = new Timer(_ => Forms.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Forms.IsMainThread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Forms.Post(action);

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Body: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine("browser: " + uri);

        public void QuitApplication() { }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Forms.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }
    }
}
