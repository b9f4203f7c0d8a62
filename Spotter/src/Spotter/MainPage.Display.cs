using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;

namespace Spotter
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Формирования позиций взрыва-корректуры-выноса
        /// </summary>
        private void SolveInfo()
        {
            // Reset all three labels first, so that a block that does not match leaves no text
            // from an earlier call.
            label_sup.Text = " -//- ";
            label_miss.Text = " -//- ";
            label_corr.Text = " -//- ";

            #region Для инициализации
            // Shows the current magnetic error in degree form on every refresh, even when no block
            // below matches.
            editor_mag_err.Text = BRIRERA.Convertor.DectoDeg(mag_err_curr);
            var out_am = "\n Ам » ";
            #endregion

            #region Решение
            #region Только цель и взрыв
            // The blocks below run in order and do not exclude each other, so when several match,
            // the last one to write a label wins. Here the course from target to burst is in
            // radians and the magnetic error is turned from degrees to radians, so Cos gives the
            // north part and Sin the east part. For example, 100 m at 30° (0.5236 rad) gives North
            // 87 m and East 50 m.
            if (list_aim.Count > 0 && list_exp.Count > 0)
            {
                // Получить координаты цель и взрыв и взять от них поправки и вынос
                if (_aim == null || _exp == null)
                    return;
                // Ам = угол на разрыв - МС учета курса магнит
                var r_am = BRIRERA.Navigate.Course(_aim, _exp) - (mag_err_curr / RADTODEG);

                // Если курс будет равно 360 сделать его равным 0
                if (r_am == 360)
                    r_am = 0;

                // Расстояние до взрыв [округлить без дес.знака]        
                var dist = Math.Round(BRIRERA.Navigate.Distance(_aim, _exp), 0);

                // Вынос на север [округлить без дес.знака]
                var r_s = Math.Round(dist * Math.Cos(r_am), 0); /* Формула выноса */
                // Вынос на восток [округлить без дес.знака]
                var r_v = Math.Round(dist * Math.Sin(r_am), 0); /* Формула выноса */

                // A plain target-and-burst pair has no battery, so there is no aiming line to
                // show.
                label_sup.Text = $" -//- ";

                // Вывод выносов
                var out_vin = $" НЗР » ";
                // A zero offset counts as North, or as East. The label shows only the magnitude and
                // puts the sign into the direction word.
                if (r_s >= 0) { out_vin += $"Север "; } else { out_vin += $"Юг "; }
                out_vin += $"{Math.Abs(r_s)}м │";
                if (r_v >= 0) { out_vin += $" Восток "; } else { out_vin += $" Запад "; }
                out_vin += $"{Math.Abs(r_v)}м ";

                label_miss.Text = $"{out_vin}";
                label_corr.Text = $" -//- ";
            }
            #endregion

            #region только батарея
            // With no target marked, only the active battery, its flight time and ОН are shown.
            // num_gun_act must be a valid index into both list_gun and list_fly_time.
            if (list_aim.Count == 0 && list_gun.Count > 0)
            {
                // Вывод окно батареи с временем полета
                var _str = $"{list_gun[num_gun_act].Label}"
                    + $" (время полета {list_fly_time[num_gun_act]} сек.)"
                    + $"\n ОН = {BRIRERA.Convertor.ToThousand(main_dir)}";
                label_sup.Text = _str;
                label_miss.Text = $" -//- ";
                label_corr.Text = $" -//- ";
            }
            #endregion

            #region цель и батарея
            // The battery aims at the point returned by Koriolis for the flight time, not at the
            // marked target itself.
            if (list_aim.Count > 0 && list_gun.Count > 0)
            {
                // Получить координаты батарея, цель
                if (_aim == null || _gun == null)
                    return;

                // Получить направление и дистанцию на корригированной цель
                var _korig2 = BRIRERA.Navigate.Koriolis(_gun, _aim, list_fly_time[num_gun_act]);
                // Course and Heading return radians and are turned into degrees before the
                // magnetic error, in degrees, is taken away. The result is rounded to 0.01° and
                // wrapped into [0, 360).
                var pe_kurs2 = Math.Round(BRIRERA.Navigate.Course(_gun, _korig2) * RADTODEG - mag_err_curr, 2);
                var pe_head2 = Math.Round(BRIRERA.Navigate.Heading(_gun, _korig2) * RADTODEG - mag_err_curr, 2);
                pe_kurs2 = Math.Round((pe_kurs2 + 360) % 360, 2);
                var pe_dist2 = Math.Round(BRIRERA.Navigate.Distance(_gun, _korig2), 0);

                // Параметры поправки
                var pe_popr = (pe_kurs2 - main_dir);                                     // Направление             
                // Brings the difference from ОН into the range (-180, 180], so the turn is the
                // short way round. For example, 350 − 10 = 340 becomes −20.
                if (pe_popr > 180) { pe_popr = pe_popr - 360; } else if (pe_popr <= -180) { pe_popr = pe_popr + 360; }
                pe_popr = Math.Round(pe_popr, 2);
                // Вывод окно
                var _str = $"{list_gun[num_gun_act].Label}"
                    + $" (время полета {list_fly_time[num_gun_act]} сек.)"
                    + $"{out_am}{pe_kurs2}° │ {pe_head2}° {BRIRERA.Convertor.ToThousand(pe_head2)} │ Дальность {pe_dist2}м "
                    + $"\n ОН = {BRIRERA.Convertor.ToThousand(main_dir)} » {pe_popr}° {BRIRERA.Convertor.ToThousand(pe_popr)}";
                label_sup.Text = _str;
                label_miss.Text = $" -//- ";
                label_corr.Text = $" -//- ";
            }
            #endregion

            #region цель взрыв батарея
            // This block overwrites the labels set by the target-and-burst block and the
            // target-and-battery block.
            if ((list_aim.Count > 0 && list_exp.Count > 0) && list_gun.Count > 0)
            {
                // Получить координаты батарея цель разрыв
                if (_aim == null || _exp == null || _gun == null)
                    return;

                // Получить координаты корректуры
                var _korig1 = BRIRERA.Navigate.Koriolis(_gun, _aim, list_fly_time[num_gun_act]);
                // Ам = угол на разрыв - МС учета курса магнит
                var r_am = BRIRERA.Navigate.Course(_aim, _exp) - (mag_err_curr / RADTODEG);
                // Если курс будет равно 360 сделать его равным 0
                if (r_am == 360)
                    r_am = 0;
                // Расстояние до взрыв [округлить без дес.знака]        
                var dist = Math.Round(BRIRERA.Navigate.Distance(_aim, _exp), 0);

                // Получить направление и дистанцию на корригированной цель
                var pe_kurs2 = Math.Round(BRIRERA.Navigate.Course(_gun, _korig1) * RADTODEG - mag_err_curr, 2);
                var pe_head2 = Math.Round(BRIRERA.Navigate.Heading(_gun, _korig1) * RADTODEG - mag_err_curr, 2);
                pe_kurs2 = Math.Round((pe_kurs2 + 360) % 360, 2);
                var pe_dist2 = Math.Round(BRIRERA.Navigate.Distance(_gun, _korig1), 0);

                // Вынос на север [округлить без дес.знака]
                var r_s = Math.Round(dist * Math.Cos(r_am), 0); /* Формула выноса */
                // Вынос на восток [округлить без дес.знака]
                var r_v = Math.Round(dist * Math.Sin(r_am), 0); /* Формула выноса */

                // Параметры поправки к разрыву
                var gun_exp_head = BRIRERA.Navigate.Heading(_gun, _exp) * RADTODEG;
                // Both headings are in degrees without the magnetic error. The error would cancel
                // in the difference anyway.
                var pe_head1 = BRIRERA.Navigate.Heading(_gun, _korig1) * RADTODEG;
                var gun_exp_dist = Math.Round(BRIRERA.Navigate.Distance(_gun, _exp), 0);
                // The value is rounded before it is wrapped, and the output below uses its sign.
                // Zero or above is shown as Право, below zero as Лево.
                var pe_popr_exp = Math.Round(pe_head1 - gun_exp_head, 2);
                if (pe_popr_exp > 180) { pe_popr_exp = pe_popr_exp - 360; } else if (pe_popr_exp <= -180) { pe_popr_exp = pe_popr_exp + 360; }

                // Параметры поправки
                var pe_popr = (pe_kurs2 - main_dir);                                     // Направление             
                if (pe_popr > 180) { pe_popr = pe_popr - 360; } else if (pe_popr <= -180) { pe_popr = pe_popr + 360; }
                pe_popr = Math.Round(pe_popr, 2);
                // A positive value means the corrected target lies farther from the battery than
                // the burst, shown as Дальше. Zero also counts as Дальше.
                var pe_popr_dist = (pe_dist2 - gun_exp_dist);                                // Дистанция                   

                // Вывод окно
                var _str = $"{list_gun[num_gun_act].Label}"
                    + $" (время полета {list_fly_time[num_gun_act]} сек.)"
                    + $"{out_am}{pe_kurs2}° │ {pe_head2}° {BRIRERA.Convertor.ToThousand(pe_head2)} │ Дальность {pe_dist2}м "
                    + $"\n ОН = {BRIRERA.Convertor.ToThousand(main_dir)} » {pe_popr}° {BRIRERA.Convertor.ToThousand(pe_popr)}";
                label_sup.Text = _str;

                // Вывод выносов
                var out_vin = $" НЗР » ";
                if (r_s >= 0) { out_vin += $"Север "; } else { out_vin += $"Юг "; }
                out_vin += $"{Math.Abs(r_s)}м │";
                if (r_v >= 0) { out_vin += $" Восток "; } else { out_vin += $" Запад "; }
                out_vin += $"{Math.Abs(r_v)}м ";

                label_miss.Text = $"{out_vin}";

                // Вывод поправок C корр
                var out_corr = $"";
                if (pe_popr_exp >= 0) { out_corr = $" ∆ » Право {Math.Abs(pe_popr_exp)}° {BRIRERA.Convertor.ToThousand(pe_popr_exp)}"; if (pe_popr_dist >= 0) { out_corr = out_corr + $" │ Дальше {Math.Abs(pe_popr_dist)}м "; } else { out_corr = out_corr + $" │ Ближе {Math.Abs(pe_popr_dist)}м "; } }
                else { out_corr = out_corr + $" ∆ » Лево {Math.Abs(pe_popr_exp)}° {BRIRERA.Convertor.ToThousand(pe_popr_exp)}"; if (pe_popr_dist >= 0) { out_corr = out_corr + $" │ Дальше {Math.Abs(pe_popr_dist)}м "; } else { out_corr = out_corr + $" │ Ближе {Math.Abs(pe_popr_dist)}м "; } }

                label_corr.Text = $"{out_corr}";
            }
            #endregion

            #region цель, батарея, наблюдатель
            // Runs after the target-burst-battery block. When an observer is marked, this
            // overwrites label_sup and puts label_miss and label_corr back to the placeholder,
            // even when a burst is present. The last block then restores them if a burst exists.
            if ((list_aim.Count > 0 && list_gun.Count > 0) && list_sup.Count > 0)
            {
                // Получить координаты цели, батарея, наблюдателя
                if (_aim == null || _gun == null || _sup == null)
                    return;

                // Получить направление и дистанцию на корригированной цель
                var _korig2 = BRIRERA.Navigate.Koriolis(_gun, _aim, list_fly_time[num_gun_act]);
                var pe_kurs2 = Math.Round(BRIRERA.Navigate.Course(_gun, _korig2) * RADTODEG - mag_err_curr, 2);
                var pe_head2 = Math.Round(BRIRERA.Navigate.Heading(_gun, _korig2) * RADTODEG - mag_err_curr, 2);
                pe_kurs2 = Math.Round((pe_kurs2 + 360) % 360, 2);
                var pe_dist2 = Math.Round(BRIRERA.Navigate.Distance(_gun, _korig2), 0);

                // Параметры наблюдателя
                var gun_sup_head = BRIRERA.Navigate.Heading(_gun, _sup) * RADTODEG;  // Точный КОП наблюдателя от батареи в динах и град.                
                // The angle at the battery between the line to the observer and the line to the
                // corrected target, wrapped to (-180, 180] on the next line.
                var sup_head = Math.Round((BRIRERA.Navigate.Heading(_gun, _korig2) * RADTODEG) - gun_sup_head, 2);                     // КОП наблюдателя от батареи в град. ПРЯМОЙ
                if (sup_head > 180) { sup_head = sup_head - 360; } else if (sup_head <= -180) { sup_head = sup_head + 360; }

                // Результативная поправка
                var pe_popr = (pe_kurs2 - main_dir);                                     // Направление             
                if (pe_popr > 180) { pe_popr = pe_popr - 360; } else if (pe_popr <= -180) { pe_popr = pe_popr + 360; }
                pe_popr = Math.Round(pe_popr, 2);

                // Вывод окно
                var _str = $"{list_gun[num_gun_act].Label}"
                    + $" (время полета {list_fly_time[num_gun_act]} сек.)"
                    + $"{out_am}{pe_kurs2}° │ {pe_head2}° {BRIRERA.Convertor.ToThousand(pe_head2)} │ Дальность {pe_dist2}м "
                    + $"\n ОН = {BRIRERA.Convertor.ToThousand(main_dir)} » {pe_popr}° {BRIRERA.Convertor.ToThousand(pe_popr)}"
                    + $"\n Ор » {sup_head}° {BRIRERA.Convertor.ToThousand(sup_head)}";
                label_sup.Text = _str;

                label_miss.Text = $" -//- ";
                label_corr.Text = $" -//- ";
            }
            #endregion

            #region цель, взрыв, батарея, наблюдатель
            // All four kinds of point are present. This is the last block, so its text is what is
            // finally displayed.
            if ((list_aim.Count > 0 && list_exp.Count > 0) && list_gun.Count > 0 && list_sup.Count > 0)
            {
                // Получить координаты цели взрыв батареи наблюдателя
                if (_aim == null || _exp == null || _gun == null || _sup == null)
                    return;

                // Получить координаты корректуры
                var _korig1 = BRIRERA.Navigate.Koriolis(_gun, _aim, list_fly_time[num_gun_act]);

                // Ам = угол на разрыв - МС учета курса магнит
                var r_am = BRIRERA.Navigate.Course(_aim, _exp) - (mag_err_curr / RADTODEG);

                // Если курс будет равно 360 сделать его равным 0
                if (r_am == 360)
                    r_am = 0;

                // Расстояние до взрыв [округлить без дес.знака]        
                var dist = Math.Round(BRIRERA.Navigate.Distance(_aim, _exp), 0);

                // Вынос на север [округлить без дес.знака]
                var r_s = Math.Round(dist * Math.Cos(r_am), 0); /* Формула выноса */
                // Вынос на восток [округлить без дес.знака]
                var r_v = Math.Round(dist * Math.Sin(r_am), 0); /* Формула выноса */

                // Параметры поправки к разрыву
                var gun_sup_head = BRIRERA.Navigate.Heading(_gun, _sup) * RADTODEG;     // Параметры наблюдателя
                var pe_head1 = BRIRERA.Navigate.Heading(_gun, _korig1) * RADTODEG;
                // Ор is the angle at the battery between the observer and the corrected target,
                // as in the block above.
                var sup_head = Math.Round(pe_head1 - gun_sup_head, 2);
                if (sup_head > 180) { sup_head = sup_head - 360; } else if (sup_head <= -180) { sup_head = sup_head + 360; }

                // Параметры корректуры    
                var pe_kurs2 = Math.Round(BRIRERA.Navigate.Course(_gun, _korig1) * RADTODEG - mag_err_curr, 2);
                var pe_head2 = Math.Round(BRIRERA.Navigate.Heading(_gun, _korig1) * RADTODEG - mag_err_curr, 2);
                pe_kurs2 = Math.Round((pe_kurs2 + 360) % 360, 2);
                var pe_dist2 = Math.Round(BRIRERA.Navigate.Distance(_gun, _korig1), 0);

                // Параметры дистанции
                var gun_exp_head = BRIRERA.Navigate.Heading(_gun, _exp) * RADTODEG;
                var gun_exp_dist = Math.Round(BRIRERA.Navigate.Distance(_gun, _exp), 0);         // Дист от батареи до взрыва

                // Параметры поправки                    
                var pe_popr_exp = Math.Round(pe_head1 - gun_exp_head, 2);                                     // Направление на разрыв
                if (pe_popr_exp > 180) { pe_popr_exp = pe_popr_exp - 360; } else if (pe_popr_exp <= -180) { pe_popr_exp = pe_popr_exp + 360; }
                var pe_popr = (pe_kurs2 - main_dir);                                     // Направление             
                if (pe_popr > 180) { pe_popr = pe_popr - 360; } else if (pe_popr <= -180) { pe_popr = pe_popr + 360; }
                pe_popr = Math.Round(pe_popr, 2);
                // Range from the battery to the corrected target minus range from the battery to
                // the burst. A positive value, or zero, is shown as Дальше.
                var pe_popr_dist = pe_dist2 - gun_exp_dist;                         // Дистанция на разрыв                

                // Вывод окно
                var _str = $"{list_gun[num_gun_act].Label}"
                    + $" (время полета {list_fly_time[num_gun_act]} сек.)"
                    + $"{out_am}{pe_kurs2}° │ {pe_head2}° {BRIRERA.Convertor.ToThousand(pe_head2)} │ Дальность {pe_dist2}м "
                    + $"\n ОН = {BRIRERA.Convertor.ToThousand(main_dir)} » {pe_popr}° {BRIRERA.Convertor.ToThousand(pe_popr)}"
                    + $"\n Ор » {sup_head}° {BRIRERA.Convertor.ToThousand(sup_head)}";
                label_sup.Text = _str;

                // Вывод выносов
                var out_vin = $" НЗР » ";
                if (r_s >= 0) { out_vin += $"Север "; } else { out_vin += $"Юг "; }
                out_vin += $"{Math.Abs(r_s)}м │";
                if (r_v >= 0) { out_vin += $" Восток "; } else { out_vin += $" Запад "; }
                out_vin += $"{Math.Abs(r_v)}м ";

                label_miss.Text = $"{out_vin}";

                // Вывод поправок C корр
                var out_corr = $"";
                if (pe_popr_exp >= 0) { out_corr = $" ∆ » Право {Math.Abs(pe_popr_exp)}° {BRIRERA.Convertor.ToThousand(pe_popr_exp)}"; if (pe_popr_dist >= 0) { out_corr = out_corr + $" │ Дальше {pe_popr_dist}м "; } else { out_corr = out_corr + $" │ Ближе {Math.Abs(pe_popr_dist)}м "; } }
                else { out_corr = out_corr + $" ∆ » Лево {Math.Abs(pe_popr_exp)}° {BRIRERA.Convertor.ToThousand(pe_popr_exp)}"; if (pe_popr_dist >= 0) { out_corr = out_corr + $" │ Дальше {pe_popr_dist}м "; } else { out_corr = out_corr + $" │ Ближе {Math.Abs(pe_popr_dist)}м "; } }

                label_corr.Text = $"{out_corr}";
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Обновление позиций пинов
        /// </summary>
        private void PinsDraw()
        {
            // Pins are rebuilt from the lists on every call, so the lists are the only record of
            // what is on the map. Only the first observer and the first target are drawn.
            mapView.Pins.Clear();

            #region Отрисовка батарей
            if (list_gun.Count > 0)
                for (int i = 0; i < list_gun.Count; i++)
                {
                    // ZIndex follows the list order, so a battery added later is drawn above
                    // earlier ones.
                    list_gun[i].ZIndex = i;
                    mapView.Pins.Add(list_gun[i]);
                }
            #endregion
            #region Отрисовка наблюдателя
            if (list_sup.Count > 0)
                mapView.Pins.Add(list_sup[0]);
            #endregion
            #region Отрисовка цели
            if (list_aim.Count > 0)
                mapView.Pins.Add(list_aim[0]);
            #endregion
            #region Отрисовка разрывов
            if (list_exp.Count > 0)
            {
                for (int i = 0; i < list_exp.Count; i++)
                {
                    var j = i + 1;
                    // Burst labels are given again from the list position, starting at 1, on every
                    // redraw. Removing one burst renumbers the ones after it.
                    list_exp[i].Label = $"Разрыв {j}";
                    mapView.Pins.Add(list_exp[i]);
                }
            }
            #endregion
            #region Отрисовка замера
            if (list_time.Count > 0)
                for (int i = 0; i < list_time.Count; i++)
                {
                    mapView.Pins.Add(list_time[i]);
                }
            #endregion
        }
        /// <summary>
        /// Обновление окружностей на карте
        /// </summary>
        private void CirclesDraw()
        {
            // All rings are centred on position_aim. Their radii are the distances covered in 5 to
            // 50 seconds, which TimeLabelUpdate works out.
            mapView.Circles.Clear();

            var circle_one = new Circle()
            {
                Center = position_aim,
                Radius = new Distance(dist5),
                StrokeColor = Color.FromHex("#FFff00ff"),
                StrokeWidth = 1,
                FillColor = Color.FromHex("#00FFC0CB")
            };
            var circle_two = new Circle()
            {
                Center = position_aim,
                Radius = new Distance(dist10),
                StrokeColor = Color.FromHex("#FFffba00"),
                StrokeWidth = 1,
                FillColor = Color.FromHex("#00FFC0CB")
            };
            var circle_three = new Circle()
            {
                Center = position_aim,
                Radius = new Distance(dist20),
                StrokeColor = Color.FromHex("#FFffff00"),
                StrokeWidth = 1,
                FillColor = Color.FromHex("#00FFC0CB")
            };
            var circle_four = new Circle()
            {
                Center = position_aim,
                Radius = new Distance(dist30),
                StrokeColor = Color.FromHex("#FF00ff00"),
                StrokeWidth = 1,
                FillColor = Color.FromHex("#00FFC0CB")
            };
            var circle_five = new Circle()
            {
                Center = position_aim,
                Radius = new Distance(dist40),
                StrokeColor = Color.FromHex("#FF00ffff"),
                StrokeWidth = 1,
                FillColor = Color.FromHex("#00FFC0CB")
            };
            var circle_six = new Circle()
            {
                Center = position_aim,
                Radius = new Distance(dist50),
                StrokeColor = Color.FromHex("#FF5fa0ff"),
                StrokeWidth = 1,
                FillColor = Color.FromHex("#00FFC0CB")
            };

            mapView.Circles.Add(circle_one);
            mapView.Circles.Add(circle_two);
            mapView.Circles.Add(circle_three);
            mapView.Circles.Add(circle_four);
            mapView.Circles.Add(circle_five);
            mapView.Circles.Add(circle_six);
        }
        /// <summary>
        /// Обновление таблицы времени
        /// </summary>
        private void TimeLabelUpdate()
        {
            // A time of zero would divide by zero. The label is reset, and the ring distances keep
            // their last values.
            if (time == 0)
            {
                label_time.Text = $" -//- ";
                return;
            }

            // Speed in metres per second, from the distance between the two timed points. For
            // example, 100 m in 20 s gives 5 m/s, which is 18 km/h, with 25 m shown for 5 s and
            // 250 m for 50 s.
            var one_second = BRIRERA.Navigate.Distance(_time_in, _time_out) / time;
            var _spd_kmh = Math.Round((one_second * 3.6), 1);
            dist5 = one_second * 5;
            dist10 = one_second * 10;
            dist20 = one_second * 20;
            dist30 = one_second * 30;
            dist40 = one_second * 40;
            dist50 = one_second * 50;

            // Label text and map circles are changed on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                label_time.Text = " T → " + Convert.ToString(Math.Round(time, 1)) + " cек. \n V → " + Convert.ToString(Math.Round(_spd_kmh, 1)) + " км/ч \n 5 сек. → " + Convert.ToString(Math.Round(dist5, 0)) + " м \n 10 сек. → " + Convert.ToString(Math.Round(dist10, 0)) + " м \n 20 сек. → " + Convert.ToString(Math.Round(dist20, 0)) + " м \n 30 сек. → " + Convert.ToString(Math.Round(dist30, 0)) + " м \n 40 сек. → " + Convert.ToString(Math.Round(dist40, 0)) + " м \n 50 сек. → " + Convert.ToString(Math.Round(dist50, 0)) + " м ";

                // Rings are drawn only when a target exists, because they are centred on it.
                if (list_aim.Count > 0)
                {
                    CirclesDraw();
                }
            });
        }
    }
}
