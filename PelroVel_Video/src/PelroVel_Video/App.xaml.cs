using System.Windows;

namespace PelroVel_Video
{
    public partial class App : Application
    {
        /// <summary>
        /// PelroVel starts this program with the id of the link to play as its one argument.
        /// The app closes with the player window: every PlayerSettings panel also makes a hidden
        /// MainWindow of its own, which is never shown or closed.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow o_player = new MainWindow();

            if (e.Args.Length > 0)
            {
                int.TryParse(e.Args[0], out o_player.o_link_id);
            }

            o_player.Show();
        }
    }
}
