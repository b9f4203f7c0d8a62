/*
 * Drives the whole app through the Phone helpers. Each test starts it from freshly written
 * preferences, moves the map centre through the location page, places guns, target, burst and
 * reference with the main page's buttons, and reads the labels the page writes. The app keeps
 * static state, so each test begins with Phone.Start, which rewrites the saved values and runs
 * MainActivity.OnCreate again. Only SavedState_ComesBackAfterSleep uses Phone.Restart, so that
 * what the app saved itself is what comes back. Pins are told apart by their icon's bundle name,
 * and angles in labels come in degrees and in thousandths, where 360° is 60-00.
 */
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace Spotter.Tests;

/// <summary>
/// One test a job of the app, through the app as MainActivity starts it. The points: gun A
/// 55°45'0'' 37°37'0'', target B 55°51'0'' 37°37'0'', burst C 10'' east of B, reference D 1' east
/// of A. The expected figures come from a separate computation (ECEF and east-north frames on
/// WGS-84, Coriolis for 30 s, PROJ for the grid).
/// </summary>
public class AppTests
{
    /// <summary>
    /// The label_sup text once a gun at A with a 30 s flight aims at B, six minutes of latitude due
    /// north and 11134 m away. The 359.9° rather than 0° fits the westward shift that
    /// Navigate.Koriolis gives for a northward shot. The -0.1° and -0-02 are one angle in two
    /// units: -0.1 × 6000 / 360 = -1.67 divisions, rounded to -0-02.
    /// </summary>
    private const string FiringData = " Орудие #1 (время полета 30 сек.)\n Ам » 359.9° │ -0.1° -0-02 │ Дальность 11134м \n ОН = 0-00 » -0.1° -0-02";

    [Fact]
    public void Start_ShowsMainPageOnTheSavedCentreAndPushedPagesAppear()
    {
        // With every saved value at its Start default, the map opens on 0°, 0°.
        Assert.Equal(new Position(0, 0), Phone.Map(Phone.Start()).VisibleRegion.Center);

        MainPage page = Phone.Start("55.75", "37.6167", selectMode: "1");

        Assert.Equal(new Position(55.75, 37.6167), Phone.Map(page).VisibleRegion.Center);
        // The grid part is not what LatLngtoKryuger(55.75, 37.6167) gives (X = 6181703 Y =
        // 7413137). It is the string RebaseCoGSOFA_WgsToSk42AndBack gets after moving the point
        // from WGS-84 to SK-42 with MainPage's transforms.
        Assert.Equal("55° 45' 0'' С.Ш. 37° 37' 0'' В.Д.\nX = 6181699 Y = 7413255", Phone.Text(page, "label_coord"));

        // With saved select mode 1, the location page opens in grid mode: rbtn_krug checked and
        // the grid fields enabled.
        LocatPage locat = Phone.OpenLocation(page);
        Assert.True(Phone.Get<RadioButton>(locat, "rbtn_krug").IsChecked);
        Assert.True(Phone.Get<Editor>(locat, "editor_x").IsEnabled);
    }

    [Fact]
    public void LocationByDegrees_MovesTheMapAndTurnsIt()
    {
        MainPage page = Phone.Start();
        Phone.MoveTo(page, "55 45 0", "37 37 0", "30");

        // With valid fields, btn_pos pops the location page.
        Assert.Same(page, Phone.Current);
        // 37 37 0 is 37.61667°, not an exact double, so the check allows a metre.
        Assert.True(Phone.Metres(Phone.Map(page).VisibleRegion.Center, 55.75, 37 + 37 / 60.0) < 1);
        Assert.Equal(" 30° ", Phone.Text(page, "label_bearing"));
    }

    [Fact]
    public void LocationByDegrees_SouthAndWestMakeTheValuesNegative()
    {
        MainPage page = Phone.Start();
        LocatPage locat = Phone.OpenLocation(page);
        // Index 1 of each hemisphere picker makes the typed 33 and 70 negative.
        Phone.Get<Picker>(locat, "picker_lat").SelectedIndex = 1;
        Phone.Get<Picker>(locat, "picker_lon").SelectedIndex = 1;
        Phone.Type(locat, "editor_deg_lat", "33");
        Phone.Type(locat, "editor_deg_lon", "70");
        Phone.Tap(locat, "btn_pos");

        Assert.True(Phone.Metres(Phone.Map(page).VisibleRegion.Center, -33, -70) < 1);
    }

    [Fact]
    public void LocationByDegrees_AnEmptyFieldKeepsThePageAndTheCentre()
    {
        MainPage page = Phone.Start("10", "20");
        LocatPage locat = Phone.OpenLocation(page);
        // Clearing one seconds field is enough to refuse the entry.
        Phone.Type(locat, "editor_sec_lat", "");
        Phone.Tap(locat, "btn_pos");

        Assert.Same(locat, Phone.Current);
        Assert.Equal(new Position(10, 20), Phone.Map(page).VisibleRegion.Center);
    }

    [Fact]
    public void LocationByGrid_MovesTheMapAndRefusesAYOutOfBounds()
    {
        MainPage page = Phone.Start();
        LocatPage locat = Phone.OpenLocation(page);
        Phone.Get<RadioButton>(locat, "rbtn_krug").IsChecked = true;
        Phone.Type(locat, "editor_x", "6181703");
        // A Y of 1000000 is refused and the location page stays open; the typed X is kept for the
        // next try.
        Phone.Type(locat, "editor_y", "1000000");
        Phone.Tap(locat, "btn_pos");
        Assert.Same(locat, Phone.Current);

        // 6181703, 7413137 is the SK-42 grid of 55.75°, 37.6167°, as
        // LatLngtoKryuger_MatchesTheSk42Grid checks.
        Phone.Type(locat, "editor_y", "7413137");
        Phone.Tap(locat, "btn_pos");

        // SK-42 55.749997954° 37.616693459° (PROJ), moved to WGS-84.
        Assert.Same(page, Phone.Current);
        Assert.True(Phone.Metres(Phone.Map(page).VisibleRegion.Center, 55.7500179, 37.6148192) < 0.05);
    }

    [Fact]
    public void MainDirection_IsShownOnTheMainScreen()
    {
        MainPage page = Phone.Start();
        Phone.Tap(page, "button_gun");
        LocatPage locat = Phone.OpenLocation(page);
        // 12-00 thousandths is 72°, as ToThousand_RoundsToWholeDivisionsWithOneSign shows.
        Phone.Type(locat, "editor_on", "12-00");
        Phone.Tap(locat, "btn_on");
        Application.Current.MainPage.SendBackButtonPressed();

        Assert.Same(page, Phone.Current);
        // A new gun's flight time is 0 until set.
        Assert.Equal(" Орудие #1 (время полета 0 сек.)\n ОН = 12-00", Phone.Text(page, "label_sup"));
    }

    [Fact]
    public void Guns_AreNumberedSelectedByTapAndDeletedByLongPress()
    {
        MainPage page = Phone.Start("10", "20");
        Map map = Phone.Map(page);
        for (int i = 0; i < 3; i++)
        {
            Phone.Tap(page, "button_gun");
        }
        // Each gun pin goes on the map centre and is numbered in order; the newest becomes active
        // and is drawn with gun_act.
        Assert.Equal(new[] { " Орудие #1", " Орудие #2", " Орудие #3" }, map.Pins.Select(pin => pin.Label));
        Assert.All(map.Pins, pin => Assert.Equal(new Position(10, 20), pin.Position));
        Assert.Equal(new[] { "gun", "gun", "gun_act" }, map.Pins.Select(pin => pin.Icon.BundleName));

        // Tapping a pin makes that gun active, and label_sup switches to its data.
        map.SendPinClicked(map.Pins[0]);
        Assert.Equal(new[] { "gun_act", "gun", "gun" }, map.Pins.Select(pin => pin.Icon.BundleName));
        Assert.StartsWith(" Орудие #1 ", Phone.Text(page, "label_sup"));

        // Deleting the active gun, #1, keeps the others' numbers; the last one, #3, becomes
        // active.
        Phone.Hold(page, "button_gun");
        Assert.Equal(new[] { " Орудие #2", " Орудие #3" }, map.Pins.Select(pin => pin.Label));
        Assert.Equal(new[] { "gun", "gun_act" }, map.Pins.Select(pin => pin.Icon.BundleName));
        Assert.StartsWith(" Орудие #3 ", Phone.Text(page, "label_sup"));
    }

    [Fact]
    public void Target_GivesTheFiringDataOfTheCorrectedAimAndGoesOnASecondPress()
    {
        MainPage page = StartWithGunAndTarget();
        Assert.Equal(FiringData, Phone.Text(page, "label_sup"));

        // A second press on button_aim removes the target, leaving only the gun line and the
        // direction.
        Phone.Tap(page, "button_aim");
        Assert.Equal(" Орудие #1 (время полета 30 сек.)\n ОН = 0-00", Phone.Text(page, "label_sup"));
        Assert.DoesNotContain(Phone.Map(page).Pins, pin => pin.Icon.BundleName == "aim");
    }

    [Fact]
    public void Burst_GivesOffsetsThenCorrectionsAndIsClearedByLongPress()
    {
        MainPage page = Phone.Start();
        // The target is placed before any gun. Burst C, 10'' of longitude east at 55.85°, lies
        // about 174 m east and 0 m north of it.
        Phone.MoveTo(page, "55 51 0", "37 37 0");
        Phone.Tap(page, "button_aim");
        Phone.MoveTo(page, "55 51 0", "37 37 10");
        Phone.Tap(page, "button_exp");
        Assert.Equal(" НЗР » Север 0м │ Восток 174м ", Phone.Text(page, "label_miss"));

        Phone.MoveTo(page, "55 45 0", "37 37 0");
        // Placing the gun after target and burst gives the same firing data and keeps the burst's
        // offset. The correction line then appears, with 1° shown as 0-17.
        Phone.Tap(page, "button_gun");
        Phone.SetFlightTime(page, "30");
        Assert.Equal(FiringData, Phone.Text(page, "label_sup"));
        Assert.Equal(" НЗР » Север 0м │ Восток 174м ", Phone.Text(page, "label_miss"));
        Assert.Equal(" ∆ » Лево 1° -0-17 │ Ближе 1м ", Phone.Text(page, "label_corr"));

        // A long press on button_exp empties both burst lines to " -//- " and removes the burst
        // pin.
        Phone.Hold(page, "button_exp");
        Assert.Equal(" -//- ", Phone.Text(page, "label_miss"));
        Assert.Equal(" -//- ", Phone.Text(page, "label_corr"));
        Assert.DoesNotContain(Phone.Map(page).Pins, pin => pin.Icon.BundleName == "exp");
    }

    [Fact]
    public void Reference_AddsTheOrLineAndGoesOnASecondPress()
    {
        MainPage page = StartWithGunAndTarget();
        // Reference D lies one minute of longitude east of gun A. The added line gives -90.1° as
        // -15-02: -90.1 × 6000 / 360 = -1501.67, rounded to 1502 divisions.
        Phone.MoveTo(page, "55 45 0", "37 38 0");
        Phone.Tap(page, "button_sup");
        Assert.Equal(FiringData + "\n Ор » -90.1° -15-02", Phone.Text(page, "label_sup"));

        Phone.Tap(page, "button_sup");
        Assert.Equal(FiringData, Phone.Text(page, "label_sup"));
    }

    [Fact]
    public void Declination_IsClampedSavedClearedAndShownAgainOnAMapTap()
    {
        MainPage page = Phone.Start();
        // 250 is clamped to 180. The editor shows it in degrees, minutes and seconds, and magerr
        // is saved as the plain number.
        Phone.Type(page, "editor_mag_err", "250");
        Assert.Equal("180° 0' 0''", Phone.Get<Editor>(page, "editor_mag_err").Text);
        Assert.Equal("180", Preferences.Get("magerr", null));

        // Non-numeric text gives 0 in both the editor and the saved value.
        Phone.Type(page, "editor_mag_err", "east");
        Assert.Equal("0° 0' 0''", Phone.Get<Editor>(page, "editor_mag_err").Text);
        Assert.Equal("0", Preferences.Get("magerr", null));

        Phone.Type(page, "editor_mag_err", "-7.5");
        // The hold empties only the editor: the map tap writes back -7° 30' 0'', so -7.5 was kept.
        Phone.Hold(page, "editor_mag_err");
        Assert.Equal("", Phone.Get<Editor>(page, "editor_mag_err").Text);
        Phone.Map(page).SendMapClicked(new Position(0, 0));
        Assert.Equal("-7° 30' 0''", Phone.Get<Editor>(page, "editor_mag_err").Text);
    }

    [Fact]
    public void Stopwatch_GivesSpeedDistancesAndRingsRoundTheTarget()
    {
        MainPage page = Phone.Start();
        Map map = Phone.Map(page);
        Phone.MoveTo(page, "55 51 0", "37 37 0");
        Phone.Tap(page, "button_aim");
        // Kept to check the rings' centre.
        Position target = map.VisibleRegion.Center;
        Phone.MoveTo(page, "55 51 0", "37 37 10");
        // The first press, at C, starts the stopwatch; Phone.Wait lets the timer's work queued for
        // the main thread run.
        Phone.Tap(page, "button_tmr");
        Phone.Wait(1);
        Assert.StartsWith(" Время → ", Phone.Text(page, "label_time"));

        Phone.MoveTo(page, "55 51 0", "37 37 0");
        // The second press, at B, stops it; the expected speed below is the C-to-B distance over
        // the shown time.
        Phone.Tap(page, "button_tmr");

        // 173.984 m from C to B.
        string[] lines = Phone.Text(page, "label_time").Split('\n');
        // The label begins with a space, so splitting gives an empty first part and index 3 is the
        // number after the arrow.
        double time = double.Parse(lines[0].Split(' ')[3]);
        double speed = 173.984 / time;
        Assert.InRange(time, 0.1, 5); // tenths counted by the timer's ticks, fewer than the wall clock's on a busy machine
        // Speed in km/h is speed × 3.6, with an allowance that grows with the speed.
        Assert.Equal(speed * 3.6, double.Parse(lines[1].Split(' ')[3]), 0.06 + speed * 3.6e-5);
        // The eighth line gives the distance covered in 50 s.
        Assert.Equal(speed * 50, double.Parse(lines[7].Split(' ')[4]), 0.6 + speed * 5e-4);
        // Each ring's radius divided by the speed gives 5, 10, 20, 30, 40 and 50 s, so each ring
        // marks how far the measured speed carries in that time.
        Assert.Equal(new[] { 5.0, 10, 20, 30, 40, 50 }, map.Circles.Select(circle => System.Math.Round(circle.Radius.Meters / speed, 3)));
        Assert.All(map.Circles, circle => Assert.Equal(target, circle.Center));

        // The long press removes the rings, the label text and the snp pins together.
        Phone.Hold(page, "button_tmr");
        Assert.Empty(map.Circles);
        Assert.Equal(" -//- ", Phone.Text(page, "label_time"));
        Assert.DoesNotContain(map.Pins, pin => pin.Icon.BundleName.StartsWith("snp"));
    }

    [Fact]
    public void GunSettings_SetTheFlightTimeAndRefuseText()
    {
        MainPage page = Phone.Start();
        Phone.Tap(page, "button_gun");
        // "fast" is refused, so the settings page stays current.
        Phone.SetFlightTime(page, "fast");
        Assert.IsType<PrefGunPage>(Phone.Current);

        Phone.Type(Phone.Current, "editor_fly_time", "12.5");
        // A fractional 12.5 is accepted and btn_gun_set returns to the main page.
        Phone.Tap(Phone.Current, "btn_gun_set");
        Assert.Same(page, Phone.Current);
        Assert.Equal(" Орудие #1 (время полета 12.5 сек.)\n ОН = 0-00", Phone.Text(page, "label_sup"));
    }

    [Fact]
    public void Bearing_IsShownAndTurnedBackToNorthByLongPress()
    {
        MainPage page = Phone.Start();
        Map map = Phone.Map(page);
        // Keeps target and zoom and turns to 45°. Map.MoveCamera reports the change, and the
        // bearing label follows it.
        map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(map.CameraPosition.Target, map.CameraPosition.Zoom, 45, 0)));
        Assert.Equal(" 45° ", Phone.Text(page, "label_bearing"));

        // A long press on the bearing label turns the camera back to north.
        Phone.Hold(page, "label_bearing");
        Assert.Equal(0, map.CameraPosition.Bearing);
        Assert.Equal(" 0° ", Phone.Text(page, "label_bearing"));
    }

    [Fact]
    public void SavedState_ComesBackAfterSleep()
    {
        MainPage page = Phone.Start();
        Phone.MoveTo(page, "55 45 0", "37 37 0");
        Phone.Type(page, "editor_mag_err", "-7.5");
        // Disappearing and then sleep lets the app save. Restart, unlike Start, writes no
        // preferences, so only what the app saved comes back.
        Phone.Current.SendDisappearing();
        Application.Current.SendSleep();

        MainPage again = Phone.Restart();
        Assert.NotSame(page, again);
        Assert.Equal(Phone.Map(page).VisibleRegion.Center, Phone.Map(again).VisibleRegion.Center);
        // After a restart the editor shows the saved text -7.5, not the degree form.
        Assert.Equal("-7.5", Phone.Get<Editor>(again, "editor_mag_err").Text);
    }

    /// <summary>
    /// Gun at A with a 30 s flight, target at B: the state behind FiringData.
    /// </summary>
    private static MainPage StartWithGunAndTarget()
    {
        MainPage page = Phone.Start();
        Phone.MoveTo(page, "55 45 0", "37 37 0");
        Phone.Tap(page, "button_gun");
        Phone.SetFlightTime(page, "30");
        Phone.MoveTo(page, "55 51 0", "37 37 0");
        Phone.Tap(page, "button_aim");
        return page;
    }
}
