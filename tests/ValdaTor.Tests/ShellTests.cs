using System.Threading.Tasks;
using Caliburn.Micro;
using RenraVex;
using Serilog;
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
    }
}
