/*
 * Drives the app through the simulated phone. Each test first calls Phone.Start, which replaces
 * App's shared competitor, clock and match-state objects and relaunches MainActivity. Tests then
 * tap and type by view name and read texts, colours, images, alerts and the MediaPlayer stub.
 * Every read runs through Launcher.Run on the main thread, after the work of the earlier taps.
 * Clock tests poll with WaitFor because the timer runs in real time, and Alert() joins an alert's
 * title and message into one string.
 */
using System.Linq;
using System.Threading;
using Android.Graphics.Drawables;
using Android.Media;
using BJJScore.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static BJJScore.Tests.Phone;

namespace BJJScore.Tests
{
    /// <summary>
    /// One class, so xunit runs the tests one at a time: App's shared objects and Device are static.
    /// </summary>
    public class ScoreboardTests
    {
        /// <summary>
        /// These are the expected label colours: advantages turn Green above zero and penalties
        /// turn Yellow below zero, and both go back to White at zero.
        /// </summary>
        static readonly Color Green = Xamarin.Forms.Color.FromHex("2ecc71");
        static readonly Color Yellow = Xamarin.Forms.Color.FromHex("f1c40f");
        static readonly Color White = Xamarin.Forms.Color.White;

        [Fact]
        public void StartShowsTheScoreboard()
        {
            Start();
            Assert.Equal("MainPage", Read(() => Platform.CurrentPage.GetType().Name));
            Assert.Equal("Competitor Blue", Text("BlueName"));
            Assert.Equal("Competitor Red", Text("RedName"));
            foreach (var name in new[] { "BlueScore", "RedScore", "BlueAdvantage", "RedAdvantage", "BluePenalty", "RedPenalty" })
                Assert.Equal("0", Text(name));
            Assert.Equal("5:00", Text("lblTimer"));
            Assert.Equal("Start", Read(() => View<Button>("MainButton").Text));
            Assert.True(Read(() => View<Image>("btnSetup").IsVisible));
            Assert.False(Read(() => View<Image>("btnPause").IsVisible));
            // The main button's font is a seventh of the screen width in dp: 1080 / 2.625 =
            // 411.43, and / 7 = 58.78. Precision 0 rounds both sides to 59, and the truncated App
            // width gives 411 / 7 = 58.71, which also rounds to 59.
            Assert.Equal(1080 / 2.625 / 7, Read(() => View<Button>("MainButton").FontSize), 0);
        }

        [Fact]
        public void PlusAndMinusChangeTheScore()
        {
            Start();
            // Two pluses and one minus leave Blue at 2 - 1 = 1, and Red's single plus gives 1.
            Tap("BluePlus", "BluePlus", "BlueMinus", "RedPlus");
            Assert.Equal("1", Text("BlueScore"));
            Assert.Equal("1", Text("RedScore"));
        }

        [Fact]
        public void AdvantagesAreGreenAboveZero()
        {
            Start();
            // Two blue plus taps and one minus leave 1, and Red gets 1; both are above zero, so
            // both labels must be green.
            Tap("bluePlusAdv", "bluePlusAdv", "blueMinuAdv", "RedPlusAdv");
            Assert.Equal("1", Text("BlueAdvantage"));
            Assert.Equal(Green, Color("BlueAdvantage"));
            Assert.Equal(Green, Color("RedAdvantage"));
            Tap("blueMinuAdv");
            Assert.Equal("0", Text("BlueAdvantage"));
            Assert.Equal(White, Color("BlueAdvantage"));
        }

        [Fact]
        public void PenaltiesCountBelowZeroInYellow()
        {
            Start();
            // Penalties count downward: two plus taps give -2, the minus takes one back to -1, and
            // Red's single plus gives -1.
            Tap("bluePlusPen", "bluePlusPen", "blueMinuPen", "RedPlusPen");
            Assert.Equal("-1", Text("BluePenalty"));
            Assert.Equal(Yellow, Color("BluePenalty"));
            Assert.Equal("-1", Text("RedPenalty"));
            Tap("blueMinuPen");
            Assert.Equal("0", Text("BluePenalty"));
            Assert.Equal(White, Color("BluePenalty"));
        }

        [Fact]
        public void MinusAtZeroStaysAtZero()
        {
            Start();
            // Each minus is tried at zero. BlueMinus and RedMinuAdv start there, and the red
            // penalty goes -1, then 0, then stays at 0 on the second minus.
            Tap("BlueMinus", "RedMinuAdv", "RedPlusPen", "RedMinuPen", "RedMinuPen");
            Assert.Equal("0", Text("BlueScore"));
            Assert.Equal("0", Text("RedAdvantage"));
            Assert.Equal(White, Color("RedAdvantage"));
            Assert.Equal("0", Text("RedPenalty"));
            Assert.Equal(White, Color("RedPenalty"));
        }

        [Fact]
        public void SettingsWritesTheNamesAndTime()
        {
            Start();
            Tap("btnSetup");
            Assert.Equal(new[] { "Competitor Blue", "Competitor Red", "5", "00" },
                new[] { "entryFirst", "entryTwo", "Mins", "Secs" }.Select(name => Read(() => View<Entry>(name).Text)));
            Type("entryFirst", "Ana");
            Type("Mins", "0");
            Type("Secs", "2");
            Tap("Okay");
            Assert.Equal("MainPage", Read(() => Platform.CurrentPage.GetType().Name));
            Assert.Equal("Ana", Text("BlueName"));
            Assert.Equal("0:02", Text("lblTimer"));
        }

        [Fact]
        public void SettingsRefusesAnEmptyTimeAndClosesUnchanged()
        {
            Start();
            Tap("btnSetup");
            Type("Mins", "");
            Tap("Okay");
            // The empty minutes field raises this alert and keeps Settings open instead of
            // returning to MainPage.
            Assert.Equal("Not a valid time input", Alert());
            Assert.Equal("Settings", Read(() => Platform.CurrentPage.GetType().Name));
            // OK is one of the alert's button texts. Platform.Tap answers the alert and removes
            // it, so the next Okay tap reaches the page again.
            Tap("OK");
            Type("Mins", "5");
            Tap("Okay");
            Assert.Equal("MainPage", Read(() => Platform.CurrentPage.GetType().Name));
            // Typing 5 back restores the time Settings opened with, so the match must not be
            // marked as edited.
            Assert.False(App.matchState.Edited);
        }

        [Theory]
        [InlineData(1080, 1920, 12)]
        [InlineData(1920, 1080, 17)] // landscape: the main page is wider than tall
        public void SettingsFontsFollowTheOrientation(int widthPixels, int heightPixels, double share)
        {
            Start(widthPixels, heightPixels);
            Tap("btnSetup");
            // The label font is the truncated dp width divided by a share that depends on
            // orientation. Portrait: (int)(1080 / 2.625) = 411, and / 12 = 34.25. Landscape:
            // (int)(1920 / 2.625) = 731, and / 17 = 43.0. Both are checked to three decimals.
            Assert.Equal((int)(widthPixels / 2.625) / share, Read(() => View<Label>("lblTime").FontSize), 3);
        }

        [Fact]
        public void ClockCountsDownPausesAndEnds()
        {
            Start();
            Setup("0", "2");
            Tap("MainButton");
            Assert.False(Read(() => View<Image>("btnSetup").IsVisible));
            Assert.True(Read(() => View<Image>("btnPause").IsVisible));
            // On a two-second clock, the label reaches 0:01 about a second after the start.
            WaitFor(() => Text("lblTimer") == "0:01");
            Tap("btnPause");
            Assert.Equal("play.png", Image("btnPause"));
            // If the clock kept running during this 1.5 s pause, 0:01 would reach 0:00, so the
            // unchanged label shows the pause holds.
            Thread.Sleep(1500);
            Assert.Equal("0:01", Text("lblTimer"));
            Tap("btnPause");
            Assert.Equal("pause.png", Image("btnPause"));
            // Once resumed, the last second runs out and the end alert appears, with the label
            // left at 0:00.
            WaitFor(() => Alert() != null);
            Assert.Equal("0:00", Text("lblTimer"));
        }

        [Fact]
        public void FinishWhilePausedStillEndsTheMatch()
        {
            Start();
            // This starts, pauses, then presses MainButton while paused; the match must still end
            // with an alert, and the button must turn to Reset.
            Tap("MainButton", "btnPause", "MainButton");
            WaitFor(() => Alert() != null);
            Assert.Equal("Reset", Read(() => View<Button>("MainButton").Text));
        }

        [Fact]
        public void MatchEndSoundsTheAlarmUntilTheAlertIsAnswered()
        {
            Start();
            // WaitFor gives up after 5 s, so the alert must come from this second press, not from
            // the 5:00 clock.
            Tap("MainButton", "MainButton");
            WaitFor(() => Alert() != null);
            Assert.Equal("The match has ended", Alert());
            // MediaPlayer.Last is the most recently created player, so this checks that the alarm
            // asset was loaded and is playing while the alert is open.
            Assert.Equal("alarm.mp3", MediaPlayer.Last.DataSource);
            Assert.True(MediaPlayer.Last.IsPlaying);
            Assert.False(Read(() => View<Button>("RedPlusPen").IsEnabled));
            Assert.Equal(Xamarin.Forms.Color.Gray, Color("lblPenRed"));
            Assert.Equal("Reset", Read(() => View<Button>("MainButton").Text));
            // Answering Ok must both re-enable the main button and stop the alarm.
            Tap("Ok");
            Assert.True(Read(() => View<Button>("MainButton").IsEnabled));
            Assert.False(MediaPlayer.Last.IsPlaying);
        }

        [Fact]
        public void ResetReturnsToTheDefaultsOrTheEditedMatch()
        {
            Start();
            Tap("BluePlus", "MainButton");
            // Waiting for 4:59 shows the clock really ran with the blue point on the board before
            // the reset clears both.
            WaitFor(() => Text("lblTimer") == "4:59");
            EndAndReset();
            Assert.Equal("5:00", Text("lblTimer"));
            Assert.Equal("Competitor Blue", Text("BlueName"));
            Assert.Equal("0", Text("BlueScore"));
            Assert.True(Read(() => View<Button>("RedPlusPen").IsEnabled));
            Assert.Equal(White, Color("lblPenRed"));

            // After Settings stores 0:02 and Ana, reset must return to those edited values instead
            // of the defaults, while still zeroing the score.
            Setup("0", "2", "Ana");
            Tap("BluePlus", "MainButton");
            EndAndReset();
            Assert.Equal("0:02", Text("lblTimer"));
            Assert.Equal("Ana", Text("BlueName"));
            Assert.Equal("0", Text("BlueScore"));
            Assert.Equal("Start", Read(() => View<Button>("MainButton").Text));
        }

        static void EndAndReset()
        {
            // If the clock has already run out and raised its alert, Platform.Tap swallows this
            // press, so WaitFor finds an alert either way. Ok then answers the alert, and the last
            // MainButton press is the reset.
            Tap("MainButton");
            WaitFor(() => Alert() != null);
            Tap("Ok", "MainButton");
        }

        [Fact]
        public void EveryButtonIsCompactAndTransparent()
        {
            Start();
            Tap("btnSetup");
            // After btnSetup, Settings is the current page while MainPage stays Application's main
            // page, so this gathers the buttons of both pages.
            var buttons = Read(() => new[] { Application.Current.MainPage, Platform.CurrentPage }
                .SelectMany(page => ((IElementController)page).Descendants().OfType<Button>()).ToList());
            Assert.Equal(13 + 1, buttons.Count);
            foreach (var button in buttons)
            {
                // The cast requires every button to use the app's ZeroPaddingRenderer. The stub's
                // plain ButtonRenderer would give padding of 32,24,32,24 and an opaque grey
                // background, which the next two asserts reject.
                var control = ((ZeroPaddingRenderer)Platform.GetRenderer(button)).Control;
                Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { control.PaddingLeft, control.PaddingTop, control.PaddingRight, control.PaddingBottom });
                Assert.Equal(Android.Graphics.Color.Transparent, ((ColorDrawable)control.Background).Color);
            }
        }
    }
}
