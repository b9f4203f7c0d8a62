// Stand-in for the Xamarin.Forms Android platform (Xamarin.Forms.Platform.Android) and the map's
// Android init (Xamarin.FormsGoogleMaps), which need the Android workload. It installs what
// Forms' core needs to run, and sends the app's and pages' lifecycle events as the platform does.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        /// <summary>Registers the map's renderer on the phone; here the map needs none.</summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly ConcurrentQueue<Action> MainThreadQueue = new ConcurrentQueue<Action>();

        private static Thread mainThread;

        /// <summary>Makes the calling thread the main thread and installs the platform services.</summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            mainThread = Thread.CurrentThread;
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        /// <summary>Runs the work that other threads queued for the main thread, as its looper would.</summary>
        public static void RunQueuedWork()
        {
            while (MainThreadQueue.TryDequeue(out Action action))
            {
                action();
            }
        }

        private sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private sealed class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                if (IsInvokeRequired)
                {
                    MainThreadQueue.Enqueue(action);
                }
                else
                {
                    action();
                }
            }

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: return 16;
                    case NamedSize.Large: return 20;
                    case NamedSize.Subtitle: return 18;
                    case NamedSize.Title: return 22;
                    case NamedSize.Header: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (MD5 md5 = MD5.Create())
                {
                    return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
                }
            }

            // Views have no native size here: nothing draws them.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

            // What the app never asks of the platform is not there.
            public Ticker CreateTicker() => throw new NotSupportedException();

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => throw new NotSupportedException();

            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

            public void QuitApplication() => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        /// <summary>
        /// Starts the app and shows its main page; a NavigationPage's pushes and pops then send
        /// Disappearing to the page that goes out of sight and Appearing to the one that comes.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            if (application.MainPage is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    stack[stack.Count - 2].SendDisappearing();
                    e.Page.SendAppearing();
                };
                navigation.Popped += (sender, e) =>
                {
                    e.Page.SendDisappearing();
                    navigation.CurrentPage.SendAppearing();
                };
            }
            application.SendStart();
            application.MainPage.SendAppearing();
        }
    }
}
