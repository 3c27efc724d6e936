// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, the activity that loads the app, the
// Button renderer, ExportRenderer, and what the Android platform does for a page (the main thread
// with its timer, alerts, modal pages, layout to the screen size, a renderer for each element).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        /// <summary>
        /// Both arguments are ignored here and only services are registered, whereas the
        /// Xamarin.Forms Init uses the activity as the app's Android context.
        /// </summary>
        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// System resources come back as an empty dictionary here, unlike Xamarin.Forms on
            /// Android, which supplies its device styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Launcher.IsMainThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// The theme is always Unspecified here, whereas Android reports the device's light or
            /// dark mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

            public void BeginInvokeOnMainThread(Action action) => Launcher.Post(action);

            /// <summary>Calls back on the main thread once per interval while the callback returns true.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                int generation = Launcher.Generation;
                Task.Delay(interval).ContinueWith(_ => Launcher.Post(() =>
                {
                    if (generation == Launcher.Generation && callback()) StartTimer(interval, callback);
                }));
            }

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            /// <summary>
            /// Every named size is 14 here, while Android gives each NamedSize its own size.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// Every native size is zero here, whereas Android measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        protected void LoadApplication(Application application) => Platform.Load(application);
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class ButtonRenderer : IVisualElementRenderer
    {
        public Button Element { get; private set; }
        public AButton Control { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => Control;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (Button)element;
            OnElementChanged(new ElementChangedEventArgs<Button>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            // Only the native button is created here, whereas the Xamarin.Forms renderer also
            // copies the element's text, colour and font onto it.
            if (e.NewElement != null && Control == null) Control = new AButton();
        }
    }

    /// <summary>
    /// Shows the app's pages on the screen and carries the user's taps and typing to them; answers
    /// the alerts that the pages raise.
    /// </summary>
    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        public static Page CurrentPage { get; private set; }

        /// <summary>The alerts on the screen, held until the user answers them.</summary>
        public static List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        static Platform() => MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName, (page, alert) => Alerts.Add(alert));

        public static IVisualElementRenderer GetRenderer(VisualElement element) => renderers.TryGetValue(element, out var renderer) ? renderer : null;

        internal static void Load(Application application)
        {
            Alerts.Clear();
            application.ModalPushed += (sender, e) => Show(e.Modal);
            application.ModalPopped += (sender, e) => Show(application.MainPage.Navigation.ModalStack.LastOrDefault() ?? application.MainPage);
            Show(application.MainPage);
        }

        static void Show(Page page)
        {
            foreach (var element in Enumerable.Prepend(((IElementController)page).Descendants(), page).OfType<VisualElement>())
            {
                element.IsPlatformEnabled = true;
                if (GetRenderer(element) != null) continue;
                var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element);
                if (renderer == null) continue;
                renderer.SetElement(element);
                renderers.Add(element, renderer);
            }
            var metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            page.Layout(new Rectangle(0, 0, metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density));
            CurrentPage = page;
            page.SendAppearing();
        }

        /// <summary>
        /// Answers the alert with a button of that text; else taps the enabled, visible view of that
        /// name, unless an alert covers the page. False when the page has no such view.
        /// </summary>
        public static bool Tap(string name)
        {
            var alert = Alerts.FirstOrDefault(a => a.Accept == name || a.Cancel == name);
            if (alert != null)
            {
                Alerts.Remove(alert);
                alert.SetResult(alert.Accept == name);
                return true;
            }
            var view = CurrentPage.FindByName<View>(name);
            if (view == null) return false;
            if (Alerts.Count > 0 || !view.IsVisible || !view.IsEnabled) return true;
            (view as Button)?.SendClicked();
            foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                gesture.SendTapped(view);
            return true;
        }

        /// <summary>Types the text into the entry of that name. False when the page has no such entry.</summary>
        public static bool Type(string name, string text)
        {
            if (!(CurrentPage.FindByName<Entry>(name) is Entry entry)) return false;
            entry.Text = text;
            return true;
        }
    }
}
