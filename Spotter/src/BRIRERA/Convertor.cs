using System;
using System.Globalization;
namespace BRIRERA;

/// <summary>
/// Conversions of angles given in degrees to and from the text shown on the screens
/// </summary>
public static class Convertor
{
    /// <summary>
    /// Writes an angle as degrees, minutes and seconds: D° M' S''
    /// </summary>
    /// <param name="degrees">Angle in degrees</param>
    /// <returns>Whole degrees, minutes and rounded seconds; a negative angle has one leading minus: -7° 30' 0''</returns>
    public static string DectoDeg(double degrees)
    {
        string deg = string.Empty;
        string min = string.Empty;
        string sec = string.Empty;

        DectoDeg(degrees, ref deg, ref min, ref sec);

        return $"{deg}° {min}' {sec}''";
    }

    /// <summary>
    /// Splits an angle into whole degrees, minutes and rounded seconds, each written as a plain integer
    /// </summary>
    /// <param name="degrees">Angle in degrees</param>
    /// <param name="deg">Whole degrees; has a leading minus when the angle is negative</param>
    /// <param name="min">Whole minutes, 0 to 59</param>
    /// <param name="sec">Seconds rounded to a whole number, 0 to 59</param>
    public static void DectoDeg(double degrees, ref string deg, ref string min, ref string sec)
    {
        // Rounding the whole angle to seconds first carries a 60 up into the minutes and degrees:
        // 59.9999999 gives 216000 seconds, that is 60° 0' 0''.
        long total = (long)Math.Round(Math.Abs(degrees) * 3600, MidpointRounding.AwayFromZero);

        // An angle that rounds to zero seconds is written without a sign.
        string sign = (degrees < 0 && total > 0) ? "-" : string.Empty;

        deg = sign + (total / 3600).ToString(CultureInfo.InvariantCulture);
        min = (total / 60 % 60).ToString(CultureInfo.InvariantCulture);
        sec = (total % 60).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Writes a latitude and a longitude as degrees, minutes and seconds with the hemisphere words: 55° 45' 0'' С.Ш. 37° 37' 0'' В.Д.
    /// </summary>
    /// <param name="latitude">Latitude in degrees, north positive</param>
    /// <param name="longitude">Longitude in degrees, east positive</param>
    public static string DectoDeg(double latitude, double longitude)
    {
        string lat = DectoDeg(Math.Abs(latitude)) + (latitude < 0 ? " Ю.Ш." : " С.Ш.");
        string lon = DectoDeg(Math.Abs(longitude)) + (longitude < 0 ? " З.Д." : " В.Д.");

        return lat + " " + lon;
    }

    /// <summary>
    /// Reads degrees, minutes and seconds in the current culture and returns the angle in degrees: deg + min / 60 + sec / 3600
    /// </summary>
    /// <param name="deg">Degrees</param>
    /// <param name="min">Minutes</param>
    /// <param name="sec">Seconds</param>
    /// <returns>The angle in degrees, or -1000 when a field is empty or not a number</returns>
    public static double DegtoDec(string deg, string min, string sec)
    {
        // Convert.ToDouble gives 0 for a null string, so an empty field is refused here first.
        if (string.IsNullOrWhiteSpace(deg) || string.IsNullOrWhiteSpace(min) || string.IsNullOrWhiteSpace(sec))
        {
            return -1000;
        }

        double d, m, s;

        try
        {
            d = Convert.ToDouble(deg);
            m = Convert.ToDouble(min);
            s = Convert.ToDouble(sec);
        }
        catch (FormatException)
        {
            return -1000;
        }
        catch (OverflowException)
        {
            return -1000;
        }

        // "NaN" and "Infinity" parse, but they are no numbers of an angle.
        if (double.IsNaN(d) || double.IsInfinity(d) || double.IsNaN(m) || double.IsInfinity(m) || double.IsNaN(s) || double.IsInfinity(s))
        {
            return -1000;
        }

        return d + m / 60 + s / 3600;
    }

    /// <summary>
    /// Writes an angle in goniometer divisions, 6000 to the circle (one division is 0.06°): hundreds, hyphen, last two digits
    /// </summary>
    /// <param name="degrees">Angle in degrees</param>
    /// <returns>The angle rounded to whole divisions: 72 gives 12-00, 0.5 gives 0-08, -20 gives -3-33</returns>
    public static string ToThousand(double degrees)
    {
        long divisions = (long)Math.Round(Math.Abs(degrees) / 0.06, MidpointRounding.AwayFromZero);

        // An angle that rounds to zero divisions is written without a sign.
        string sign = (degrees < 0 && divisions > 0) ? "-" : string.Empty;

        return sign + (divisions / 100).ToString(CultureInfo.InvariantCulture) + "-" + (divisions % 100).ToString("00", CultureInfo.InvariantCulture);
    }
}
