/*
 * Application class whose startup handler loops over the command-line arguments but takes no
 * action on any of them.
 */
using System.Windows;

namespace WpfApp5
{
    public partial class App : Application
    {
        void Application_Startup(object sender, StartupEventArgs e)
        {
            foreach (string arg in e.Args)
            {
            }
        }

    }
}
