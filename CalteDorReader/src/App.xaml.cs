/*
 * Starts the reader: with no command-line argument it shows the usage text and shuts down,
 * otherwise it opens a MainWindow on the argument's full path.
 */
using System.IO;
using System.Windows;

namespace CalteDorReader
{
    /// <summary>
    /// 启动：CalteDorReader.exe &lt;教材目录&gt;
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length == 0)
            {
                MessageBox.Show("CalteDorReader.exe <教材目录>", "CalteDor Reader");
                Shutdown();
                return;
            }
            new MainWindow(Path.GetFullPath(e.Args[0])).Show();
        }
    }
}
