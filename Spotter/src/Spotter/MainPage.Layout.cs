/*
 * Builds the page in code: a black RelativeLayout stacks a full-size hybrid map, buttons, labels,
 * an editor and a centered image, each sized as a fraction of the parent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using Xamarin.CommunityToolkit.Effects;

namespace Spotter
{
    public partial class MainPage : ContentPage
    {
        private RelativeLayout stacklayout_up;
        private Grid grid_mid;
        private Map mapView;
        private Button button_sup, button_gun, button_aim, button_exp, button_tmr;
        private Label label_bearing, label_mag_err, label_sup, label_miss, label_corr, label_time, label_coord;
        private Editor editor_mag_err;
        private Image cross_img;

        /// <summary>
        /// Long-press commands are bound by property name, so they resolve against the
        /// BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            stacklayout_up = new RelativeLayout { BackgroundColor = Color.Black };

            void Place(View view, double? heightFactor, double? widthFactor)
            {
                if (heightFactor.HasValue)
                {
                    double factor = heightFactor.Value;
                    RelativeLayout.SetHeightConstraint(view, Constraint.RelativeToParent(parent => parent.Height * factor));
                }
                if (widthFactor.HasValue)
                {
                    double factor = widthFactor.Value;
                    RelativeLayout.SetWidthConstraint(view, Constraint.RelativeToParent(parent => parent.Width * factor));
                }
                ((System.Collections.Generic.IList<View>)stacklayout_up.Children).Add(view);
            }

            Button CreateButton(string text, string color, double width)
            {
                return new Button
                {
                    FontFamily = "Verdana",
                    Text = text,
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Button)),
                    HeightRequest = 50,
                    WidthRequest = width,
                    BackgroundColor = Color.FromHex(color),
                    BorderColor = Color.White,
                    BorderWidth = 2
                };
            }

            Label CreateLabel(string text, double padding, NamedSize size, Color textColor, Color background)
            {
                return new Label
                {
                    Padding = new Thickness(padding),
                    FontFamily = "Verdana",
                    Text = text,
                    FontSize = Device.GetNamedSize(size, typeof(Label)),
                    TextColor = textColor,
                    BackgroundColor = background
                };
            }

            grid_mid = new Grid();
            mapView = new Map
            {
                MapType = MapType.Hybrid,
                HasScrollEnabled = false,
                ItemTemplate = new DataTemplate()
            };
            mapView.PropertyChanging += mapView_PropertyChanging;
            mapView.PropertyChanged += mapView_PropertyChanged;
            grid_mid.Children.Add(mapView);
            Place(grid_mid, 1, 1);

            button_sup = CreateButton("ОРИЕНТИР", "#1765BA", 120);
            button_sup.HorizontalOptions = LayoutOptions.Start;
            button_sup.VerticalOptions = LayoutOptions.Start;
            button_sup.TranslationX = 3;
            button_sup.TranslationY = 3;
            Place(button_sup, 0.2, 1);

            button_gun = CreateButton("ОРУДИЕ", "#03832E", 120);
            button_gun.HorizontalOptions = LayoutOptions.End;
            button_gun.VerticalOptions = LayoutOptions.Start;
            button_gun.TranslationX = -3;
            button_gun.TranslationY = 3;
            button_gun.SetBinding(TouchEffect.LongPressCommandProperty, "gunLongPress");
            Place(button_gun, 0.2, 1);

            button_aim = CreateButton("ЦЕЛЬ", "#EE0000", 120);
            button_aim.HorizontalOptions = LayoutOptions.Start;
            button_aim.VerticalOptions = LayoutOptions.End;
            button_aim.TranslationX = 3;
            Place(button_aim, 0.992, 1);

            button_exp = CreateButton("НЗР", "#D58002", 120);
            button_exp.HorizontalOptions = LayoutOptions.End;
            button_exp.VerticalOptions = LayoutOptions.End;
            button_exp.TranslationX = -60;
            button_exp.SetBinding(TouchEffect.LongPressCommandProperty, "expLongPress");
            Place(button_exp, 0.992, 1);

            button_tmr = CreateButton("ТМР", "#737373", 70);
            button_tmr.HorizontalOptions = LayoutOptions.Center;
            button_tmr.VerticalOptions = LayoutOptions.End;
            button_tmr.SetBinding(TouchEffect.LongPressCommandProperty, "tmrLongPress");
            Place(button_tmr, 0.992, 0.85);

            label_bearing = CreateLabel("", 2, NamedSize.Large, Color.FromHex("#FFFC00"), Color.FromHex("#000089"));
            label_bearing.HorizontalTextAlignment = TextAlignment.Center;
            label_bearing.HorizontalOptions = LayoutOptions.CenterAndExpand;
            label_bearing.VerticalOptions = LayoutOptions.Start;
            label_bearing.TranslationY = 10;
            label_bearing.SetBinding(TouchEffect.LongPressCommandProperty, "bearLongPress");
            Place(label_bearing, 0.2, 1);

            label_mag_err = CreateLabel(" Магнитное склонение ", 1, NamedSize.Default, Color.White, Color.FromHex("#000089"));
            label_mag_err.HorizontalTextAlignment = TextAlignment.Start;
            label_mag_err.VerticalOptions = LayoutOptions.CenterAndExpand;
            label_mag_err.TranslationX = 3;
            label_mag_err.TranslationY = 60;
            Place(label_mag_err, null, 1);

            editor_mag_err = new Editor
            {
                Keyboard = Keyboard.Telephone,
                FontFamily = "Verdana",
                Text = "0° 0' 0''",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Editor)),
                AutoSize = EditorAutoSizeOption.TextChanges,
                TextColor = Color.FromHex("#FFFC00"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TranslationY = 52,
                MaxLength = 14
            };
            editor_mag_err.SetBinding(TouchEffect.LongPressCommandProperty, "magerrLongPress");
            Place(editor_mag_err, null, 0.92);

            var infoStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TranslationX = 3,
                TranslationY = 88
            };

            label_sup = CreateLabel(" -//- ", 1, NamedSize.Default, Color.FromHex("#00FFFF"), Color.Black);
            label_sup.HorizontalTextAlignment = TextAlignment.Start;
            label_sup.HorizontalOptions = LayoutOptions.FillAndExpand;
            label_sup.VerticalOptions = LayoutOptions.CenterAndExpand;
            label_sup.SetBinding(TouchEffect.LongPressCommandProperty, "supLongPress");
            infoStack.Children.Add(label_sup);

            label_miss = CreateLabel(" -//- ", 1, NamedSize.Default, Color.FromHex("#FFFC00"), Color.Black);
            label_miss.HorizontalTextAlignment = TextAlignment.Start;
            label_miss.HorizontalOptions = LayoutOptions.FillAndExpand;
            label_miss.VerticalOptions = LayoutOptions.CenterAndExpand;
            infoStack.Children.Add(label_miss);

            label_corr = CreateLabel(" -//- ", 1, NamedSize.Default, Color.FromHex("#00FF00"), Color.Black);
            label_corr.HorizontalTextAlignment = TextAlignment.Start;
            label_corr.HorizontalOptions = LayoutOptions.FillAndExpand;
            label_corr.VerticalOptions = LayoutOptions.CenterAndExpand;
            infoStack.Children.Add(label_corr);

            Place(infoStack, null, null);

            cross_img = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Place(cross_img, 1, 1);

            label_time = CreateLabel(" -//- ", 2, NamedSize.Small, Color.FromHex("#00FFFF"), Color.Black);
            label_time.HorizontalTextAlignment = TextAlignment.Start;
            label_time.HorizontalOptions = LayoutOptions.End;
            label_time.VerticalOptions = LayoutOptions.EndAndExpand;
            label_time.TranslationX = 0;
            label_time.TranslationY = -125;
            Place(label_time, 1, 0.98);

            label_coord = CreateLabel("", 5, NamedSize.Body, Color.FromHex("#FFFC00"), Color.FromHex("#000089"));
            label_coord.HorizontalTextAlignment = TextAlignment.Start;
            label_coord.HorizontalOptions = LayoutOptions.Start;
            label_coord.VerticalOptions = LayoutOptions.EndAndExpand;
            label_coord.TranslationX = 3;
            label_coord.TranslationY = -65;
            label_coord.SetBinding(TouchEffect.LongPressCommandProperty, "coordLongPress");
            Place(label_coord, 1, null);

            Content = stacklayout_up;
        }
    }
}
