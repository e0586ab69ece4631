/*
 * Entry point. It shows the update prompt only when there are exactly six arguments and the first
 * is "update"; any other call exits silently. Arguments one to five feed MainWindow in order.
 */
using System.Windows;

namespace AutoUpdater
{
    /// <summary>
    /// Startup.xaml 的交互逻辑
    /// </summary>
    public partial class Startup : Application
    {
        [System.STAThreadAttribute()]
        static void Main(string[] args)
        {
            if (args.Length!=6||args[0]!="update")
            {
                return;
            }
            var mainWindow = new MainWindow() ;
            mainWindow.InitlizeDataParamter(args[1],args[2],args[3],args[4],args[5]);
            Startup startup = new Startup();
            startup.Run(mainWindow);
        }
    }
}
