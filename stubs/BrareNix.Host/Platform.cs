// The part of Xamarin.Forms' Android platform that the app needs to run here: the main thread,
// the device, its fonts and resources. It draws nothing; Phone prints the pages as text.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrareNix.Host
{
    /// <summary>
    /// The phone's UI thread: work posted to it waits in a queue that the main thread runs.
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int pending;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public override SynchronizationContext CreateCopy() => this;

        // Async-void handlers (a tapped command, say) count themselves in and out here.
        public override void OperationStarted() => Interlocked.Increment(ref pending);

        public override void OperationCompleted() => Interlocked.Decrement(ref pending);

        /// <summary>
        /// Runs the queue until no async-void handler is pending, or until one waits on the user.
        /// </summary>
        public void RunUntilIdle(Func<bool> waitingOnUser)
        {
            while (true)
            {
                while (queue.TryTake(out var work))
                    work.Callback(work.State);
                if (pending == 0 || waitingOnUser())
                    return;
                if (queue.TryTake(out var next, TimeSpan.FromSeconds(30)))
                    next.Callback(next.State);
                else
                    return;
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly UiThread ui;

        public PlatformServices(UiThread ui) => this.ui = ui;

        public bool IsInvokeRequired => SynchronizationContext.Current != ui;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new NoTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)));

        public Color GetNamedColor(string name) => Color.Default;

        // Android's sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            _ => 14
        };

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        public void QuitApplication() { }

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
    }

    // Nothing is animated on a text screen.
    class NoTicker : Ticker
    {
        protected override void DisableTimer() { }

        protected override void EnableTimer() { }
    }

    class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
