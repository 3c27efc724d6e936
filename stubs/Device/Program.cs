// Stand-in for the phone: launches the app's launcher activity on stubs/Android, shows the current
// page as text, and delivers the user's taps and typing, read from standard input.
// Usage: dotnet run --project stubs/Device [WIDTHxHEIGHT in pixels]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Media;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

var size = args.Length > 0 ? args[0].Split('x').Select(int.Parse).ToArray() : new[] { 1080, 1920 };
var launcher = Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(Assembly.LoadFrom)
    .SelectMany(assembly => assembly.GetTypes())
    .First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

Page page = null;
var shown = new Dictionary<object, string> { ["audio"] = "audio: stopped" };

Launcher.Idle = Show;
// Density is never taken from the arguments, so every run uses Launcher.Start's default of 2.625;
// a 1080x1920 screen lays out at about 411 by 731 dp.
Launcher.Start(launcher, size[0], size[1]);
string command;
while ((command = Console.ReadLine()) != null)
{
    var words = command.Split(' ', 3);
    if (words.Length < 2) continue;
    Launcher.Run(() =>
    {
        bool found = words[0] == "tap" ? Platform.Tap(words[1])
            : words[0] != "type" || Platform.Type(words[1], words.Length > 2 ? words[2] : "");
        if (!found) Console.WriteLine("no view " + words[1]);
    });
    Launcher.Run(Show);
}

// Prints the page when it opens, and after that only the lines that changed.
void Show()
{
    if (Platform.CurrentPage != page)
    {
        page = Platform.CurrentPage;
        Console.WriteLine("page: " + page.GetType().Name);
        foreach (var view in shown.Keys.OfType<Element>().ToList()) shown.Remove(view);
    }
    var lines = Named(page).Select(view => (key: (object)view, line: $"{view.StyleId}: {Describe(view)}".TrimEnd()))
        .Concat(Platform.Alerts.Select(alert => (key: (object)alert, line: $"alert: \"{alert.Title}\" \"{alert.Message}\""
            + (alert.Accept == null ? "" : $" [{alert.Accept}]") + $" [{alert.Cancel}]")))
        .Append(("audio", MediaPlayer.Last is { IsPlaying: true } player ? "audio: playing " + player.DataSource : "audio: stopped"));
    foreach (var (key, line) in lines)
    {
        if (shown.TryGetValue(key, out var old) && old == line) continue;
        shown[key] = line;
        Console.WriteLine(line);
    }
}

// The views that have an x:Name, in the page's order.
static IEnumerable<VisualElement> Named(Element parent) => ((IElementController)parent).LogicalChildren
    .SelectMany(child => Named(child).Prepend(child as VisualElement))
    .Where(view => view?.StyleId != null);

static string Describe(VisualElement view)
{
    string hidden = view.IsVisible ? "" : " hidden";
    string flags = (view.IsEnabled ? "" : " disabled") + hidden;
    switch (view)
    {
        case Image image:
            var file = ((FileImageSource)image.Source).File;
            bool exists = File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", file));
            return $"image={file}{hidden}" + (exists ? "" : " missing");
        case Button button:
            var control = ((ButtonRenderer)Platform.GetRenderer(button)).Control;
            return Text(button.Text, button.TextColor, button.FontSize) + flags
                + $" padding={control.PaddingLeft},{control.PaddingTop},{control.PaddingRight},{control.PaddingBottom} background={control.Background}";
        case Label label:
            return Text(label.Text, label.TextColor, label.FontSize) + flags;
        case Entry entry:
            return Text(entry.Text, entry.TextColor, entry.FontSize) + flags;
        default:
            return flags.TrimStart();
    }
}

static string Text(string text, Color color, double size) =>
    $"\"{text}\" color={(color.IsDefault ? "default" : color.ToHex())} size={size.ToString("0.0", CultureInfo.InvariantCulture)}";
