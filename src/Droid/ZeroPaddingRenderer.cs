/*
 * Registers a renderer for Xamarin.Forms Button on Android that removes the native button's
 * padding and makes its background transparent.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

using BJJScore;
using BJJScore.Droid;

[assembly: ExportRenderer(typeof(Button), typeof(ZeroPaddingRenderer))]
namespace BJJScore.Droid
{
    public class ZeroPaddingRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            // Runs after base.OnElementChanged so that the native button it sets up gets zero
            // padding and a transparent background.
            Control?.SetPadding(0, 0, 0, 0);
            Control?.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }

    }
}
