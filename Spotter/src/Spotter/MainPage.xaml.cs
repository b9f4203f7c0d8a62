/*
 * Runs the main map screen: the user pans the map, and buttons drop markers at the last recorded
 * map centre for guns, a reference point, a target, bursts, and the start and stop of a stopwatch
 * run. The map's property-change handlers keep the centre, radius and bearing fields current. The
 * button handlers read those fields, add a Pin to the matching list, then call SolveInfo and
 * PinsDraw. Map state and the static correction are read from Preferences in OnAppearing and
 * written back in OnDisappearing. Long-press commands open LocatPage and PrefGunPage, and those
 * pages' buttons send the main direction, a camera position and a gun's fly time back here.
 */
using BRIRERA;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace Spotter
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Holds the last LocatPage pushed; Btn_on_Clicked and Btn_pos_Clicked read their values
        /// from this instance.
        /// </summary>
        private LocatPage locatPage;
        /// <summary>
        /// Holds the last PrefGunPage pushed; Btn_gun_set_Clicked copies its fly_time from this
        /// instance.
        /// </summary>
        private PrefGunPage prefGunPage;
        private System.Timers.Timer timer_spd; // Таймер

        /// <summary>
        /// position_curr is the map centre used as the Position of every new pin; position_aim
        /// keeps the centre at the moment the target was placed.
        /// </summary>
        private Position position_curr, position_aim;

        /// <summary>
        /// Built once in the constructor and chained in mapView_PropertyChanging: WGS84PZ90 first,
        /// then PZ90SK42.
        /// </summary>
        private WCS PZ90SK42, WGS84PZ90;

        private readonly double RADTODEG;
        /// <summary>
        /// True while the stopwatch is idle and false while it runs; Button_tmr_Clicked flips it on
        /// each press.
        /// </summary>
        private bool timermode;
        private double latitude_curr, longitude_curr, main_dir, bearing_curr, zoom_curr, mag_err_curr, radiusmap_curr; // Текущие значения

        private double time, fly_time;
        /// <summary>
        /// num_gun_act indexes both list_gun and list_fly_time, so the two lists must stay the same
        /// length and order; count_gun only feeds the gun pin labels.
        /// </summary>
        private int num_gun_act, count_gun;

        private double dist5, dist10, dist20, dist30, dist40, dist50;

        /// <summary>
        /// list_time holds a Start pin after the stopwatch starts and a Start and Stop pair after
        /// it stops.
        /// </summary>
        private List<Pin> list_gun, list_sup, list_aim, list_exp, list_time;
        private List<double> list_fly_time;

        /// <summary>
        /// Each vector comes from the latest placement of its kind; _aim and _sup go back to null
        /// when their toggle removes the pin.
        /// </summary>
        private Vect _gun, _sup, _aim, _exp, _time_in, _time_out;
        /// <summary>
        /// These flags make the target and reference-point buttons toggles: a press either places
        /// the pin or removes it.
        /// </summary>
        private bool aimstatus, supstatus;

        /// <summary>
        /// BindingContext = this, set at the end of the constructor, makes these commands available
        /// to bindings on the page.
        /// </summary>
        public Command gunLongPress { get; }
        public Command expLongPress { get; }
        public Command bearLongPress { get; }
        public Command tmrLongPress { get; }
        public Command supLongPress { get; }
        public Command magerrLongPress { get; }
        public Command coordLongPress { get; }

        // ФУНКЦИИ
        [Obsolete]
        public MainPage()
        {
            InitializeComponent();

            // A 100 ms interval matches the 0.1 s that each tick adds to time.
            timer_spd = new System.Timers.Timer(100);

            mapView.MapClicked += MapView_MapClicked;
            mapView.PinClicked += MapView_PinClicked;

            button_gun.Clicked += Button_gun_Clicked;
            button_sup.Clicked += Button_sup_Clicked;
            button_aim.Clicked += Button_aim_Clicked;
            button_exp.Clicked += Button_exp_Clicked;
            button_tmr.Clicked += Button_tmr_Clicked;

            editor_mag_err.Completed += Editor_mag_err_Completed;

            timer_spd.Elapsed += Timer_spd_Elapsed;

            list_gun = new List<Pin> { };
            list_sup = new List<Pin> { };
            list_aim = new List<Pin> { };
            list_exp = new List<Pin> { };
            list_time = new List<Pin> { };
            list_fly_time = new List<double> { };

            // About 57.2958, so dividing degrees by it gives radians: 90 / 57.2958 ≈ 1.5708.
            RADTODEG = 180 / Math.PI;

            latitude_curr = 0;
            longitude_curr = 0;
            main_dir = 0;
            // Placeholder only; OnAppearing overwrites it with the stored value or the "500"
            // default.
            radiusmap_curr = 3;
            bearing_curr = 0;
            zoom_curr = 0;
            mag_err_curr = 0;
            time = 0;
            fly_time = 0;
            num_gun_act = 0;
            count_gun = 0;
            timermode = true;

            dist5 = 0;
            dist10 = 0;
            dist20 = 0;
            dist30 = 0;
            dist40 = 0;
            dist50 = 0;

            // Матрица перехода из WGS84 в ПЗ-90
            var A_WtoZ = new Mtx(
           1.0, -0.000000020410660, -0.000000017162400,
           0.000000020410660, 1.0, -0.000000011150710,
           0.000000017162400, 0.000000011150710, 1.0);
            var B_WtoZ = new Vect(-0.013, 0.106, 0.022);
            var S_WtoZ = -0.00000000800;

            // Stores the matrix, offset vector and scale term as one transform for the WGS-84 to
            // PZ-90 step.
            WGS84PZ90 = new WCS(A_WtoZ, B_WtoZ, S_WtoZ);

            // Матрица перехода из ПЗ-90 в СК-42
            var A_ZtoK = new Mtx(
            1.0, 0.000003850439, -0.000001679685,
           -0.000003850439, 1.0, 0.000000011150710,
            0.000001679685, -0.000000011150710, 1.0);
            var B_ZtoK = new Vect(-23.557, 140.844, 79.778);
            var S_ZtoK = 0.000000228;

            // Second transform in the chain, applied to coordinates already moved into PZ-90.
            PZ90SK42 = new WCS(A_ZtoK, B_ZtoK, S_ZtoK);

            cross_img.Source = ImageSource.FromResource("Spotter.Img.cross.png");

            // Долгое нажатие _gun, удаление выбранного орудия
            gunLongPress = new Command(() =>
            {
                // Without this guard, RemoveAt would throw on an empty list.
                if (list_gun.Count > 0)
                {
                    // Removing the same index from both lists keeps each gun paired with its fly
                    // time.
                    list_gun.RemoveAt(num_gun_act);
                    list_fly_time.RemoveAt(num_gun_act);

                    // Для выделения предыдущего маркера
                    if (list_gun.Count > 0)
                    {
                        // Selection moves to the last remaining gun, not to a neighbour of the
                        // deleted one, and _gun is rebuilt from that pin's position in radians.
                        _gun = Navigate.LatLngtoVect(
                        list_gun[list_gun.Count - 1].Position.Latitude * Math.PI / 180,
                        list_gun[list_gun.Count - 1].Position.Longitude * Math.PI / 180,
                        0);

                        for (int i = 0; i < list_gun.Count; i++)
                        {
                            // Every gun icon is first reset to inactive, so only one pin shows the
                            // active icon.
                            list_gun[i].Icon = BitmapDescriptorFactory.FromBundle("gun");
                        }
                        list_gun[list_gun.Count - 1].Icon = BitmapDescriptorFactory.FromBundle("gun_act");
                    }

                    // Deleting from four guns leaves three, giving index 2; deleting the only gun
                    // gives -1, and supLongPress checks the count before it indexes with this
                    // value.
                    num_gun_act = list_gun.Count - 1;

                    // The old time text belonged to the deleted gun, so it is blanked.
                    label_time.Text = " -//- ";

                    SolveInfo();
                    PinsDraw();
                }
            });
            // Долгое нажатие exp, очистка позиций разрывов
            expLongPress = new Command(() =>
            {
                list_exp.Clear();

                SolveInfo();
                PinsDraw();
            });

            // Долгое нажатие bear_img, сброс поворота карты
            bearLongPress = new Command(() =>
            {
                // Keeps the user's zoom while bearing and tilt both return to 0 over a 0.2 s
                // animation.
                zoom_curr = mapView.CameraPosition.Zoom;

                mapView.AnimateCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(latitude_curr, longitude_curr), zoom_curr, 0, 0)), TimeSpan.FromSeconds(0.2));

            });

            // Долгое нажатие таймер, сброс состояния таймера
            tmrLongPress = new Command(() =>
            {
                // Runs only while the stopwatch is stopped, so a run in progress keeps its Start
                // pin.
                if (!timer_spd.Enabled)
                {
                    time = 0;
                    label_time.Text = " -//- ";

                    // Clears the circles on the map together with the Start and Stop pins.
                    mapView.Circles.Clear();
                    list_time.Clear();

                    SolveInfo();
                    PinsDraw();
                }
            });
            // Долгое нажатие на окно батареи, вызов окна настроек орудия выбранного по умолчанию
            supLongPress = new Command(() =>
            {
                if (list_gun.Count > 0)
                {
                    if (!timer_spd.Enabled)
                    {
                        // A new page is built on every long press and gets the selected gun's fly
                        // time, so the click handler is attached to that fresh instance only.
                        prefGunPage = new PrefGunPage(list_fly_time[num_gun_act]);
                        Navigation.PushAsync(prefGunPage);

                        if (prefGunPage != null)
						{
                            prefGunPage.btn_gun_set.Clicked += Btn_gun_set_Clicked;
                        }
                    }
                }
            });

            // Долгое нажатие на координаты центра карты, открытие окна местоположения
            coordLongPress = new Command(() => {

                // Passes the current centre, map bearing and main direction so the page opens with
                // the current values.
                locatPage = new LocatPage(latitude_curr, longitude_curr, bearing_curr, main_dir);
                Navigation.PushAsync(locatPage);

				if (locatPage != null)
				{ 

                    locatPage.btn_on.Clicked += Btn_on_Clicked;
                    locatPage.btn_pos.Clicked += Btn_pos_Clicked;
				}
            });

            // Долгое нажатие на поле коррекции, очистка поля
            magerrLongPress = new Command(() =>
            {
                // Only the editor text is cleared; mag_err_curr changes when
                // Editor_mag_err_Completed parses it.
                editor_mag_err.Text = "";
            });

            BindingContext = this;
        }

		[Obsolete]
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Считывание переменных после запуска
            latitude_curr = Convert.ToDouble(Preferences.Get("latitude", "0"));
            longitude_curr = Convert.ToDouble(Preferences.Get("longitude", "0"));
            radiusmap_curr = Convert.ToDouble(Preferences.Get("radiusmap", "500"));
            bearing_curr = Convert.ToDouble(Preferences.Get("bearing", "0"));
            zoom_curr = Convert.ToDouble(Preferences.Get("zoom", "0"));
            mag_err_curr = Convert.ToDouble(Preferences.Get("magerr", "0"));

            position_curr = new Position(latitude_curr, longitude_curr);

            //Навигация при запуске при условии происходящего при первом запуске
            if (mapView.VisibleRegion == null)
            {
                mapView.MoveToRegion(MapSpan.FromCenterAndRadius(position_curr, Distance.FromKilometers(radiusmap_curr)), true);

                editor_mag_err.Text = Convert.ToString(mag_err_curr);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Запись переменных для хранения
            Preferences.Set("latitude", Convert.ToString(latitude_curr));
            Preferences.Set("longitude", Convert.ToString(longitude_curr));
            Preferences.Set("radiusmap", Convert.ToString(radiusmap_curr));
            Preferences.Set("bearing", Convert.ToString(bearing_curr));
            Preferences.Set("zoom", Convert.ToString(zoom_curr));
            Preferences.Set("magerr", Convert.ToString(mag_err_curr));
        }


        // Нажатие на карту, вывод СМ в градусах
        private void MapView_MapClicked(object sender, MapClickedEventArgs e)
        {
            // Shows the stored correction in the editor text, converted by Convertor.DectoDeg.
            editor_mag_err.Text = Convertor.DectoDeg(mag_err_curr);
        }



        // Нажатие на маркер на карте, определения какого орудия и делает его выбранным
        private void MapView_PinClicked(object sender, PinClickedEventArgs e)
        {
            // Gun pins are recognised by their icon bundle name, whether active or not; other pins
            // skip this branch.
            if (e.Pin.Icon.BundleName == "gun" || e.Pin.Icon.BundleName == "gun_act")
            { 
                // Uses the pin's ZIndex as the list index, so a gun's ZIndex must equal its
                // position in list_gun and list_fly_time.
                num_gun_act = e.Pin.ZIndex;

                _gun = Navigate.LatLngtoVect(
                e.Pin.Position.Latitude * Math.PI / 180,
                e.Pin.Position.Longitude * Math.PI / 180,
                0);

                for (int i = 0; i < list_gun.Count; i++)
                {
                    list_gun[i].Icon = BitmapDescriptorFactory.FromBundle("gun");
                }
                list_gun[num_gun_act].Icon = BitmapDescriptorFactory.FromBundle("gun_act");

                SolveInfo();
                PinsDraw();
                TimeLabelUpdate();
            }

            // A target pin tap only refreshes the time text once a run has both a Start and a Stop
            // pin.
            if (e.Pin.Icon.BundleName == "aim" && list_time.Count > 1)
            {
                TimeLabelUpdate();
            }
        }


        // Событие при изменении позиции на карте, вывод координат центра при каждом движении карты
        [Obsolete]
        private void mapView_PropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
        {
            // The sender is the map that raised the event, so its VisibleRegion gives the centre
            // being shown.
            Map map = (Map)sender;

            if (map.VisibleRegion != null)
            {
                // Перевод координат цели из WGS-84 в СК-42
                var zAIM_PZ90 = Navigate.RebaseCoGSOFA(new PointGeo(map.VisibleRegion.Center.Latitude / RADTODEG, map.VisibleRegion.Center.Longitude / RADTODEG, 0), WGS84PZ90);
                // Converts the PZ-90 result into SK-42.
                var aAIM_SK42 = Navigate.RebaseCoGSOFA(zAIM_PZ90, PZ90SK42);

                // The first line shows the PZ-90 position as formatted degrees; the second passes
                // the SK-42 position to LatLngtoKryuger.
                label_coord.Text = Convertor.DectoDeg(zAIM_PZ90.Latitude * RADTODEG, zAIM_PZ90.Longitude * RADTODEG) + "\n" + Navigate.LatLngtoKryuger(aAIM_SK42.Latitude * RADTODEG, aAIM_SK42.Longitude * RADTODEG);
            }
        }

        // Событие при изменении позиции на карте, запись азимута
        [Obsolete]
        private void mapView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Map map = (Map)sender;

            if (map.VisibleRegion != null)
            {
                // These fields are the source for every pin the buttons place, so a pin lands at
                // the centre recorded by the last property change.
                latitude_curr = map.VisibleRegion.Center.Latitude;
                longitude_curr = map.VisibleRegion.Center.Longitude;
                position_curr = new Position(latitude_curr, longitude_curr);

                // Stored in kilometres, matching Distance.FromKilometers in OnAppearing.
                radiusmap_curr = map.VisibleRegion.Radius.Kilometers;
                bearing_curr = mapView.CameraPosition.Bearing;

                label_bearing.Text = " " + Convert.ToString(Math.Round(bearing_curr, 1)) + "° ";
            }
        }

        private void Timer_spd_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The Elapsed event fires every 100 ms on a thread-pool thread, so time counts tenths
            // of a second. Time and the label are changed on the main thread only, and a tick that
            // comes after the stop is dropped.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (timermode)
                    return;
                time = time + 0.1;
                label_time.Text = " Время → " + Convert.ToString(Math.Round(time, 1)) + " cек.";
            });
        }
        // Кнопка поставить разрыв
        private void Button_exp_Clicked(object sender, EventArgs e)
        {
            // _exp keeps only the newest burst, while list_exp keeps all of them until
            // expLongPress clears it.
            _exp = Navigate.LatLngtoVect(latitude_curr * Math.PI / 180, longitude_curr * Math.PI / 180, 0);

            list_exp.Add(new Pin()
            {
                Address = "",
                IsVisible = true,
                Label = "НЗР ",
                Icon = BitmapDescriptorFactory.FromBundle("exp"),
                Position = position_curr,
                Type = PinType.Place,
                Anchor = new Point(0.5, 0.5),
            });

            SolveInfo();
            PinsDraw();
        }

        // Кнопка поставить цель
        private void Button_aim_Clicked(object sender, EventArgs e)
        {
            if (aimstatus)
            {
                // Removing the target also clears the map circles further down.
                _aim = null;
                list_aim.Clear();

                SolveInfo();
                PinsDraw();

                aimstatus = false;

                mapView.Circles.Clear();
            }
            else
            {
                // Degrees times π/180 gives radians, e.g. 45° → 0.7854.
                _aim = Navigate.LatLngtoVect(latitude_curr * Math.PI / 180, longitude_curr * Math.PI / 180, 0);

                position_aim = new Position(latitude_curr, longitude_curr);

                list_aim.Add(new Pin()
                {
                    Address = "",
                    IsVisible = true,
                    Label = "Цель",
                    Icon = BitmapDescriptorFactory.FromBundle("aim"),
                    Position = position_curr,
                    Type = PinType.Place,
                    Anchor = new Point(0.5, 0.5),
                });

                SolveInfo();
                PinsDraw();

                aimstatus = true;

                // The time text is refreshed only when a finished run (Start and Stop pins)
                // exists.
                if (list_time.Count > 1)
                {
                    TimeLabelUpdate();
                }
            }
        }

        // Кнопка поставить ориентир
        private void Button_sup_Clicked(object sender, EventArgs e)
        {
            if (supstatus)
            {
                _sup = null;
                list_sup.Clear();

                SolveInfo();
                PinsDraw();

                supstatus = false;
            }
            else
            {
                // The reference point follows the same radians conversion as the other markers.
                _sup = Navigate.LatLngtoVect(latitude_curr * Math.PI / 180, longitude_curr * Math.PI / 180, 0);

                list_sup.Add(new Pin()
                {
                    Address = "",
                    IsVisible = true,
                    Label = "Ориентир",
                    Icon = BitmapDescriptorFactory.FromBundle("sup"),
                    Position = position_curr,
                    Type = PinType.Place,
                    Anchor = new Point(0.5, 0.5),
                });

                SolveInfo();
                PinsDraw();

                supstatus = true;
            }
        }

        // Кнопка поставить орудие
        private void Button_gun_Clicked(object sender, EventArgs e)
        {
            // The new gun becomes the active one, so _gun is set to the map centre.
            _gun = Navigate.LatLngtoVect(latitude_curr * Math.PI / 180, longitude_curr * Math.PI / 180, 0);

            for (int i = 0; i < list_gun.Count; i++)
            {
                list_gun[i].Icon = BitmapDescriptorFactory.FromBundle("gun");
            }

            // Numbers keep rising while any gun remains: with #1 to #3 placed, deleting #2 and
            // adding one gives #4; once the list is empty, the next gun restarts at #1.
            count_gun = count_gun + 1;
            if (list_gun.Count == 0)
            {
                count_gun = 1;
            }

            // Добавление орудия в список
            list_gun.Add(new Pin()
            {
                Address = "",
                IsVisible = true,
                Label = " Орудие #" + Convert.ToString(count_gun),
                Icon = BitmapDescriptorFactory.FromBundle("gun_act"),
                Position = position_curr,
                Type = PinType.Place,
                Anchor = new Point(0.5, 0.5),
            });

            // Each new gun starts with the fly_time field, which this page sets to 0 in the
            // constructor.
            list_fly_time.Add(fly_time);

            // The gun just added, at the end of both lists, becomes the selected one.
            num_gun_act = list_gun.Count - 1;

            SolveInfo();
            PinsDraw();
            TimeLabelUpdate();
        }


		private void Btn_gun_set_Clicked(object sender, EventArgs e)
		{
            if (prefGunPage != null)
			{ 
                // Writes the edited fly time into the slot of the gun that is selected when the
                // button is pressed.
                list_fly_time[num_gun_act] = prefGunPage.fly_time;
            
                SolveInfo();
                TimeLabelUpdate();
			}
        }

        // Кнопка запуска таймера
        private void Button_tmr_Clicked(object sender, EventArgs e)
        {
            // Starting a run: time goes back to 0 and the tick handler begins counting once
            // timermode is false.
            if (timermode)
            {
                time = 0;
                label_time.Text = "";

                timer_spd.Enabled = true;
                timer_spd.Start();

                timermode = false;

                // Расчет вектора позиции снаряда при выстреле
                _time_in = Navigate.LatLngtoVect(latitude_curr * Math.PI / 180, longitude_curr * Math.PI / 180, 0);


                // Old pins are cleared so list_time holds Start first and Stop second.
                list_time.Clear();
                list_time.Add(new Pin()
                {
                    Address = "",
                    IsVisible = true,
                    Label = "Старт",
                    Icon = BitmapDescriptorFactory.FromBundle("snp_in"),
                    Position = position_curr,
                    Type = PinType.Place,
                    Anchor = new Point(0.5, 0.5),
                });

                SolveInfo();
                PinsDraw();
            }
            else
            {
                // Stopping leaves time at its last value, so the elapsed seconds stay available to
                // TimeLabelUpdate.
                timer_spd.Stop();
                timer_spd.Enabled = false;

                timermode = true;


                // The map centre at stop time becomes the end point of the run.
                _time_out = Navigate.LatLngtoVect(latitude_curr * Math.PI / 180, longitude_curr * Math.PI / 180, 0);

                list_time.Add(new Pin()
                {
                    Address = "",
                    IsVisible = true,
                    Label = "Стоп",
                    Icon = BitmapDescriptorFactory.FromBundle("snp_out"),
                    Position = position_curr,
                    Type = PinType.Place,
                    Anchor = new Point(0.5, 0.5),
                });

                SolveInfo();
                PinsDraw();
                TimeLabelUpdate();
            }
        }


        // Ввод \ изменение Статической Коррекции
        private void Editor_mag_err_Completed(object sender, EventArgs e)
        {
            try
            {
                // An empty entry is read as 0 instead of failing in the parse.
                if (editor_mag_err.Text == "")
                {
                    editor_mag_err.Text = "0";
                }

                mag_err_curr = Convert.ToDouble(editor_mag_err.Text);

                // Limits the correction to [-180, 180]; entering 200 stores 180 and entering -250
                // stores -180.
                if (mag_err_curr > 180)
                {
                    mag_err_curr = 180;
                }
                else if (mag_err_curr < -180)
                {
                    mag_err_curr = -180;
                }

                SolveInfo();

                // Saved right away as well as in OnDisappearing.
                Preferences.Set("magerr", Convert.ToString(mag_err_curr));
            }
            catch
            {
                // Any parse failure resets both the text and the value to 0 and stores "0".
                editor_mag_err.Text = "0";
                mag_err_curr = 0;

                SolveInfo();

                Preferences.Set("magerr", "0");
            }
        }

        private void Btn_on_Clicked(object sender, EventArgs e)
		{
            if (locatPage != null)
			{ 
                // Copies the main direction set on LocatPage back into this page.
                main_dir = locatPage.main_dir;

                SolveInfo();
            }
        }

        [Obsolete]
        private void Btn_pos_Clicked(object sender, EventArgs e)
		{
            if (locatPage != null)
			{ 
                // Only position_curr changes here; latitude_curr and longitude_curr follow when
                // mapView_PropertyChanged runs after the camera moves.
                position_curr = new Position(locatPage.latitude, locatPage.longitude);

                // The camera is moved only after the map has a visible region, to zoom 18 with
                // LocatPage's azimuth as bearing and tilt 0.
                if (mapView.VisibleRegion != null)
                    mapView.AnimateCamera(CameraUpdateFactory.NewCameraPosition(
                    new CameraPosition(position_curr, 18, locatPage.azimuth, 0)));
            }
        }
    }
}
