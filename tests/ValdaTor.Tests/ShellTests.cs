using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using QuaroDor;
using QuaveNex.ViewModels;
using RaldaVel;
using RenraVex;
using RenraVex.Tables;
using Serilog;
using ShaneControl.DataBase;
using ValdaTor.ViewModels;
using Xunit;

namespace ValdaTor.Tests
{
    // The start, the shell and the account jobs.
    [Collection("ApiServer")]
    public class ShellTests
    {
        private readonly ApiServerFixture api;

        public ShellTests(ApiServerFixture api)
        {
            this.api = api;
            AppStart.UseContainer(AppStart.BuildContainer(new LoggerConfiguration().CreateLogger(), new WindowManager()));
        }

        // A newly registered user (password "secret1") whose account the test may change.
        private async Task<int> NewUser(string mobile)
        {
            await UserService.ServiceInstance.SendValidateCode(mobile, 2);
            Assert.True((await UserService.ServiceInstance.UserRegister(mobile, api.Server.Backend.SmsCode(mobile), "secret1")).Flag);
            return AppConfigDataInfo.UserId = (await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.IsActivate)).UserId;
        }

        private static async Task<bool> CanLogin(string name, string password)
            => (await UserService.ServiceInstance.UserLogin(new UserLoginPara { UserName = name, Password = password }, true)).Flag;

        // The mask reports a payment to the main window's root, whose active item is the maths hub; the
        // lesson page in the hub that asked for the payment reloads its (locked) lessons.
        [Fact]
        public async Task PaymentInTheMainWindowReloadsThePageThatAskedForIt()
        {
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

        // An added textbook is kept for the server (leaving the add page then needs WPF); the shelf's sync sends it and
        // shows the server's list, so it is on the shelf of a computer that has no row for it.
        [Fact]
        public async Task TextbookAddedIsOnTheShelfAfterASync()
        {
            await NewUser("13900000026");
            await Record.ExceptionAsync(() => new AddCourseViewModel().SelectedCourseBook(new CourseInfoEx { CourseId = 1001, CourseName = "英语三年级上册", DownloadUrl = "" }));
            foreach (var row in await UserDBContext.Instance.GetAllEntity<CourseTable>())
                await UserDBContext.Instance.DeleteEntity(row);

            var shelf = new TextBookManagerViewModel();
            await ((IActivate)shelf).ActivateAsync();
            Assert.Equal("(PEP 3A)", shelf.CourseList.Single(c => c.CourseId == 1001).CourseShortName);
        }

        // Leaving an account page after a change closes its window, which needs WPF at run time.
        [Fact]
        public async Task NicknameChangeIsKeptByTheServerAndTheUserRow()
        {
            var uid = await NewUser("13900000021");
            await Record.ExceptionAsync(new ModifyAccountViewModel { NewNickName = " 新的昵称呀 ", FinishOpacity = 1 }.SubmitInfo);
            Assert.Equal("新的昵称呀", (await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == uid)).UserName);
        }

        [Fact]
        public async Task PasswordChangeNeedsTheCurrentPassword()
        {
            await NewUser("13900000022");
            var vm = new ModifyPasswordViewModel { Password = "wrong1", NewPassword = "secret2", VerifyPassword = "secret2", FinishOpacity = 1 };
            await vm.SubmitInfo();
            Assert.True(vm.IsShowPasswordError);
            vm.Password = "secret1";
            await Record.ExceptionAsync(vm.SubmitInfo);
            Assert.True(await CanLogin("13900000022", "secret2"));
        }

        [Fact]
        public async Task PhoneRebindStoresTheNewNumber()
        {
            var uid = await NewUser("13900000023");
            await UserService.ServiceInstance.SendValidateCode("13900000024", 4);
            var vm = new ModifyPhoneViewModel { Mobile = "139****0023", NewMobile = "13900000024", ValidCode = api.Server.Backend.SmsCode("13900000024"), Password = "secret1", FinishOpacity = 1 };
            await Record.ExceptionAsync(vm.SubmitInfo);
            var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == uid);
            Assert.Equal("13900000024", Common.DecryptString(0, user.UserMobile, false));
        }

        [Fact]
        public async Task RetrievedPasswordLogsIn()
        {
            await NewUser("13900000025");
            await UserService.ServiceInstance.SendValidateCode("13900000025", 3);
            var vm = new RetrievePasswordViewModel { Mobile = "13900000025", ValidCode = api.Server.Backend.SmsCode("13900000025"), Password = "secret3", VerifyPassword = "secret3", FinishOpacity = 1 };
            await Record.ExceptionAsync(vm.SubmitInfo);
            Assert.True(await CanLogin("13900000025", "secret3"));
        }
    }
}
