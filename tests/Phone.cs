using System;
using System.Diagnostics;
using System.Threading;
using Android.App;
using BJJScore.Droid;
using BJJScore.Models;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BJJScore.Tests
{
    /// <summary>
    /// The user's side of the tests: starts the app through MainActivity on the Android stand-in, as
    /// a fresh process would, and touches and reads the views on its main thread.
    /// </summary>
    static class Phone
    {
        public static void Start(int widthPixels = 1080, int heightPixels = 1920)
        {
            App.red = new Competitor();
            App.blue = new Competitor();
            App.countDown = new CountDown();
            App.matchState = new MatchState();
            Launcher.Start(typeof(MainActivity), widthPixels, heightPixels);
        }

        public static T Read<T>(Func<T> read) => Launcher.Run(read);

        public static T View<T>(string name) where T : Element => Read(() => Platform.CurrentPage.FindByName<T>(name));

        public static string Text(string name) => Read(() => View<Label>(name).Text);

        public static Color Color(string name) => Read(() => View<Label>(name).TextColor);

        public static string Image(string name) => Read(() => ((FileImageSource)View<Image>(name).Source).File);

        public static string Alert() => Read(() => Platform.Alerts.Count > 0 ? Platform.Alerts[0].Title + Platform.Alerts[0].Message : null);

        public static void Tap(params string[] names)
        {
            foreach (var name in names) Assert.True(Read(() => Platform.Tap(name)), "no view " + name);
        }

        public static void Type(string name, string text) => Assert.True(Read(() => Platform.Type(name, text)), "no entry " + name);

        /// <summary>Sets the time, and the first name if given, in Settings.</summary>
        public static void Setup(string mins, string secs, string firstName = null)
        {
            Tap("btnSetup");
            Type("Mins", mins);
            Type("Secs", secs);
            if (firstName != null) Type("entryFirst", firstName);
            Tap("Okay");
        }

        /// <summary>Waits for the clock to bring the condition about, up to a few seconds.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!Read(condition))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5), "timed out");
                Thread.Sleep(50);
            }
        }
    }
}
