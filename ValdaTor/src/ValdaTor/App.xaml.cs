/*
 * Starts the program. It sets Caliburn.Micro's platform provider, builds the Autofac container
 * with a daily rolling file logger, and hands that container to Caliburn's IoC. It then opens the
 * application database, reads the auto-login user and checks for a newer version before showing
 * the main window. The order matters: OpenAppDataBase resolves its table mappings through IoC, so
 * UseContainer must run first. When an update is found, the updater executable is started and the
 * program shuts down without showing a window.
 */
using Autofac;
using Caliburn.Micro;
using Newtonsoft.Json.Linq;
using RaldaVel;
using RenraVex;
using RenraVex.Tables;
using Serilog;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using ValdaTor.ViewModels;

namespace ValdaTor
{
    /// <summary>
    /// 程序启动:容器、应用数据库、自动登录、版本检查,然后显示主窗口
    /// </summary>
    public partial class App : Application
    {
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            PlatformProvider.Current = new XamlPlatformProvider();
            // Logs go to a Logs folder beside the executable, and the daily rolling interval
            // starts a new file each day.
            var logger = new LoggerConfiguration().WriteTo.File(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "log.txt"), rollingInterval: RollingInterval.Day).CreateLogger();
            AppStart.UseContainer(AppStart.BuildContainer(logger, new WindowManager()));
            // This must run after UseContainer, because it fetches every IAppTableMapping from
            // IoC.
            await AppStart.OpenAppDataBase();
            // A true result means AutoUpdater.exe has been started, so the program quits before
            // any window appears.
            if (await CheckVersionUpdate())
            {
                Shutdown();
                return;
            }
            // WindowSettings gives the main window no system title bar, the same as every window
            // opened through NavigationToWindow.
            await IoC.Get<IWindowManager>().ShowWindowAsync(new MainViewModel(), null, ViewModelBase.WindowSettings);
        }

        /// <summary>
        /// 有新版本时启动 AutoUpdater(与主程序同目录),返回 true 表示应退出
        /// </summary>
        private async Task<bool> CheckVersionUpdate()
        {
            try
            {
                var info = await FileService.ServiceInstance.GetVersionUpdate();
                var exePath = Process.GetCurrentProcess().MainModule.FileName;
                var oldVer = FileVersionInfo.GetVersionInfo(exePath).FileVersion;
                // When the response or its "version" key is missing, newVer is null and the check
                // below returns false.
                var newVer = info?["version"]?.ToString();
                var updater = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoUpdater.exe");
                // System.Version compares each part as a number, so "1.2.10" counts as newer than
                // "1.2.9", where a string comparison would say the opposite. Equal or older
                // versions, or a missing updater file, skip the update.
                if (string.IsNullOrEmpty(newVer) || !File.Exists(updater) || new Version(newVer) <= new Version(oldVer))
                {
                    return false;
                }
                // Each argument is UTF-8 encoded and then Base64 encoded, with null becoming an
                // empty string. The result uses only letters, digits, '+', '/' and '=', so no
                // argument carries spaces or quotes.
                string b64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? ""));
                // The updater gets "update" followed by five encoded values in a fixed order:
                // executable path, old version, new version, description and URL.
                Process.Start(updater, new[] { "update", b64(exePath), b64(oldVer), b64(newVer), b64(info["description"]?.ToString()), b64(info["url"]?.ToString()) });
                return true;
            }
            catch (Exception ex)
            {
                // Any failure here is logged and treated as no update, so startup goes on to the
                // main window.
                IoC.Get<ILogger>().Error(ex, "版本检查失败");
                return false;
            }
        }
    }

    /// <summary>
    /// 启动时的注册与应用数据库(不依赖窗口)
    /// </summary>
    public static class AppStart
    {
        public static IContainer BuildContainer(ILogger logger, IWindowManager windowManager)
        {
            var builder = new ContainerBuilder();
            // A single EventAggregator is shared by every resolve, so all view models publish and
            // subscribe on the same instance.
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterInstance(windowManager).As<IWindowManager>();
            builder.RegisterInstance(logger).As<ILogger>();
            var assembly = typeof(AppStart).Assembly;
            // Every type in this assembly that implements a marker interface is registered under
            // that interface. IoC.GetAll for a marker then yields one new instance of each such
            // type.
            builder.RegisterAssemblyTypes(assembly).AssignableTo<IAppTableMapping>().As<IAppTableMapping>();
            builder.RegisterAssemblyTypes(assembly).AssignableTo<IUserTableMapping>().As<IUserTableMapping>();
            builder.RegisterAssemblyTypes(assembly).AssignableTo<ICourseTableMapping>().As<ICourseTableMapping>();
            builder.RegisterAssemblyTypes(assembly).AssignableTo<IPictureBookTableMapping>().As<IPictureBookTableMapping>();
            return builder.Build();
        }

        public static void UseContainer(IContainer container)
        {
            // An empty key resolves by type alone, and any other key resolves the registration
            // named by that key.
            IoC.GetInstance = (type, key) => string.IsNullOrEmpty(key) ? container.Resolve(type) : container.ResolveNamed(key, type);
            // Resolving IEnumerable of the type returns every registration for it, which becomes
            // the list Caliburn's IoC.GetAll hands out.
            IoC.GetAllInstances = type => ((IEnumerable<object>)container.Resolve(typeof(IEnumerable<>).MakeGenericType(type))).ToList();
            IoC.BuildUp = instance => container.InjectProperties(instance);
        }

        /// <summary>
        /// 创建应用数据库并读取自动登录的用户
        /// </summary>
        public static async Task OpenAppDataBase()
        {
            Directory.CreateDirectory(AppConfigDataInfo.BaseDirectory);
            // Creates the database named "AppData" in the base directory made just above, before
            // any table mapping or query can use it.
            AppDBContext.Instance.CreateDataBase("AppData", AppConfigDataInfo.BaseDirectory);
            await AppDBContext.Instance.InitTableMapping(IoC.GetAll<IAppTableMapping>());
            // This picks the row marked both active and auto-login. When none matches, config is
            // null and UserId and DownloadDirectory keep their values.
            var config = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.IsActivate && p.IsAutoLogin);
            if (config != null)
            {
                AppConfigDataInfo.UserId = config.UserId;
                // An empty FileSavePath falls back to a folder named after the user: UserId 42
                // gives BaseDirectory\42.
                AppConfigDataInfo.DownloadDirectory = !string.IsNullOrEmpty(config.FileSavePath) ? config.FileSavePath : Path.Combine(AppConfigDataInfo.BaseDirectory, $"{config.UserId}");
            }
        }
    }
}
