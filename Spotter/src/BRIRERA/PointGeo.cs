namespace BRIRERA;

/// <summary>
/// Geodetic point: latitude and longitude in radians, height in metres
/// </summary>
public class PointGeo
{
    /// <summary>
    /// Latitude in radians, north positive
    /// </summary>
    public double Latitude { get; }

    /// <summary>
    /// Longitude in radians, east positive
    /// </summary>
    public double Longitude { get; }

    /// <summary>
    /// Height above the ellipsoid in metres
    /// </summary>
    public double Height { get; }

    /// <summary>
    /// PointGeo class constructor. Makes a point from the given values
    /// </summary>
    /// <param name="latitude">Latitude in radians</param>
    /// <param name="longitude">Longitude in radians</param>
    /// <param name="height">Height in metres</param>
    public PointGeo(double latitude, double longitude, double height)
    {
        Latitude = latitude;
        Longitude = longitude;
        Height = height;
    }
}
