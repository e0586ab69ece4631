/*
 * Checks that the start container registers the table mappings and a single event aggregator, then
 * that opening the app database takes the user id from a stored config row only when that row
 * allows auto-login. The test points the shared database context, base directory and user id at a
 * temporary folder, and the finally block puts all three back so later tests see the old state.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using RenraVex;
using RenraVex.Tables;
using Serilog;
using ShaneControl.DataBase;
using ValdaTor;
using Xunit;

namespace ValdaTor.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task StartRegistersEveryTableAndAppliesAutoLogin()
        {
            // IoC resolves through the container that UseContainer installs, so this must run
            // before any IoC call below.
            AppStart.UseContainer(AppStart.BuildContainer(new LoggerConfiguration().CreateLogger(), new WindowManager()));
            Assert.Contains(IoC.GetAll<IUserTableMapping>(), p => p is UserInfoTable);
            Assert.Contains(IoC.GetAll<IUserTableMapping>(), p => p is UserDataCacheTable);
            Assert.Contains(IoC.GetAll<IAppTableMapping>(), p => p is AppConfigTable);
            // These counts are exact, so adding or removing a course or picture-book table class
            // changes them.
            Assert.Equal(13, IoC.GetAll<ICourseTableMapping>().Count());
            Assert.Equal(3, IoC.GetAll<IPictureBookTableMapping>().Count());
            // Getting the same instance twice shows the aggregator is registered as a singleton.
            Assert.Same(IoC.Get<IEventAggregator>(), IoC.Get<IEventAggregator>());

            // Captured before BaseDirectory is replaced, so the finally block can restore the
            // originals.
            var (db, dir, uid) = (AppDBContext.Instance.DbContext, AppConfigDataInfo.BaseDirectory, AppConfigDataInfo.UserId);
            AppConfigDataInfo.BaseDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                // The first open creates the app database in the temp folder, which gives
                // AddEntity a store to write to.
                await AppStart.OpenAppDataBase();
                await AppDBContext.Instance.AddEntity(new AppConfigTable { UserId = 7, IsActivate = true, IsAutoLogin = false });
                await AppStart.OpenAppDataBase();
                // With IsAutoLogin false, reopening leaves UserId at its saved value instead of 7.
                Assert.Equal(uid, AppConfigDataInfo.UserId);
                var config = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.UserId == 7);
                config.IsAutoLogin = true;
                await AppDBContext.Instance.UpdateEntity(config);
                await AppStart.OpenAppDataBase();
                Assert.Equal(7, AppConfigDataInfo.UserId);
                // Once auto-login applies, the download folder is the user id under the base
                // directory, here BaseDirectory/7.
                Assert.Equal(Path.Combine(AppConfigDataInfo.BaseDirectory, "7"), AppConfigDataInfo.DownloadDirectory);
            }
            finally
            {
                // The drop runs before the restore because it acts on the context currently held
                // by the instance.
                await AppDBContext.Instance.DropDataBase();
                (AppDBContext.Instance.DbContext, AppConfigDataInfo.BaseDirectory, AppConfigDataInfo.UserId) = (db, dir, uid);
            }
        }
    }
}
