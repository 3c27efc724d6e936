/*
 * Keeps match-wide state in static fields shared by every page, and on startup builds one MainPage
 * that serves as both the root page and a static field.
 */
using BJJScore.Models;
using BJJScore.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BJJScore
{
    public partial class App : Application
    {
        /// <summary>
        /// These default to 0 until assigned; GetWidth and GetHeight return them widened to double.
        /// </summary>
        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }
        public static MainPage mainPage;

        public static Competitor red = new Competitor();
        public static Competitor blue = new Competitor();
        public static CountDown countDown = new CountDown();

        public static MatchState matchState = new MatchState();

        public App()
        {
            InitializeComponent();

            mainPage = new MainPage();
            MainPage = mainPage;
        }

        public static double GetWidth() { return ScreenWidth; }
        public static double GetHeight() { return ScreenHeight; }
    }
}
