using System;
using Xamarin.Essentials;
using System.Text.RegularExpressions;
using BRIRERA;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Spotter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocatPage : ContentPage
    {
        double RADTODEG;

        WCS PZ90WGS84;//актуальный на даннный момент Оскулирующие элементы для эпохи 06.04.2019
        WCS SK42PZ90;

        int select_mode;

        public double latitude;//для передачи во вне широты и долготы,offset в градусах!
        public double longitude;
        public double azimuth;//азимут
        double x;//в метрах
        double y;//в метрах
        int zone;
        public double main_dir;//основное направление, в градусах
        
        string deg_lat;
        string min_lat;
        string sec_lat;

        string deg_lon;
        string min_lon;
        string sec_lon;

        /// <summary>
        /// Takes the current position in signed decimal degrees, the azimuth in degrees and the
        /// main direction in degrees. Each field is filled from these values, so the page opens
        /// showing the current state.
        /// </summary>
        public LocatPage(in double latit,in double longit,in double azim,in double main_direct)
        {
            InitializeComponent();

            rbtn_deg.CheckedChanged += Rbtn_deg_CheckedChanged;
            rbtn_krug.CheckedChanged += Rbtn_krug_CheckedChanged;

            btn_on.Clicked += Btn_on_Clicked;
            btn_pos.Clicked += Btn_pos_Clicked;

            select_mode = 0;

            flag_img.Source = ImageSource.FromResource("Spotter.Img.flag.png");
            Intro_logo_img.Source = ImageSource.FromResource("Spotter.Img.Intro_logo.png");

            RADTODEG = 180 / Math.PI;
            
            latitude = latit;
            longitude = longit;
            azimuth = azim;

            //Коллекция элементов picker
            picker_lat.Items.Add("С.Ш.");
            picker_lat.Items.Add("Ю.Ш.");
            picker_lon.Items.Add("В.Д.");
            picker_lon.Items.Add("З.Д.");

            deg_lat = "";
            min_lat = "";
            sec_lat = "";

            deg_lon = "";
            min_lon = "";
            sec_lon = "";

            x = 0;
            y = 0;
            zone = 0;

            main_dir = main_direct;

            // The two WCS transforms are each built from a rotation matrix, an offset vector in
            // metres and a scale value. Both are used later in Btn_pos_Clicked.
            Mtx m1 = new Mtx(+1.0000000000000000, +2.0410660000021900E-008, +1.7162400000033500E-008,
                             -2.0410660000019900E-008, +0.9999999999999997, +1.1150710000032100E-008,
                             -1.7162400000038700E-008, -1.1150710000031200E-008, +0.9999999999999999);
            Vect v1 = new Vect(+0.013, -0.106, -0.022);//в метрах
            double scale1 = 8.0e-9;
            PZ90WGS84 = new WCS(m1, v1, scale1);

            Mtx m2 = new Mtx(+1.0000000000000000, -3.850439000000110E-006, +1.6796850000005200E-006,
                              3.850439000000110E-006, +1.0000000000000000, -1.1150710000002600E-008,
                             -1.6796850000005300E-006, +1.1150710000081600E-008, +1.0000000000000000);
            Vect v2 = new Vect(23.557, -140.844, -79.778);
            double scale2 = -2.28e-7;
            SK42PZ90 = new WCS(m2,v2,scale2);

            //Преобразование координат в градусах в соотв. Координат их в лабале
            Convertor.DectoDeg(Math.Abs(latitude), ref deg_lat, ref min_lat, ref sec_lat);

            editor_deg_lat.Text = deg_lat;
            editor_min_lat.Text = min_lat;
            editor_sec_lat.Text = sec_lat;

            Convertor.DectoDeg(Math.Abs(longitude), ref deg_lon, ref min_lon, ref sec_lon);

            editor_deg_lon.Text = deg_lon;
            editor_min_lon.Text = min_lon;
            editor_sec_lon.Text = sec_lon;

            editor_azim.Text = Convert.ToString(Math.Round(azimuth, 1));
             //пересчитываем координаты в метрах
            Navigate.LatLngtoKryuger(latitude / RADTODEG, longitude / RADTODEG, ref zone, ref x, ref y);
  
            editor_x.Text = Convert.ToString(Math.Round(x, 0));
            editor_y.Text = Convert.ToString(Math.Round(y, 0));

            editor_on.Text = Regex.Replace(Convertor.ToThousand(main_dir), "[^0-9-]", string.Empty);//Преобразование градусов в разряды долей

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            //режим введения по умолчанию 
            select_mode = Convert.ToInt32(Preferences.Get("selectmode", "0"));
            if (select_mode == 0)
            {              
                rbtn_deg.IsChecked = true;
            }
            else
            {
                rbtn_krug.IsChecked = true;
            }

            // Zero counts as north or east.
            if (latitude >= 0)
                picker_lat.SelectedIndex = 0;//именно для этого элемента
            else
                picker_lat.SelectedIndex = 1;

            if (longitude >= 0)
                picker_lon.SelectedIndex = 0;//именно для этого элемента
            else
                picker_lon.SelectedIndex = 1;
        }
        private void Rbtn_deg_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            editor_deg_lat.IsEnabled = true;
            editor_min_lat.IsEnabled = true;
            editor_sec_lat.IsEnabled = true;

            editor_deg_lon.IsEnabled = true;
            editor_min_lon.IsEnabled = true;
            editor_sec_lon.IsEnabled = true;

            //Блокировка полей для кругового режима
            editor_x.IsEnabled = false;
            editor_y.IsEnabled = false;

            select_mode = 0;
            // The mode is stored so the next opening of the page restores it.
            Preferences.Set("selectmode", select_mode.ToString());
        }
        private void Rbtn_krug_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            editor_deg_lat.IsEnabled = false;
            editor_min_lat.IsEnabled = false;
            editor_sec_lat.IsEnabled = false;

            editor_deg_lon.IsEnabled = false;
            editor_min_lon.IsEnabled = false;
            editor_sec_lon.IsEnabled = false;
            //Блокировка полей для кругового режима
            editor_x.IsEnabled = true;
            editor_y.IsEnabled = true;

            select_mode = 1;
            Preferences.Set("selectmode", select_mode.ToString());
        }
        /// <summary>
        /// Any digits typed count as goniometer divisions; all other characters are dropped first,
        /// so "12-00" is read as 1200. An empty or non-numeric result throws, and the catch leaves
        /// main_dir and the field as they were.
        /// </summary>
        public void Btn_on_Clicked(object sender, EventArgs e)
        {
            try
            {
                string f = Regex.Replace(editor_on.Text, "[^0-9]", string.Empty);//удаляет все нецифровые символы
                // One division is 0.06 degrees: 1200 divisions give 72.00 and 6000 give 360.00.
                main_dir = Math.Round(Convert.ToDouble(f) * 0.06, 2); //делений*0.06'

                f = Convertor.ToThousand(main_dir);//0.06'*200=12'
                // The field shows ToThousand's output reduced to digits and hyphens, the same form
                // the constructor uses, so a second press parses the same number again.
                editor_on.Text = Regex.Replace(f, "[^0-9-]", string.Empty);//удаляет все символы, кроме цифр и дефиса
            }
            catch
            {

            }
        }
        /// <summary>
        /// The page closes only when every entry parses and passes its range checks. An early
        /// return keeps the page open, but any azimuth or fields already assigned stay changed.
        /// </summary>
        public void Btn_pos_Clicked(object sender, EventArgs e)
        {           
            try
            {
                azimuth = Math.Round(Convert.ToDouble(editor_azim.Text), 1);
                // Конвертирование Азимута в кольцевую, при вводе значений за пределами 0-360
                if (azimuth >= 360 || azimuth <= -360)
                    azimuth = (azimuth % 360 + 360) % 360;
                if (azimuth < 0)
                    azimuth = 360 + azimuth;
            }
            catch
            {
                return;
            }
         
            // The mode comes from the radio button, not from select_mode, though the two are kept
            // in step by the CheckedChanged handlers.
            if(rbtn_deg.IsChecked)//В зависимости от режима
            {
                //Исходные данные в виде градусов Минут и Секунд
                string l_lat_deg = editor_deg_lat.Text;
                string l_lat_min = editor_min_lat.Text;
                string l_lat_sec = editor_sec_lat.Text;

                string l_lon_deg = editor_deg_lon.Text;
                string l_lon_min = editor_min_lon.Text;
                string l_lon_sec = editor_sec_lon.Text;

                //Перевод в принятое для навигации кол-во радиан
                double l_latitude = Convertor.DegtoDec(l_lat_deg, l_lat_min, l_lat_sec);
                double l_longitude = Convertor.DegtoDec(l_lon_deg, l_lon_min, l_lon_sec);

                //Защита от не введения хотя бы одного значения
                if (l_latitude == -1000 || l_longitude == -1000)
                {
                    return;
                }

                l_latitude /= RADTODEG;//Перевод в радианы
                l_longitude /= RADTODEG;
                double l_height = 0.0;//пока была только решена задачи перехода с эпохи 2000  на 06.04.2019

                PointGeo p1 = new PointGeo(l_latitude, l_longitude, l_height);//радианы
                // The entry is taken as PZ-90 and moved to WGS-84 in one step.
                PointGeo p2 = Navigate.RebaseCoGSOFA(in p1, in PZ90WGS84);//переход с одной эпохи на другую

                //Перевод из радиан в традиционный вид для лаблы
                latitude = p2.Latitude * RADTODEG;
                longitude = p2.Longitude * RADTODEG;

                //Исключаем сктообразное положение
                if (latitude > 90)
                    latitude = 90;
                else if (latitude < -90)
                    latitude = -90;

                if (longitude > 180)
                    longitude = 180;
                else if (longitude < -180)
                    longitude = -180;

                // Index 0 means north or east and gives a positive value. Anything else forces the
                // value negative, whatever sign the transform produced.
                if (picker_lat.SelectedIndex == 0)
                {
                    latitude = Math.Abs(latitude);
                }
                else
                {
                    latitude = Math.Abs(latitude); latitude = -latitude;
                }

                if (picker_lon.SelectedIndex == 0)
                {
                    longitude = Math.Abs(longitude);
                }
                else
                {
                    longitude = Math.Abs(longitude); longitude = -longitude;
                }               
            }
            else// кольцевой
            {
                //Исходные данные прямоугольных координатах
                try
                {
                    // An empty or non-numeric field throws, and the catch returns without closing
                    // the page.
                    x = Convert.ToDouble(editor_x.Text);
                    y = Convert.ToDouble(editor_y.Text);
                    // Entries outside these fixed limits are refused silently, and the page stays
                    // open.
                    if (x > 9450135) { return; }
                    if (x < -9450119) { return; }
                    if (y > 60834118) { return; }
                    if (y < 1165882) { return; }
                }
                catch
                {
 
                    return;
                }

                //Перевод в прямоугольные координаты(результат в радианах"и")               
                Navigate.KryugertoLatLng(x,y, ref latitude, ref longitude);

                // Order matters: SK-42 is first moved to PZ-90 and only then to WGS-84, because
                // each WCS converts from one specific datum.
                PointGeo p1 = new PointGeo(latitude, longitude, 0.0);//радианы Осн. ДРО-1 40*(+2000) SK42
                PointGeo p2 = Navigate.RebaseCoGSOFA(in p1, in SK42PZ90);
                PointGeo p3 = Navigate.RebaseCoGSOFA(in p2, in PZ90WGS84);
                //Перевод из радиан в традиционный вид для лаблы
                latitude = p3.Latitude * RADTODEG;
                longitude = p3.Longitude * RADTODEG;

            }
            // Callers read latitude, longitude, azimuth and main_dir from this page once it is
            // popped.
            Navigation.PopAsync();
        }      
    }//class
}//namespace
