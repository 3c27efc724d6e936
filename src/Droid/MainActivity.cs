/*
 * Starts the app on Android. After initializing Xamarin.Forms, it stores the screen size in
 * density-independent pixels on App before creating App, so the values are already set when App
 * builds its pages. For example, 1080 px / 2.625 = 411.43, which the int cast truncates to 411.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace BJJScore.Droid
{
    [Activity(Label = "BJJScore", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // The pages size every font as a share of the screen, in dp.
            var metrics = Resources.DisplayMetrics;
            App.ScreenWidth = (int)(metrics.WidthPixels / metrics.Density);
            App.ScreenHeight = (int)(metrics.HeightPixels / metrics.Density);

            LoadApplication(new App());
        }
    }
}
