/*
 * Modal page for editing the match clock length and both competitors' names. The constructor sizes
 * fonts from App.GetWidth, fills the fields from the shared App.countDown, App.blue and App.red,
 * and wires the Okay button. On Okay, the time is validated first. The shared state is overwritten
 * only if some value differs from it; in that case App.matchState.Edited is set and UpdateValues
 * is raised so the subscriber can refresh. The page then pops itself off the modal stack.
 */
using System;
using Xamarin.Forms;
using BJJScore.Models;
using Xamarin.Forms.Xaml;

namespace BJJScore.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        public event EventHandler UpdateValues;
        public Settings()
        {
            InitializeComponent();
            // Wider than tall is treated as landscape and gets smaller scale divisors; a width of
            // 680 gives text size 40 and entry size about 30.9.
            if (Application.Current.MainPage.Width > Application.Current.MainPage.Height)
            {
                double textScale = App.GetWidth() / 17;
                double entryScale = App.GetWidth() / 22;
                lblTime.FontSize = textScale;
                lblFirst.FontSize = textScale;
                lblSecond.FontSize = textScale;
                lblSettings.FontSize = textScale;
                entryFirst.FontSize = entryScale;
                entryTwo.FontSize =  entryScale;
                Mins.FontSize = entryScale;
                Secs.FontSize = entryScale;
                //Size the cells so they fit.
                Mins.HeightRequest = textScale;
                Secs.HeightRequest = textScale;
                entryTwo.HeightRequest = textScale;
                entryFirst.HeightRequest = textScale;
            }
            else
            {
                double textScale = App.GetWidth() / 12;
                double entryScale = App.GetWidth() / 13;
                lblTime.FontSize = textScale;
                lblFirst.FontSize = textScale;
                lblSecond.FontSize = textScale;
                // The portrait title divides by 10 rather than 12, so it is larger than the other
                // labels.
                lblSettings.FontSize = App.GetWidth() / 10;
                entryFirst.FontSize = entryScale;
                entryTwo.FontSize =  entryScale;
                Mins.FontSize = entryScale;
                Secs.FontSize = entryScale;
            }
            lblFirst.Text = "First Competitor";
            lblSettings.Text = "Settings";
            lblTime.Text = "Time (m:ss)";
            lblSecond.Text = "Second Competitor";

            Okay.IsVisible = true;
            Mins.Text = App.countDown.minutes.ToString("0");
            // Seconds are padded to two digits, so 5 shows as 05, while minutes have no padding.
            Secs.Text = App.countDown.seconds.ToString("00");
            entryFirst.Text = App.blue.Name;
            entryTwo.Text = App.red.Name;
            Okay.Clicked += (sender, e) =>
            {
                if (!CheckTimeIsValid())
                {
                    DisplayAlert("Not a valid time input", "", "OK");
                    return;
                }
                // The Convert calls cannot meet a bad string here because CheckTimeIsValid has
                // already parsed both fields; if nothing changed, the shared state and the Edited
                // flag stay untouched.
                if (Convert.ToInt32(Mins.Text) != App.countDown.minutes || Convert.ToInt32(Secs.Text) != App.countDown.seconds || App.red.Name != entryTwo.Text || App.blue.Name != entryFirst.Text)
                {
                    App.countDown.minutes = Convert.ToInt32(Mins.Text);
                    App.countDown.seconds = Convert.ToInt32(Secs.Text);
                    App.red.Name = entryTwo.Text;
                    App.blue.Name = entryFirst.Text;
                    App.matchState.Edited = true;
                    UpdateValues(this, EventArgs.Empty);
                }
                // The page closes after every valid Okay, whether or not any value changed.
                Navigation.PopModalAsync();
            };
        }

        bool CheckTimeIsValid()
        {
            // Both fields must parse as integers of zero or more; an empty field fails the parse
            // and shows the alert. Seconds of 60 and above get through: MainPage's ValideTime
            // turns them into a minute.
            if (!Int32.TryParse(Mins.Text, out int m) || !Int32.TryParse(Secs.Text, out int n) || m < 0 || n < 0)
            {
                return false;
            }
            return true;
        }

        protected override void OnAppearing()
        {

        }
    }
}
