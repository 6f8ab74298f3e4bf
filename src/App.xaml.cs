/*
 * When startup is raised, builds a Page from the startup's init parameters and makes it the root
 * visual.
 */
namespace SyvaLio
{
    using System.Windows;

    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new Page(e.InitParams);
        }
    }
}
