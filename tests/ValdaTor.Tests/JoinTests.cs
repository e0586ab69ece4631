using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using QuaveNex.ViewModels;
using RaldaVel;
using RenraVex;
using RenraVex.Tables;
using ShaneControl.DataBase;
using ValdaTor.ViewModels;
using Xunit;

namespace ValdaTor.Tests
{
    // Joins between screens, services and stores that the jobs go through.
    [Collection("ApiServer")]
    public class JoinTests
    {
        private readonly ApiServerFixture api;

        public JoinTests(ApiServerFixture api) => this.api = api;

        [Fact]
        public async Task Relogin_KeepsTheEnglishPracticeBook()
        {
            var uid = await api.Login();
            var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == uid);
            // The row is changed locally and the user logs in again, which checks that the login's
            // own write of the user row leaves PracticeBookId alone.
            user.PracticeBookId = 1001;
            await UserDBContext.Instance.UpdateEntity(user);
            await api.Login();
            Assert.Equal(1001, (await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == uid)).PracticeBookId);
        }

        [Fact]
        public async Task ChosenGradeIsStoredSoTheGradeWindowDoesNotComeBack()
        {
            const string mobile = "13900000009";
            await UserService.ServiceInstance.SendValidateCode(mobile, 2);
            Assert.True((await UserService.ServiceInstance.UserRegister(mobile, api.Server.Backend.SmsCode(mobile), "secret1")).Flag);
            var grade = new GradeViewModel { GradeList = new BindableCollection<GradeLevelInfo> { new GradeLevelInfo { GradeId = 3 } }, CurrentGradeIndex = 0 };
            // The main window that StartStudy opens needs WPF at run time.
            await Record.ExceptionAsync(grade.StartStudy);
            // Level id 3 matches GradeId 3, the grade chosen above.
            Assert.Equal(3, (await UserService.ServiceInstance.GetLevelDataInfo(1)).Data.UserLevelInfo.LevelId);

            // Opened again, the window preselects the stored grade by its place in the list.
            var again = new GradeViewModel();
            await ((IActivate)again).ActivateAsync();
            // 三年级 is grade 3's name, so the index points at the stored GradeId 3.
            Assert.Equal("三年级", again.GradeList[again.CurrentGradeIndex].GradeName);
        }

        [Fact]
        public async Task FinishedSynchroTestUnitShowsItsFlowers()
        {
            await api.Login();
            // Every IoC.GetInstance request now gets a fresh EventAggregator; the assignment is
            // process-wide and stays in place for later tests.
            IoC.GetInstance = (t, k) => new EventAggregator();
            var unit = new SynchroTestingUnitViewModel { UnitList = new BindableCollection<CourseUnitChapterInfoEx> { new CourseUnitChapterInfoEx { ChapterId = 7 } } };
            // UnitId 7 matches the unit's ChapterId 7, so the message marks that entry as
            // finished.
            await unit.HandleAsync(new TestingUnitMessageTran { UnitId = 7, Score = 80 }, CancellationToken.None);
            Assert.True(unit.UnitList[0].IsPraciteFinish);
            // After the finished flag, a score of 80 gives two filled flowers and one empty one.
            Assert.Equal((true, "/Images/levelflower.png", "/Images/levelflower.png", "/Images/levelunflower.png"), await unit.GetUnitFlowers(7));
        }
    }
}
