using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using QuaroDor;
using RaldaVel;
using RenraVex;
using RenraVex.Tables;
using Serilog;
using ShaneControl.DataBase;
using ValdaTor.ViewModels;
using Xunit;

namespace ValdaTor.Tests
{
    // The shell around the jobs: what the window's root hands on to the page it shows.
    [Collection("ApiServer")]
    public class ShellTests
    {
        private readonly ApiServerFixture api;

        public ShellTests(ApiServerFixture api) => this.api = api;

        // The mask reports a payment to the main window's root, whose active item is the maths hub; the
        // lesson page in the hub that asked for the payment reloads its (locked) lessons.
        [Fact]
        public async Task PaymentInTheMainWindowReloadsThePageThatAskedForIt()
        {
            AppStart.UseContainer(AppStart.BuildContainer(new LoggerConfiguration().CreateLogger(), new WindowManager()));
            await api.Login();
            var hub = new ViewModelBase();
            var unit = new MathsSynchroExplainUnitViewModel { CourseType = 1, DoubleItemList = new BindableCollection<MathsSynchroExplainUnitGroupInfo> { new MathsSynchroExplainUnitGroupInfo() } };
            await hub.NavigationToView(unit);

            hub.PaySuccessOperate();

            Assert.Empty(unit.DoubleItemList);
            for (int i = 0; i < 250 && hub.LoadingText != ""; i++)
                await Task.Delay(20);
            Assert.Equal("", hub.LoadingText);
        }

        // Resuming a session whose server token expired: the first call of the start renews the key and
        // token in the user's row, and the start's own write of that row keeps them for the next start.
        [Fact]
        public async Task ResumedSessionKeepsTheTokenRenewedDuringTheStart()
        {
            AppStart.UseContainer(AppStart.BuildContainer(new LoggerConfiguration().CreateLogger(), new WindowManager()));
            var uid = await api.Login();
            api.Server.Backend.ExpireToken(uid);
            AppConfigDataInfo.UserId = uid;

            // The start goes on to the media player, which needs WPF at run time; closing its window (here
            // called directly) drops the download handlers the start subscribed.
            var main = new MainViewModel();
            await Record.ExceptionAsync(() => ((IActivate)main).ActivateAsync());
            await (Task)typeof(MainViewModel).GetMethod("OnDeactivateAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { true, CancellationToken.None });

            var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == uid);
            Assert.Equal(3, user.UserGradeId);
            Assert.Equal(api.Server.Backend.UserToken(uid), Common.DecryptString(0, user.UserToken));
        }
    }
}
