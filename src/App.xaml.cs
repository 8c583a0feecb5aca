using Microsoft.UI.Xaml;

namespace Solridor.com
{
    public partial class App : Application
    {
        /// <summary>
        /// The one window; the login page swaps its content for Home.
        /// </summary>
        public static Window w;

        public App()
        {
            this.InitializeComponent();
        }

        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            w = new Window();
            w.Content = new MainView();
            w.Activate();
        }
    }
}
