/*
 * Checks Navigate's geodesy on points given in radians. It covers course and heading between
 * Cartesian vectors, the Coriolis shift of an aim point, datum changes between WGS-84, PZ-90 and
 * SK-42, and the Gauss-Krüger grid in both directions.
 */
using System;
using BRIRERA;
using Xunit;

namespace Spotter.Tests;

public class NavigateTests
{
    /// <summary>
    /// Multiplying by D turns degrees into radians; dividing turns radians back.
    /// </summary>
    private const double D = Math.PI / 180;

    /// <summary>
    /// Course runs from 0 to 360 and heading from -180 to 180, so a point due west has course 270
    /// and heading -90.
    /// </summary>
    [Theory]
    [InlineData(0.01, 0, 0, 0)]
    [InlineData(0, 0.01, 90, 90)]
    [InlineData(-0.01, 0, 180, 180)]
    [InlineData(0, -0.01, 270, -90)]
    public void CourseAndHeading_OnTheEquator(double lat, double lon, double course, double heading)
    {
        Vect from = Navigate.LatLngtoVect(0, 0, 0);
        Vect to = Navigate.LatLngtoVect(lat * D, lon * D, 0);

        Assert.Equal(course, Navigate.Course(from, to) / D, 1e-6);
        Assert.Equal(heading, Navigate.Heading(from, to) / D, 1e-6);
    }

    /// <summary>
    /// At time 0 Koriolis returns the aim itself. After 30 s the point lies 20.145 m west, so the
    /// course from the gun, about 11130 m south of the aim, turns by atan(20.145 / 11130) ≈ 0.1037°
    /// to 359.8963°.
    /// </summary>
    [Fact]
    public void Koriolis_IsTheAimAtZeroTimeAndLiesWestForAShotNorth()
    {
        Vect gun = Navigate.LatLngtoVect(55.75 * D, 37.6167 * D, 0);
        Vect aim = Navigate.LatLngtoVect(55.85 * D, 37.6167 * D, 0);

        Assert.Equal(0.0, Navigate.Distance(aim, Navigate.Koriolis(gun, aim, 0)), 1e-9);

        Vect point = Navigate.Koriolis(gun, aim, 30);
        Assert.Equal(20.145, Navigate.Distance(aim, point), 0.01);
        Assert.Equal(-90.0, Navigate.Heading(aim, point) / D, 0.01);
        Assert.Equal(359.8963, Navigate.Course(gun, point) / D, 0.001);
    }

    [Fact]
    public void RebaseCoGSOFA_WgsToSk42AndBack()
    {
        // MainPage's transforms.
        WCS wgs84Pz90 = new WCS(new Mtx(1.0, -0.000000020410660, -0.000000017162400,
                                        0.000000020410660, 1.0, -0.000000011150710,
                                        0.000000017162400, 0.000000011150710, 1.0),
                                new Vect(-0.013, 0.106, 0.022), -0.00000000800);
        WCS pz90Sk42 = new WCS(new Mtx(1.0, 0.000003850439, -0.000001679685,
                                       -0.000003850439, 1.0, 0.000000011150710,
                                       0.000001679685, -0.000000011150710, 1.0),
                               new Vect(-23.557, 140.844, 79.778), 0.000000228);
        // LocatPage's transforms.
        WCS pz90Wgs84 = new WCS(new Mtx(+1.0000000000000000, +2.0410660000021900E-008, +1.7162400000033500E-008,
                                        -2.0410660000019900E-008, +0.9999999999999997, +1.1150710000032100E-008,
                                        -1.7162400000038700E-008, -1.1150710000031200E-008, +0.9999999999999999),
                                new Vect(+0.013, -0.106, -0.022), 8.0e-9);
        WCS sk42Pz90 = new WCS(new Mtx(+1.0000000000000000, -3.850439000000110E-006, +1.6796850000005200E-006,
                                       3.850439000000110E-006, +1.0000000000000000, -1.1150710000002600E-008,
                                       -1.6796850000005300E-006, +1.1150710000081600E-008, +1.0000000000000000),
                               new Vect(23.557, -140.844, -79.778), -2.28e-7);

        PointGeo wgs = new PointGeo(55.75 * D, 37.6167 * D, 0);
        // RebaseCoGSOFA takes its point by in, and the first assert checks that wgs is unchanged.
        // A point on the WGS-84 ellipsoid comes out of WGS-84 → PZ-90 → SK-42 at 105.30 m high.
        PointGeo sk42 = Navigate.RebaseCoGSOFA(Navigate.RebaseCoGSOFA(in wgs, in wgs84Pz90), pz90Sk42);

        Assert.Equal(55.75 * D, wgs.Latitude);
        Assert.Equal(55.7499800, sk42.Latitude / D, 1e-7);
        Assert.Equal(37.6185742, sk42.Longitude / D, 1e-7);
        Assert.Equal(105.30, sk42.Height, 0.01);
        // The same string AppTests expects in label_coord for this centre.
        Assert.Equal("X = 6181699 Y = 7413255", Navigate.LatLngtoKryuger(sk42.Latitude / D, sk42.Longitude / D));

        // The inverse chain, SK-42 → PZ-90 → WGS-84, must land within 1 cm of the start.
        PointGeo back = Navigate.RebaseCoGSOFA(Navigate.RebaseCoGSOFA(in sk42, in sk42Pz90), pz90Wgs84);
        Vect start = Navigate.LatLngtoVect(wgs.Latitude, wgs.Longitude, wgs.Height);
        Assert.True(Navigate.Distance(start, Navigate.LatLngtoVect(back.Latitude, back.Longitude, back.Height)) < 0.01);
    }

    [Fact]
    public void LatLngtoKryuger_MatchesTheSk42Grid()
    {
        int zone = 0;
        double x = 0, y = 0;

        // This overload takes radians; the string overload takes degrees. In 6° zones, 37.6° falls
        // in zone 7. At 0°, zone 1 gives y 1165882, that is 334118 m west of its 500000 line.
        Navigate.LatLngtoKryuger(55.75 * D, 37.6167 * D, ref zone, ref x, ref y);
        Assert.Equal(7, zone);
        Assert.Equal(6181703.22, x, 0.1);
        Assert.Equal(7413137.42, y, 0.1);
        Assert.Equal("X = 6181703 Y = 7413137", Navigate.LatLngtoKryuger(55.75, 37.6167));

        Navigate.LatLngtoKryuger(0, 0, ref zone, ref x, ref y);
        Assert.Equal(1, zone);
        Assert.Equal(1165882.14, y, 0.1);
    }

    /// <summary>
    /// Y carries the zone in its millions: 60300000 is zone 60 and 45400000 zone 45. Those zones
    /// lie past 180°, so longitudes come back negative. The round trip must give the same zone, and
    /// x and y within 1 mm.
    /// </summary>
    [Theory]
    [InlineData(4500000, 60300000, 40.609742026, -5.363099633, 60)]
    [InlineData(-2000000, 45400000, -18.078844194, -93.944612604, 45)]
    [InlineData(5000000, 7413137, 45.129342910, 37.895863633, 7)]
    public void KryugertoLatLng_RoundTripsInWesternAndEasternZones(double x, double y, double lat, double lon, int zone)
    {
        double latitude = 0, longitude = 0;
        Navigate.KryugertoLatLng(x, y, ref latitude, ref longitude);

        Assert.Equal(lat, latitude / D, 1e-8);
        Assert.Equal(lon, longitude / D, 1e-8);

        int gridZone = 0;
        double gridX = 0, gridY = 0;
        Navigate.LatLngtoKryuger(latitude, longitude, ref gridZone, ref gridX, ref gridY);

        Assert.Equal(zone, gridZone);
        Assert.Equal(x, gridX, 0.001);
        Assert.Equal(y, gridY, 0.001);
    }
}
