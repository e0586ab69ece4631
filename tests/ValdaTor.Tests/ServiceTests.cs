using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuaroDor;
using RaldaVel;
using RenraVex;
using RenraVex.Tables;
using ShaneControl.DataBase;
using Xunit;

namespace ValdaTor.Tests
{
    [Collection("ApiServer")]
    public class ServiceTests
    {
        private readonly ApiServerFixture api;

        public ServiceTests(ApiServerFixture api) => this.api = api;

        [Fact]
        public async Task Login_StoresUserKeyAndToken_WrongPasswordStoresNothing()
        {
            // The whole config table is snapshotted as JSON so that any change a failed login
            // makes would show.
            var before = JsonConvert.SerializeObject(await AppDBContext.Instance.GetAllEntity<AppConfigTable>());
            var (ok, msg) = await UserService.ServiceInstance.UserLogin(new UserLoginPara { UserName = "demo", Password = "bad", Type = (int)LoginType.Password }, true);
            Assert.False(ok);
            Assert.False(string.IsNullOrEmpty(msg));
            Assert.Equal(before, JsonConvert.SerializeObject(await AppDBContext.Instance.GetAllEntity<AppConfigTable>()));

            var uid = await api.Login();
            Assert.Equal(10001, uid);
            var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == uid);
            Assert.Equal(api.Server.Backend.UserToken(uid), Common.DecryptString(0, user.UserToken));
            Assert.False(string.IsNullOrEmpty(Common.DecryptString(0, user.UserKey)));
        }

        [Fact]
        public async Task Register_WithSmsCode()
        {
            const string mobile = "13900000001";
            var (code, _) = await UserService.ServiceInstance.SendValidateCode(mobile, 2);
            // The send call's own result code is 50009, and the test relies only on that value.
            Assert.Equal("50009", code);
            Assert.False((await UserService.ServiceInstance.UserRegister(mobile, "000000", "secret1")).Flag);

            var (ok, _) = await UserService.ServiceInstance.UserRegister(mobile, api.Server.Backend.SmsCode(mobile), "secret1");
            Assert.True(ok);
            // Registration makes the new user the active config row, and that user row's UserName
            // is the mobile number.
            var cfg = await AppDBContext.Instance.GetEntityByWhere<AppConfigTable>(p => p.IsActivate);
            Assert.Equal(mobile, (await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == cfg.UserId)).UserName);
        }

        [Fact]
        public async Task CourseLists_EncryptedCourseListIsDecrypted()
        {
            await api.Login();
            var grades = await CourseService.ServiceInstance.GetGradeList();
            Assert.Contains(grades.Data, g => g.GradeId == 3);

            var courses = await CourseService.ServiceInstance.GetNewCourseList(1, 3);
            // IsDecode 1 marks a course list that arrived encrypted; the single course 1001 shows
            // that the service decrypted it.
            Assert.Equal("1", courses.IsDecode);
            Assert.Equal(1001, courses.Data.Single().CourseList.Single().CourseId);
            Assert.StartsWith(api.Server.BaseUrl, courses.Data[0].CourseList[0].DownloadUrl);
        }

        [Fact]
        public async Task ExpiredToken_Code50004RenewsKeyAndToken()
        {
            var uid = await api.Login();
            // After expiry, the first call answers 50004 but still carries data, and the service
            // renews the key and token in the user row; the next call then gets 200.
            api.Server.Backend.ExpireToken(uid);

            var renewed = await UserService.ServiceInstance.CheckIsVIP();
            Assert.Equal("50004", renewed.Code);
            Assert.NotNull(renewed.Data["is_vip"]);
            var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == uid);
            Assert.Equal(api.Server.Backend.UserToken(uid), Common.DecryptString(0, user.UserToken));
            Assert.Equal("200", (await UserService.ServiceInstance.CheckIsVIP()).Code);
        }

        // A WeChat order for the 12-month VIP price: unpaid until the server is told; once paid, the cashier's check
        // stores the user's VIP and its end in the user row.
        [Fact]
        public async Task VipOrder_UnpaidUntilTheServerIsTold_PaidMakesTheUserVip()
        {
            // The static AppConfigDataInfo.UserId is set as well as the local, for code that reads
            // the current user from it.
            var uid = AppConfigDataInfo.UserId = await api.Login();
            var vm = new ValdaTor.ViewModelBase();
            var order = await UserService.ServiceInstance.GetUserWeixinPayQrCode(2, 2, uid);
            Assert.StartsWith(api.Server.BaseUrl, order.Data.PayQrCodeUrl);
            Assert.False(await vm.CheckPayIsSuccess(order.Data.OrderId, null));
            Assert.Equal(0, (int)(await UserService.ServiceInstance.CheckIsVIP()).Data["is_vip"]);

            api.Server.Backend.SetOrderPaid(order.Data.OrderId);
            Assert.True(await vm.CheckPayIsSuccess(order.Data.OrderId, null));
            var user = await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == uid);
            Assert.True(user.UserIsVIP);
            // VIPTime is in Unix seconds; its local date must be today's date plus 12 months.
            Assert.Equal(DateTime.Now.AddMonths(12).Date, DateTimeOffset.FromUnixTimeSeconds(user.VIPTime).LocalDateTime.Date);
        }

        [Fact]
        public async Task TestLog_IsRankedAgainstEarlierLogs()
        {
            await api.Login();
            // The first log, at 60 points with no earlier logs, ranks at 100 percent. Resent at
            // 40, it is below the earlier 60 and ranks 0.
            var log = new SynchroTestingExamLogItemInfo { BookId = 1001, TopUnitId = 7, Point = 60, TestResultList = new List<SynchroTestingExamLogTestInfo>() };
            Assert.Equal(100, (await CourseService.ServiceInstance.SetSynchroTestingDataInfo(new[] { log })).Data.Single().ResultPercent);
            log.Point = 40;
            Assert.Equal(0, (await CourseService.ServiceInstance.SetSynchroTestingDataInfo(new[] { log })).Data.Single().ResultPercent);
        }

        [Fact]
        public async Task Comment_WrittenThenListed()
        {
            await api.Login();
            var written = await CourseService.ServiceInstance.WriteCommentRequestSubmit(new CommentRequestInfo { Content = "good unit", NickName = "demo", CommentTarget = 55, CommentType = 10 });
            Assert.Equal("200", written.Code);

            var list = await CourseService.ServiceInstance.GetCourseCommentList(55, 10, 1);
            Assert.Equal("good unit", list.Data.Single().Content);
            // Type 11 for the same target is empty, so the listing filters by comment type as well
            // as target.
            Assert.Empty((await CourseService.ServiceInstance.GetCourseCommentList(55, 11, 1)).Data);
        }

        // The avatar goes up under the user's key (uid 10001) and is the user's head image after the next login.
        [Fact]
        public async Task Files_UploadToOssAndDownloadWithProgress()
        {
            await api.Login();
            // 100000 bytes of 0–255 repeating, produced by the wrap-around of the byte cast.
            var bytes = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            var url = await FileService.ServiceInstance.FileUpload(1, "data/avatar/000/01/00/01_avatar_big.jpg", new MemoryStream(bytes));
            Assert.Equal(api.Server.BaseUrl + "data/avatar/000/01/00/01_avatar_big.jpg", url);
            // The object key lands in picbucket under the oss directory the fixture set, with each
            // path segment as a folder.
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(api.Dir, "oss", "picbucket", "data", "avatar", "000", "01", "00", "01_avatar_big.jpg")));
            // Logging in again refreshes the user row from the server, which now reports the
            // uploaded avatar.
            var uid = await api.Login();
            Assert.Equal(url, (await UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == uid)).UserHeadImage);

            var percents = new List<double>();
            var dir = Path.Combine(api.Dir, "down");
            await FileService.ServiceInstance.DownloadFile(url, "avatar", dir, (s, e) => percents.Add(e.ProgressPercentage));
            Assert.Equal(100, percents.Last());
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(dir, "avatar")));
        }

        [Fact]
        public async Task AudioScore_ComesFromTheUploadedRecording()
        {
            // Amplitude 0.5 gives a clear tone, and the words come back split as hello and world.
            var score = await CourseService.ServiceInstance.GetAudioScoreInfo("hello world", "key", "device", Wav("voiced.wav", 0.5), 2);
            Assert.True(score.ResultInfo.Score > 50);
            Assert.Equal(new[] { "hello", "world" }, score.ResultInfo.SentenceList[0].WordList.Select(w => w.Text));
            Assert.Equal(0, (await CourseService.ServiceInstance.GetAudioScoreInfo("hello world", "key", "device", Wav("silent.wav", 0), 2)).ResultInfo.Score);
        }

        [Fact]
        public async Task VersionUpdate_ReadsTheUpdateFile()
        {
            var update = await FileService.ServiceInstance.GetVersionUpdate();
            Assert.Equal("1.0.0", (string)update["version"]);
            Assert.StartsWith(api.Server.BaseUrl, (string)update["url"]);
        }

        // One second of 16 kHz mono 16-bit PCM: a tone of the given amplitude (0 = silence).
        private string Wav(string name, double amplitude)
        {
            // Files go into the fixture directory under the given name, so a reused name is
            // overwritten.
            var path = Path.Combine(api.Dir, name);
            using var w = new BinaryWriter(File.Create(path));
            // Header sizes: the data is 16000 samples × 2 bytes = 32000, the RIFF size is 36 +
            // 32000, the byte rate is 32000 and the block align is 2.
            w.Write("RIFF"u8); w.Write(36 + 32000); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16); w.Write("data"u8); w.Write(32000);
            // A step of 0.2 rad per sample is about 509 Hz at 16 kHz; amplitude 0.5 peaks at about
            // 16383.
            for (var i = 0; i < 16000; i++)
                w.Write((short)(amplitude * 32767 * Math.Sin(i * 0.2)));
            return path;
        }
    }
}
