using System.Windows;

namespace BrainAppWeb
{
    /// <summary>
    /// The start: the plug-in raises Startup, which shows a new MainPage.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }
    }
}
