// Stand-in for Mono.Android, the Android API: only the members that the app's Android code calls or
// names, plus the phone's main thread and launcher. No Android SDK or device exists on these machines.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Content.Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }

        internal void Create() => OnCreate(null);
    }

    public class Application : Content.Context
    {
        public static Content.Context Context { get; internal set; }
    }

    /// <summary>
    /// The phone's side of an app: its one main thread, which runs all posted work in order under its
    /// SynchronizationContext, and the start of an activity on it.
    /// </summary>
    public static class Launcher
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread thread = new Thread(Loop) { IsBackground = true, Name = "main" };
        static Exception crash;

        /// <summary>Runs on the main thread whenever it has done all the work posted so far.</summary>
        public static Action Idle;

        /// <summary>Counts the starts: work left from an earlier start is dropped, as with a new process.</summary>
        public static int Generation { get; private set; }

        static Launcher() => thread.Start();

        public static bool IsMainThread => Thread.CurrentThread == thread;

        public static void Post(Action action) => queue.Add(action);

        /// <summary>Runs the action on the main thread and waits; rethrows its exception, or the one that crashed the app since.</summary>
        public static void Run(Action action)
        {
            Exception error = null;
            if (IsMainThread)
            {
                action();
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error = error ?? Interlocked.Exchange(ref crash, null);
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default;
            Run(() => { result = func(); });
            return result;
        }

        /// <summary>Starts the activity as the phone does, on a screen of the given pixels and density.</summary>
        public static Activity Start(Type activityType, int widthPixels = 1080, int heightPixels = 1920, float density = 2.625f)
        {
            return Run(() =>
            {
                Generation++;
                var activity = (Activity)Activator.CreateInstance(activityType);
                activity.Resources = new Resources { DisplayMetrics = new DisplayMetrics { WidthPixels = widthPixels, HeightPixels = heightPixels, Density = density } };
                Application.Context = activity;
                activity.Create();
                return activity;
            });
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { crash = e; }
                if (queue.Count == 0) Idle?.Invoke();
            }
        }

        class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
        }
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}

namespace Android.Content
{
    public class Context
    {
        public Resources Resources { get; internal set; }
        public AssetManager Assets { get; } = new AssetManager();
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public DisplayMetrics DisplayMetrics { get; internal set; }
    }

    public class AssetFileDescriptor
    {
        internal AssetFileDescriptor(string name) => Name = name;
        internal string Name { get; }
    }

    /// <summary>Reads the app's Assets folder, which the build copies beside the app.</summary>
    public class AssetManager
    {
        public AssetFileDescriptor OpenFd(string fileName)
        {
            if (!File.Exists(System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName)))
                throw new FileNotFoundException(fileName);
            return new AssetFileDescriptor(fileName);
        }
    }
}

namespace Android.Media
{
    /// <summary>Stands in for the speaker: keeps what it plays and whether it plays, and sounds nothing.</summary>
    public class MediaPlayer
    {
        public MediaPlayer() => Last = this;

        public static MediaPlayer Last { get; private set; }
        public string DataSource { get; private set; }
        public bool IsPlaying { get; private set; }

        public void SetDataSource(AssetFileDescriptor afd) => DataSource = afd.Name;
        public void Prepare() { }
        public void Start() => IsPlaying = true;
        public void Stop() => IsPlaying = false;
        public void Release() => IsPlaying = false;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) => Argb = argb;

        public int Argb { get; }
        public static Color Transparent => new Color(0);

        public override string ToString() => $"#{Argb:X8}";
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable { }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) => Color = color;

        public Color Color { get; }

        public override string ToString() => Color.ToString();
    }
}

namespace Android.Views
{
    public class View
    {
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public Drawable Background { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
    }
}

namespace Android.Widget
{
    /// <summary>A button with a padding and an opaque grey background, as Android's default style gives.</summary>
    public class Button : Views.View
    {
        public Button()
        {
            SetPadding(32, 24, 32, 24);
            SetBackgroundColor(new Color(unchecked((int)0xFFD6D7D7)));
        }
    }
}
