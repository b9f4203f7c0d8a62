/*
 * Xamarin.Forms page that shows a passed-in flight time in an editor and, on button press, stores
 * the edited value in the public fly_time field and returns to the previous page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace Spotter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrefGunPage : ContentPage
    {
        /// <summary>
        /// Holds the constructor's time until a valid entry replaces it.
        /// </summary>
        public double fly_time = 0;

        // ============================

        public PrefGunPage( in double time)
		{
			InitializeComponent ();

            btn_gun_set.Clicked += Btn_gun_set_Clicked;
            flag_img.Source = ImageSource.FromResource("Spotter.Img.flag.png");
            Intro_logo_img.Source = ImageSource.FromResource("Spotter.Img.Intro_logo.png");
            fly_time = time;
            editor_fly_time.Text = fly_time.ToString();
        }

        // ============================

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }



        // =================================================================

        public void Btn_gun_set_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Text "-3.46" becomes 3.5: the sign is dropped, then rounded to one decimal.
                fly_time = Math.Round(Math.Abs(Convert.ToDouble(editor_fly_time.Text)), 1);
                // Skipped when conversion throws, so invalid text keeps the page open and fly_time
                // unchanged.
                Navigation.PopAsync();
            }
            catch { }
        }


    }
}
