// Stand-in for Xamarin.Forms.GoogleMaps, which NuGet does not serve here and whose native
// renderer, Google's map SDK, cannot run here. The Map keeps the camera state that the renderer
// would report; the stand-in device raises the taps.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xamarin.Forms.GoogleMaps;

public enum MapType
{
    Street,
    Satellite,
    Hybrid,
    None
}

public enum PinType
{
    Generic,
    Place,
    SavedPin,
    SearchResult
}

public struct Position
{
    public Position(double latitude, double longitude)
    {
        Latitude = latitude;
        Longitude = longitude;
    }

    public double Latitude { get; }

    public double Longitude { get; }
}

public struct Distance
{
    public Distance(double meters)
    {
        Meters = meters;
    }

    public double Meters { get; }

    public double Kilometers => Meters / 1000;

    public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
}

public sealed class MapSpan
{
    public MapSpan(Position center, Distance radius)
    {
        Center = center;
        Radius = radius;
    }

    public Position Center { get; }

    public Distance Radius { get; }

    public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
}

public sealed class CameraPosition
{
    public CameraPosition(Position target, double zoom, double bearing, double tilt)
    {
        Target = target;
        Zoom = zoom;
        Bearing = bearing;
        Tilt = tilt;
    }

    public Position Target { get; }

    public double Zoom { get; }

    public double Bearing { get; }

    public double Tilt { get; }
}

public sealed class CameraUpdate
{
    internal CameraUpdate(CameraPosition cameraPosition)
    {
        CameraPosition = cameraPosition;
    }

    internal CameraPosition CameraPosition { get; }
}

public static class CameraUpdateFactory
{
    public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(cameraPosition);
}

public sealed class BitmapDescriptor
{
    internal BitmapDescriptor(string bundleName)
    {
        BundleName = bundleName;
    }

    /// <summary>Name of the image in the platform's resources (an Android drawable).</summary>
    public string BundleName { get; }
}

public static class BitmapDescriptorFactory
{
    public static BitmapDescriptor FromBundle(string bundleName) => new BitmapDescriptor(bundleName);
}

public class Pin
{
    public string Label { get; set; }

    public string Address { get; set; }

    public Position Position { get; set; }

    public BitmapDescriptor Icon { get; set; }

    public PinType Type { get; set; }

    public Point Anchor { get; set; }

    public bool IsVisible { get; set; }

    public int ZIndex { get; set; }
}

public class Circle
{
    public Position Center { get; set; }

    public Distance Radius { get; set; }

    public Color StrokeColor { get; set; }

    public float StrokeWidth { get; set; }

    public Color FillColor { get; set; }
}

public sealed class MapClickedEventArgs : EventArgs
{
    internal MapClickedEventArgs(Position point)
    {
        Point = point;
    }

    public Position Point { get; }
}

public sealed class PinClickedEventArgs : EventArgs
{
    internal PinClickedEventArgs(Pin pin)
    {
        Pin = pin;
    }

    public Pin Pin { get; }
}

public class Map : View
{
    /// <summary>Metres spanned by one 256-point tile at zoom 0: the equator's length.</summary>
    private const double EarthCircumference = 40075016.686;

    public MapType MapType { get; set; }

    public bool HasScrollEnabled { get; set; } = true;

    public DataTemplate ItemTemplate { get; set; }

    public IList<Pin> Pins { get; } = new List<Pin>();

    public IList<Circle> Circles { get; } = new List<Circle>();

    /// <summary>What the map shows; null until the camera first moves.</summary>
    public MapSpan VisibleRegion { get; private set; }

    /// <summary>Where the camera looks from; null until the camera first moves.</summary>
    public CameraPosition CameraPosition { get; private set; }

    public event EventHandler<MapClickedEventArgs> MapClicked;

    public event EventHandler<PinClickedEventArgs> PinClicked;

    /// <summary>Moves the camera at once onto the region, keeping the bearing and tilt.</summary>
    public void MoveToRegion(MapSpan mapSpan, bool animate = true)
    {
        double zoom = Math.Log(EarthCircumference / 2 / mapSpan.Radius.Meters, 2);
        MoveCamera(mapSpan, new CameraPosition(mapSpan.Center, zoom, CameraPosition?.Bearing ?? 0, CameraPosition?.Tilt ?? 0));
    }

    /// <summary>Moves the camera at once to the target, zoom and bearing of the update.</summary>
    public void AnimateCamera(CameraUpdate cameraUpdate)
    {
        CameraPosition camera = cameraUpdate.CameraPosition;
        var radius = new Distance(EarthCircumference / 2 / Math.Pow(2, camera.Zoom));
        MoveCamera(MapSpan.FromCenterAndRadius(camera.Target, radius), camera);
    }

    public void AnimateCamera(CameraUpdate cameraUpdate, TimeSpan duration)
    {
        AnimateCamera(cameraUpdate);
    }

    /// <summary>Raised by the platform when the user taps the map.</summary>
    public void SendMapClicked(Position point)
    {
        MapClicked?.Invoke(this, new MapClickedEventArgs(point));
    }

    /// <summary>Raised by the platform when the user taps a pin.</summary>
    public void SendPinClicked(Pin pin)
    {
        PinClicked?.Invoke(this, new PinClickedEventArgs(pin));
    }

    // Both values change before either change is reported, as the renderer reports one camera
    // move: a PropertyChanged handler never sees a region without its camera.
    private void MoveCamera(MapSpan region, CameraPosition camera)
    {
        OnPropertyChanging(nameof(VisibleRegion));
        VisibleRegion = region;
        OnPropertyChanging(nameof(CameraPosition));
        CameraPosition = camera;
        OnPropertyChanged(nameof(VisibleRegion));
        OnPropertyChanged(nameof(CameraPosition));
    }
}
