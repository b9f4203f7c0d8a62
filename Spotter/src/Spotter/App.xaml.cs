using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Spotter
{
    public partial class App : Application
    {
        [Obsolete]
        public App()
        {
            InitializeComponent();

            // Wrapping the main page in a NavigationPage gives it a navigation stack, so further
            // pages can be pushed and popped from it.
            MainPage = new NavigationPage(new MainPage());
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
