// The stand-in phone. Android cannot run here, so this program plays it: it creates the launcher
// activity of the Android head and calls its OnCreate as Android does, shows the current page as
// text and takes the user's touches, one a line, from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Android.App;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Map = Xamarin.Forms.GoogleMaps.Map;

// Plays the phone at a text console: it starts the launcher activity with a null bundle, as
// Android does on a first launch, lists the current page's leaf views by number and turns each
// input line into a touch. Unlike Android's looper, work queued for the main thread runs only
// before each touch and each listing.
Type launcher = typeof(Spotter.Droid.MainActivity).Assembly.GetTypes()
    .First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
object activity = Activator.CreateInstance(launcher);
launcher.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { null });
Application app = Application.Current;
var navigation = (NavigationPage)app.MainPage;

List<View> views = Show();
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    try
    {
        // The main thread ran its queue while the user was about to touch.
        Forms.RunQueuedWork();
        if (!Touch(line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)))
        {
            Console.WriteLine("cannot read: " + line);
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("the app failed: " + (e.InnerException ?? e));
    }
    views = Show();
}
navigation.CurrentPage.SendDisappearing();
app.SendSleep();

bool Touch(string[] words)
{
    if (words.Length == 1 && words[0] == "back")
    {
        app.MainPage.SendBackButtonPressed();
        return true;
    }
    if (words.Length == 2 && words[0] == "wait" && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
    {
        // Sleeping here holds the main thread with its queue unrun, whereas Android's looper would
        // keep running queued work during the wait.
        Thread.Sleep(TimeSpan.FromSeconds(seconds));
        return true;
    }
    if (words.Length < 2 || !int.TryParse(words[1], out int number) || number < 1 || number > views.Count)
    {
        return false;
    }
    View view = views[number - 1];
    string argument = words.Length > 2 ? words[2] : "";
    switch (words[0], view)
    {
        case ("tap", Button button):
            button.SendClicked();
            return true;
        case ("tap", RadioButton radio):
            radio.IsChecked = true;
            return true;
        case ("tap", Map map):
            // A real map tap reports the touched point; here the tap lands on the centre of the
            // visible region, or at 0, 0 before the map is placed.
            map.SendMapClicked(map.VisibleRegion?.Center ?? new Position());
            return true;
        case ("hold", _) when view.GetValue(TouchEffect.LongPressCommandProperty) is ICommand command:
            command.Execute(null);
            return true;
        case ("type", Editor editor):
            editor.Text = argument;
            editor.SendCompleted();
            return true;
        case ("pick", Picker picker) when int.TryParse(argument, out int item) && item >= 0 && item < picker.Items.Count:
            picker.SelectedIndex = item;
            return true;
        case ("pin", Map map) when int.TryParse(argument, out int pin) && pin >= 1 && pin <= map.Pins.Count:
            map.SendPinClicked(map.Pins[pin - 1]);
            return true;
        case ("rotate", Map map) when map.CameraPosition != null && double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out double bearing):
            CameraPosition camera = map.CameraPosition;
            map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(camera.Target, camera.Zoom, bearing, camera.Tilt)));
            return true;
        default:
            return false;
    }
}

List<View> Show()
{
    Forms.RunQueuedWork();
    Page page = navigation.CurrentPage;
    var found = new List<View>();
    Walk(page is ContentPage content ? content.Content : null, found);
    Console.WriteLine($"== {page.GetType().Name} ==");
    for (int i = 0; i < found.Count; i++)
    {
        string text = Describe(found[i]) + (found[i].IsEnabled ? "" : " (disabled)");
        Console.WriteLine($"{i + 1,3} " + text.Replace("\n", "\n      "));
    }
    return found;
}

void Walk(View view, List<View> found)
{
    if (view is Layout layout && view is not TemplatedView)
    {
        foreach (View child in ((ILayoutController)layout).Children.OfType<View>())
        {
            Walk(child, found);
        }
    }
    else if (view != null)
    {
        found.Add(view);
    }
}

string Describe(View view)
{
    switch (view)
    {
        case Button button:
            return $"Button [{button.Text}]";
        case Label label:
            return $"Label \"{label.Text}\"";
        case Editor editor:
            return $"Editor \"{editor.Text}\"";
        case Picker picker:
            return $"Picker \"{picker.SelectedItem}\"";
        case RadioButton radio:
            return "RadioButton " + (radio.IsChecked ? "(x)" : "( )");
        case Image image:
            return "Image " + DescribeImage(image.Source);
        case Map map:
            string camera = map.VisibleRegion == null
                ? "not placed yet"
                : $"centre {map.VisibleRegion.Center.Latitude:F6}, {map.VisibleRegion.Center.Longitude:F6} radius {map.VisibleRegion.Radius.Meters:F0} m bearing {map.CameraPosition.Bearing}°";
            var lines = new List<string> { "Map " + camera };
            lines.AddRange(map.Pins.Select((pin, i) => $"pin {i + 1} \"{pin.Label}\" {pin.Icon?.BundleName} {pin.Position.Latitude:F6}, {pin.Position.Longitude:F6}"));
            lines.AddRange(map.Circles.Select(circle => $"circle radius {circle.Radius.Meters:F1} m"));
            return string.Join("\n", lines);
        default:
            return view.GetType().Name;
    }
}

// An image from an embedded resource keeps its name only in the closures that load it.
string DescribeImage(ImageSource source)
{
    if (source is not StreamImageSource stream)
    {
        return source?.ToString() ?? "none";
    }
    string name = FindName(stream.Stream.Target, 3);
    using System.IO.Stream data = stream.Stream(CancellationToken.None).Result;
    return data == null ? $"{name} missing" : $"{name} {data.Length} bytes";
}

string FindName(object closure, int depth)
{
    if (closure == null || depth == 0)
    {
        return null;
    }
    foreach (FieldInfo field in closure.GetType().GetFields())
    {
        object value = field.GetValue(closure);
        string name = value as string ?? FindName((value as Delegate)?.Target, depth - 1);
        if (name != null)
        {
            return name;
        }
    }
    return null;
}
