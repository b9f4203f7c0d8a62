using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Spotter.Droid;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

// The app lives in static state (Application.Current, Device.PlatformServices, Preferences).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Spotter.Tests;

/// <summary>
/// Starts the app as Android does, through MainActivity.OnCreate, and touches its views as a user would.
/// </summary>
internal static class Phone
{
    public static Page Current => ((NavigationPage)Application.Current.MainPage).CurrentPage;

    /// <summary>Starts the app with a saved position and entry mode and nothing else saved.</summary>
    public static MainPage Start(string latitude = "0", string longitude = "0", string selectMode = "0")
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        foreach ((string key, string value) in new[] { ("latitude", latitude), ("longitude", longitude), ("radiusmap", "500"), ("bearing", "0"), ("zoom", "0"), ("magerr", "0"), ("selectmode", selectMode) })
        {
            Preferences.Set(key, value);
        }
        return Restart();
    }

    /// <summary>Starts the app on what it saved.</summary>
    public static MainPage Restart()
    {
        typeof(MainActivity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new MainActivity(), new object[] { null });
        return (MainPage)Current;
    }

    public static T Get<T>(Page page, string name)
    {
        return (T)page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(page);
    }

    public static string Text(Page page, string name) => Get<Label>(page, name).Text;

    public static Map Map(Page page) => Get<Map>(page, "mapView");

    public static void Tap(Page page, string name) => Get<Button>(page, name).SendClicked();

    public static void Hold(Page page, string name)
    {
        ((ICommand)Get<View>(page, name).GetValue(TouchEffect.LongPressCommandProperty)).Execute(null);
    }

    /// <summary>Types into an editor and presses the keyboard's Done.</summary>
    public static void Type(Page page, string name, string text)
    {
        Editor editor = Get<Editor>(page, name);
        editor.Text = text;
        editor.SendCompleted();
    }

    public static LocatPage OpenLocation(MainPage page)
    {
        Hold(page, "label_coord");
        return (LocatPage)Current;
    }

    /// <summary>Moves the map's centre, and turns it if asked, through the location page, degrees mode: "55 45 0", "37 37 0".</summary>
    public static void MoveTo(MainPage page, string latitude, string longitude, string azimuth = null)
    {
        LocatPage locat = OpenLocation(page);
        if (azimuth != null)
        {
            Type(locat, "editor_azim", azimuth);
        }
        string[] lat = latitude.Split(' '), lon = longitude.Split(' ');
        Type(locat, "editor_deg_lat", lat[0]);
        Type(locat, "editor_min_lat", lat[1]);
        Type(locat, "editor_sec_lat", lat[2]);
        Type(locat, "editor_deg_lon", lon[0]);
        Type(locat, "editor_min_lon", lon[1]);
        Type(locat, "editor_sec_lon", lon[2]);
        Tap(locat, "btn_pos");
    }

    /// <summary>Sets the selected gun's flight time on the gun settings page.</summary>
    public static void SetFlightTime(MainPage page, string seconds)
    {
        Hold(page, "label_sup");
        Page settings = Current;
        Type(settings, "editor_fly_time", seconds);
        Tap(settings, "btn_gun_set");
    }

    /// <summary>Lets time pass; the main thread then runs what other threads queued for it.</summary>
    public static void Wait(double seconds)
    {
        Thread.Sleep(TimeSpan.FromSeconds(seconds));
        Forms.RunQueuedWork();
    }

    /// <summary>Metres between a position and a point given in degrees.</summary>
    public static double Metres(Position position, double latitude, double longitude)
    {
        double north = (position.Latitude - latitude) * 111320;
        double east = (position.Longitude - longitude) * 111320 * Math.Cos(latitude * Math.PI / 180);
        return Math.Sqrt(north * north + east * east);
    }
}
