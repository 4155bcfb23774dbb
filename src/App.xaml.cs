using System.Windows;

namespace DiscordBoard
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // An error on the window's thread, such as a failed video download in the async
            // download, is shown instead of ending the program.
            DispatcherUnhandledException += (sender, e) =>
            {
                MessageBox.Show(e.Exception.Message, "DiscordBoard");
                e.Handled = true;
            };
        }
    }

}
