using System;
using System.Globalization;
namespace BRIRERA;

/// <summary>
/// Navigation on the earth: earth-centred, earth-fixed vectors in metres (WGS-84), courses, the Coriolis
/// correction, datum changes and the Gauss-Krüger grid of SK-42. Angles are in radians unless said.
/// </summary>
public static class Navigate
{
    /// <summary>
    /// WGS-84 semi-major axis in metres
    /// </summary>
    private const double WgsA = 6378137.0;

    /// <summary>
    /// WGS-84 flattening
    /// </summary>
    private const double WgsF = 1 / 298.257223563;

    /// <summary>
    /// WGS-84 first eccentricity squared
    /// </summary>
    private const double WgsE2 = WgsF * (2 - WgsF);

    /// <summary>
    /// Angular velocity of the earth's rotation in rad/s
    /// </summary>
    private const double EarthRate = 7.292115e-5;

    /// <summary>
    /// Krasovsky 1940 semi-major axis in metres
    /// </summary>
    private const double KrsA = 6378245.0;

    /// <summary>
    /// Krasovsky 1940 flattening
    /// </summary>
    private const double KrsF = 1 / 298.3;

    /// <summary>
    /// Krasovsky 1940 first eccentricity
    /// </summary>
    private static readonly double KrsE = Math.Sqrt(KrsF * (2 - KrsF));

    /// <summary>
    /// Third flattening n = f / (2 - f) of the Krasovsky 1940 ellipsoid
    /// </summary>
    private const double KrsN = KrsF / (2 - KrsF);

    /// <summary>
    /// Rectifying radius of the Krasovsky 1940 ellipsoid: a / (1 + n) · (1 + n²/4 + n⁴/64 + n⁶/256)
    /// </summary>
    private static readonly double KrsRect = KrsA / (1 + KrsN) * (1 + KrsN * KrsN / 4 + Math.Pow(KrsN, 4) / 64 + Math.Pow(KrsN, 6) / 256);

    /// <summary>
    /// Krüger series coefficients α1..α6 of the forward transverse Mercator (order n⁶)
    /// </summary>
    private static readonly double[] KrsAlpha = KrugerSeries(new double[,]
    {
        { 1.0 / 2, -2.0 / 3, 5.0 / 16, 41.0 / 180, -127.0 / 288, 7891.0 / 37800 },
        { 0, 13.0 / 48, -3.0 / 5, 557.0 / 1440, 281.0 / 630, -1983433.0 / 1935360 },
        { 0, 0, 61.0 / 240, -103.0 / 140, 15061.0 / 26880, 167603.0 / 181440 },
        { 0, 0, 0, 49561.0 / 161280, -179.0 / 168, 6601661.0 / 7257600 },
        { 0, 0, 0, 0, 34729.0 / 80640, -3418889.0 / 1995840 },
        { 0, 0, 0, 0, 0, 212378941.0 / 319334400 }
    });

    /// <summary>
    /// Krüger series coefficients β1..β6 of the inverse transverse Mercator (order n⁶)
    /// </summary>
    private static readonly double[] KrsBeta = KrugerSeries(new double[,]
    {
        { 1.0 / 2, -2.0 / 3, 37.0 / 96, -1.0 / 360, -81.0 / 512, 96199.0 / 604800 },
        { 0, 1.0 / 48, 1.0 / 15, -437.0 / 1440, 46.0 / 105, -1118711.0 / 3870720 },
        { 0, 0, 17.0 / 480, -37.0 / 840, -209.0 / 4480, 5569.0 / 90720 },
        { 0, 0, 0, 4397.0 / 161280, -11.0 / 504, -830251.0 / 7257600 },
        { 0, 0, 0, 0, 4583.0 / 161280, -108847.0 / 3991680 },
        { 0, 0, 0, 0, 0, 20648693.0 / 638668800 }
    });

    /// <summary>
    /// Converts geodetic coordinates on the WGS-84 ellipsoid to the earth-centred, earth-fixed vector
    /// </summary>
    /// <param name="latitude">Latitude in radians</param>
    /// <param name="longitude">Longitude in radians</param>
    /// <param name="height">Height above the ellipsoid in metres</param>
    /// <returns>The vector in metres</returns>
    public static Vect LatLngtoVect(double latitude, double longitude, double height)
    {
        double sinLat = Math.Sin(latitude);
        double cosLat = Math.Cos(latitude);

        // Radius of curvature in the prime vertical.
        double n = WgsA / Math.Sqrt(1 - WgsE2 * sinLat * sinLat);

        return new Vect((n + height) * cosLat * Math.Cos(longitude),
                        (n + height) * cosLat * Math.Sin(longitude),
                        (n * (1 - WgsE2) + height) * sinLat);
    }

    /// <summary>
    /// Distance between two points: the length of to - from
    /// </summary>
    /// <param name="from">First point</param>
    /// <param name="to">Second point</param>
    /// <returns>Distance in metres</returns>
    public static double Distance(Vect from, Vect to)
    {
        return (to - from).Module();
    }

    /// <summary>
    /// True azimuth of a point seen from another, clockwise from north, measured along the east and north
    /// directions of the ellipsoid at the first point
    /// </summary>
    /// <param name="from">Point of observation</param>
    /// <param name="to">Observed point</param>
    /// <returns>Azimuth in radians within [0, 2π)</returns>
    public static double Course(Vect from, Vect to)
    {
        double course = Heading(from, to);

        if (course < 0)
        {
            course += 2 * Math.PI;
        }

        // A tiny negative heading plus 2π can round up to 2π itself.
        if (course >= 2 * Math.PI)
        {
            course = 0;
        }

        return course;
    }

    /// <summary>
    /// The direction of Course as a signed angle: east positive, west negative
    /// </summary>
    /// <param name="from">Point of observation</param>
    /// <param name="to">Observed point</param>
    /// <returns>Azimuth in radians within (-π, π]</returns>
    public static double Heading(Vect from, Vect to)
    {
        PointGeo place = VecttoLatLng(from);
        double sinLat = Math.Sin(place.Latitude);
        double cosLat = Math.Cos(place.Latitude);
        double sinLon = Math.Sin(place.Longitude);
        double cosLon = Math.Cos(place.Longitude);

        // Unit vectors east and north of the ellipsoid at the point of observation.
        Vect east = new Vect(-sinLon, cosLon, 0);
        Vect north = new Vect(-sinLat * cosLon, -sinLat * sinLon, cosLat);

        Vect delta = to - from;
        double heading = Math.Atan2(delta * east, delta * north);

        if (heading <= -Math.PI)
        {
            heading = Math.PI;
        }

        return heading;
    }

    /// <summary>
    /// The point to aim at so that the earth's rotation during the flight brings the shell onto the aim:
    /// aim + flyTime · (Ω × (aim - gun)), Ω = (0, 0, 7.292115e-5) rad/s
    /// </summary>
    /// <param name="gun">Position of the gun</param>
    /// <param name="aim">Position of the aim</param>
    /// <param name="flyTime">Time of flight in seconds</param>
    /// <returns>The corrected point; flyTime 0 gives the aim itself</returns>
    public static Vect Koriolis(Vect gun, Vect aim, double flyTime)
    {
        Vect delta = aim - gun;

        // Ω × delta with Ω along the earth's axis.
        Vect drift = new Vect(-EarthRate * delta.Y, EarthRate * delta.X, 0);

        return aim + drift * flyTime;
    }

    /// <summary>
    /// Moves a geodetic point into another datum by the seven-parameter transform of the system:
    /// X' = (1 + Scale) · (ReferenceOrientation · X) + ReferenceLocation, both conversions on WGS-84
    /// </summary>
    /// <param name="point">Point in radians, radians and metres; it is not changed</param>
    /// <param name="system">The transform</param>
    /// <returns>A new point in radians, radians and metres</returns>
    public static PointGeo RebaseCoGSOFA(in PointGeo point, in WCS system)
    {
        Vect source = LatLngtoVect(point.Latitude, point.Longitude, point.Height);
        Vect target = (system.ReferenceOrientation * source) * (1 + system.Scale) + system.ReferenceLocation;

        return VecttoLatLng(target);
    }

    /// <summary>
    /// Converts geodetic coordinates of SK-42 to the Gauss-Krüger grid (transverse Mercator on the Krasovsky
    /// 1940 ellipsoid, 6° zones, scale 1 on the central meridian)
    /// </summary>
    /// <param name="latitude">Latitude in radians</param>
    /// <param name="longitude">Longitude in radians</param>
    /// <param name="zone">Zone number: floor(λ / 6°) + 1, λ within [0°, 360°)</param>
    /// <param name="x">Northing in metres</param>
    /// <param name="y">zone · 1 000 000 + 500 000 + easting, in metres</param>
    public static void LatLngtoKryuger(double latitude, double longitude, ref int zone, ref double x, ref double y)
    {
        double lonDeg = (longitude * 180 / Math.PI) % 360;

        if (lonDeg < 0)
        {
            lonDeg += 360;
        }

        if (lonDeg >= 360)
        {
            lonDeg -= 360;
        }

        zone = (int)Math.Floor(lonDeg / 6) + 1;

        double dLon = (lonDeg - (6 * zone - 3)) * Math.PI / 180;

        // Conformal latitude, as its tangent.
        double sinLat = Math.Sin(latitude);
        double tau = Math.Sinh(Atanh(sinLat) - KrsE * Atanh(KrsE * sinLat));

        // Spherical transverse Mercator of the conformal sphere, then the Krüger series.
        double xiP = Math.Atan2(tau, Math.Cos(dLon));
        double etaP = Atanh(Math.Sin(dLon) / Math.Sqrt(1 + tau * tau));

        double xi = xiP;
        double eta = etaP;

        for (int j = 1; j <= KrsAlpha.Length; j++)
        {
            xi += KrsAlpha[j - 1] * Math.Sin(2 * j * xiP) * Math.Cosh(2 * j * etaP);
            eta += KrsAlpha[j - 1] * Math.Cos(2 * j * xiP) * Math.Sinh(2 * j * etaP);
        }

        x = KrsRect * xi;
        y = zone * 1000000.0 + 500000.0 + KrsRect * eta;
    }

    /// <summary>
    /// Writes the Gauss-Krüger grid coordinates of an SK-42 point in whole metres: X = 6181703 Y = 7413137
    /// </summary>
    /// <param name="latitude">Latitude in degrees</param>
    /// <param name="longitude">Longitude in degrees</param>
    public static string LatLngtoKryuger(double latitude, double longitude)
    {
        int zone = 0;
        double x = 0;
        double y = 0;

        LatLngtoKryuger(latitude * Math.PI / 180, longitude * Math.PI / 180, ref zone, ref x, ref y);

        string gridX = ((long)Math.Round(x, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
        string gridY = ((long)Math.Round(y, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);

        return $"X = {gridX} Y = {gridY}";
    }

    /// <summary>
    /// Converts Gauss-Krüger grid coordinates to geodetic coordinates of SK-42; the inverse of LatLngtoKryuger
    /// </summary>
    /// <param name="x">Northing in metres</param>
    /// <param name="y">zone · 1 000 000 + 500 000 + easting, in metres; the zone is floor(y / 1 000 000)</param>
    /// <param name="latitude">Latitude in radians</param>
    /// <param name="longitude">Longitude in radians within (-π, π]</param>
    public static void KryugertoLatLng(double x, double y, ref double latitude, ref double longitude)
    {
        double zone = Math.Floor(y / 1000000);

        double xi = x / KrsRect;
        double eta = (y - zone * 1000000 - 500000) / KrsRect;

        double xiP = xi;
        double etaP = eta;

        for (int j = 1; j <= KrsBeta.Length; j++)
        {
            xiP -= KrsBeta[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
            etaP -= KrsBeta[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
        }

        // Conformal latitude and the longitude from the central meridian on the conformal sphere.
        double chi = Math.Asin(Math.Sin(xiP) / Math.Cosh(etaP));
        double dLon = Math.Atan2(Math.Sinh(etaP), Math.Cos(xiP));

        // Geodetic latitude from the conformal one: atanh(sin φ) - e · atanh(e · sin φ) = atanh(sin χ),
        // solved by iteration; each step shrinks the error by about e².
        double psi = Atanh(Math.Sin(chi));
        double lat = chi;

        for (int i = 0; i < 30; i++)
        {
            double next = Math.Asin(Math.Tanh(psi + KrsE * Atanh(KrsE * Math.Sin(lat))));
            bool done = Math.Abs(next - lat) < 1e-15;
            lat = next;

            if (done)
            {
                break;
            }
        }

        double lon = (6 * zone - 3) * Math.PI / 180 + dLon;

        while (lon > Math.PI)
        {
            lon -= 2 * Math.PI;
        }

        while (lon <= -Math.PI)
        {
            lon += 2 * Math.PI;
        }

        latitude = lat;
        longitude = lon;
    }

    /// <summary>
    /// Converts an earth-centred, earth-fixed vector to geodetic coordinates on the WGS-84 ellipsoid (Bowring's method, iterated)
    /// </summary>
    /// <param name="vector">The vector in metres</param>
    /// <returns>The point in radians, radians and metres</returns>
    private static PointGeo VecttoLatLng(Vect vector)
    {
        double b = WgsA * (1 - WgsF);
        double ep2 = WgsE2 / (1 - WgsE2);
        double p = Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y);
        double z = vector.Z;

        double lon = Math.Atan2(vector.Y, vector.X);

        // Reduced latitude as the first guess, then Bowring's formula; three rounds are well below a
        // micrometre at any height on the earth.
        double beta = Math.Atan2(WgsA * z, b * p);
        double lat = 0;

        for (int i = 0; i < 3; i++)
        {
            double sinBeta = Math.Sin(beta);
            double cosBeta = Math.Cos(beta);
            lat = Math.Atan2(z + ep2 * b * sinBeta * sinBeta * sinBeta, p - WgsE2 * WgsA * cosBeta * cosBeta * cosBeta);
            beta = Math.Atan2((1 - WgsF) * Math.Sin(lat), Math.Cos(lat));
        }

        double sinLat = Math.Sin(lat);
        double height = p * Math.Cos(lat) + z * sinLat - WgsA * Math.Sqrt(1 - WgsE2 * sinLat * sinLat);

        return new PointGeo(lat, lon, height);
    }

    /// <summary>
    /// Inverse hyperbolic tangent (Math.Atanh is missing from .NET Standard 2.0)
    /// </summary>
    /// <param name="value">Value within [-1, 1]</param>
    private static double Atanh(double value)
    {
        return 0.5 * Math.Log((1 + value) / (1 - value));
    }

    /// <summary>
    /// Evaluates the six Krüger series coefficients for the Krasovsky 1940 third flattening
    /// </summary>
    /// <param name="table">Row j holds the factors of n¹..n⁶ in the coefficient of order j + 1</param>
    private static double[] KrugerSeries(double[,] table)
    {
        double[] result = new double[6];

        for (int j = 0; j < 6; j++)
        {
            double power = 1;

            for (int k = 0; k < 6; k++)
            {
                power *= KrsN;
                result[j] += table[j, k] * power;
            }
        }

        return result;
    }
}
