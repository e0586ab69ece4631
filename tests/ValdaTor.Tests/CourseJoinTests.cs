/*
 * xUnit tests that drive the client's view models against a shared API server fixture: each builds
 * a view model, calls one action or activates it, then checks the resulting state. The constructor
 * rebuilds the application container before every test, so IoC lookups made inside view models go
 * through fresh services. Several tests log in first, write files into the fixture's directory or
 * stub responses into the server's data directory, and delete the stubs in a finally block. Tests
 * in the same xUnit collection do not run in parallel, which matters because they share the
 * server, its files and static settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using QuaroDor;
using QuaveNex.ViewModels;
using RaldaVel;
using RenraVex;
using RenraVex.Tables;
using Serilog;
using ShaneControl.DataBase;
using SharpCompress.Common;
using SharpCompress.Writers;
using ValdaTor.ViewModels;
using Xunit;

namespace ValdaTor.Tests
{
    [Collection("ApiServer")]
    public class CourseJoinTests
    {
        /// <summary>
        /// Supplies the server, its base URL, a working directory and a login helper.
        /// </summary>
        private readonly ApiServerFixture api;

        public CourseJoinTests(ApiServerFixture api)
        {
            this.api = api;
            // xUnit creates a new instance of the class for each test, so this runs once per test.
            // The logger has no sinks, so its output is discarded.
            AppStart.UseContainer(AppStart.BuildContainer(new LoggerConfiguration().CreateLogger(), new WindowManager()));
        }

        [Fact]
        public async Task ScoredReading_ColoursTheLastSentenceByItsScore()
        {
            var sentences = new[] { "床前明月光，", "疑是地上霜。" };
            var voice = Path.Combine(api.Dir, "read.mp3");
            // The score request takes a file path, so an empty file is enough to stand in for a
            // recording.
            File.WriteAllBytes(voice, Array.Empty<byte>());
            var review = await CourseService.ServiceInstance.GetAudioScoreInfo(string.Concat(sentences), "", "device", voice, 1);
            // Three empty placeholder sentences come first, so the real ones sit at indices 3 and
            // 4. Sentence i ends at (i+1)*1000, which gives 1000 and 2000. Each character becomes
            // one word, so each sentence has six words, punctuation included.
            var list = Enumerable.Range(0, 3).Select(_ => new ChineseReadSentenceInfo { SentenceWordList = new BindableCollection<ChineseReadSentenceWordInfo>() })
                .Concat(sentences.Select((s, i) => new ChineseReadSentenceInfo
                {
                    SentenceId = i + 1,
                    SentenceEnd = (i + 1) * 1000,
                    SentenceWordList = s.Select(c => new ChineseReadSentenceWordInfo { Word = c.ToString() }).ToBindableCollection(),
                })).ToBindableCollection();
            // Playback starts on the first real sentence, at index 3.
            var vm = new ChineseCourseReadPrePublishViewModel { SentenceList = list, ResultInfo = review.ResultInfo, CurrentPlaySentence = list[3], CurrentSentenceSelectedIndex = 3 };

            // Position 1000 equals the first sentence's end, so the view model moves on to
            // list[4].
            vm.MediaPositionHandle(new SolnoroBaseEventArgs { DoubleValue = 1000 });

            Assert.Same(list[4], vm.CurrentPlaySentence);
            // Word 4 of the second sentence is its last character before the final punctuation.
            // That word is coloured from the score, while the punctuation at index 5 stays
            // uncoloured.
            Assert.Equal("#FFFF3300", list[4].SentenceWordList[4].TextColor);
            Assert.Null(list[4].SentenceWordList[5].TextColor);
        }

        [Fact]
        public async Task ProgrammeDownload_RefusedLessonLeavesNoLoadingMask()
        {
            // IoC.GetInstance is a static delegate, so every lookup returns a new EventAggregator
            // until something reassigns it.
            IoC.GetInstance = (t, k) => new EventAggregator();
            // A single lesson, of type 6, is selected and has its checkbox shown.
            var vm = new ProgramDetailViewModel { ItemList = new BindableCollection<ProgramDetailItemInfo> { new ProgramDetailItemInfo { ItemType = 6, IsShowCheckBox = true, IsSelected = true } } };

            await vm.StartDownloadClick();

            // A refused download must reset the loading text to empty rather than leave a mask
            // showing.
            Assert.Equal("", vm.LoadingText);
        }

        // A comment written on a programme (its first) is in the list the programme page loads next time.
        [Fact]
        public async Task ProgrammeComment_WrittenIsInTheNextList()
        {
            await api.Login();
            var page = new ProgramDetailViewModel { ProgramId = 4711, ProgramDetailType = 1, CommentContent = "好节目" };
            await page.PublishComment();
            // Single() relies on programme 4711 having no comments on the server before this test.
            Assert.Equal("好节目", page.CommentList.Single().CommentInfo.CommentContent);

            var again = new ProgramDetailViewModel { ProgramId = 4711, ProgramDetailType = 1 };
            await ((IActivate)again).ActivateAsync();
            Assert.Equal("好节目", again.CommentList.Single().CommentInfo.CommentContent);

            // A colon in an ordinary comment does not make it a reply.
            again.CommentContent = "第二条: 也好";
            await again.PublishComment();
            // First() holds because the newest comment is listed first.
            Assert.Equal("第二条: 也好", again.CommentList.First().CommentInfo.CommentContent);

            // After paying, a page scrolled to its second comment page shows page 1 again, once.
            for (var i = 0; i < 20; i++)
            {
                again.CommentContent = "评论" + i;
                await again.PublishComment();
            }
            var paid = new ProgramDetailViewModel { ProgramId = 4711, ProgramDetailType = 1 };
            await ((IActivate)paid).ActivateAsync();
            // Loading more appends the second page, so all 22 comments are shown.
            await paid.CommentListDataLoading();
            Assert.Equal(22, paid.CommentList.Count);
            // The reload after payment is not awaited, so the loop polls up to 50 times at 100 ms
            // (5 seconds) until the list is back to 20.
            paid.PaySuccessOperate();
            for (var i = 0; i < 50 && paid.CommentList.Count != 20; i++)
                await Task.Delay(100);
            // Distinct ids guard against page 1 being appended twice.
            Assert.Equal(20, paid.CommentList.Select(c => c.CommentInfo.CommentId).Distinct().Count());
            Assert.Equal(20, paid.CommentList.Count);
        }

        // A lesson that has no play or download URL is listed beside one that has: on a boutique course in
        // one level and in two, and on a programme's video page.
        [Fact]
        public async Task LessonWithoutUrl_IsListedOnCourseAndVideoPages()
        {
            await api.Login();
            // The fixture server answers API methods from JSON files in this folder, named after
            // the method.
            var methods = Path.Combine(api.Server.Backend.DataDir, "methods");
            // Lesson 1 has neither playurl nor download. Lesson 2 has both, as relative paths.
            const string lessons = "[ { \"id\": 1, \"title\": \"一\" }, { \"id\": 2, \"title\": \"二\", \"playurl\": \"v/2.mp4\", \"download\": \"v/2.mp4\" } ]";
            File.WriteAllText(Path.Combine(methods, "v9_news_getexcellentnewslist.json"), "{ \"PageCount\": 1, \"Data\": { \"num\": 2, \"list\": " + lessons + " } }");
            // The two-level form nests the same lessons under child_arr of one parent.
            File.WriteAllText(Path.Combine(methods, "v9_news_getexcellentnewslisttwo.json"), "{ \"PageCount\": 1, \"Data\": { \"num\": 2, \"doubleList\": [ { \"fid\": 9, \"child_arr\": " + lessons + " } ] } }");
            File.WriteAllText(Path.Combine(methods, "v9_news_getnewslist.json"), "{ \"PageCount\": 1, \"Data\": { \"num\": 2, \"list\": " + lessons + " } }");
            // The finally block removes the stubs so later tests in the collection get the
            // server's default answers.
            try
            {
                var single = new ProgramDetailViewModel { ProgramId = 4712, ProgramDetailType = 2 };
                await ((IActivate)single).ActivateAsync();
                var two = new ProgramDetailViewModel { ProgramId = 4712, ProgramDetailType = 2, IsDouble = true };
                await ((IActivate)two).ActivateAsync();

                foreach (var list in new[] { single.ItemList, two.DoubleItemList.Single().ItemList })
                {
                    // A lesson without URLs keeps both values null instead of being dropped from
                    // the list.
                    Assert.Equal((null, null), (list[0].ItemPlayUrl, list[0].ItemDownloadUrl));
                    // A relative path is prefixed with the server's base URL.
                    Assert.Equal(api.Server.BaseUrl + "v/2.mp4", list[1].ItemPlayUrl);
                }
                var video = new MagnanimityVideoViewModel { ProgramId = 4712 };
                // Any exception from activation is recorded and ignored; only the play list is
                // checked.
                await Record.ExceptionAsync(() => ((IActivate)video).ActivateAsync());
                Assert.Equal((null, api.Server.BaseUrl + "v/2.mp4"), (video.ResourcePlayList[0].ArticlePlayUrl, video.ResourcePlayList[1].ArticlePlayUrl));
            }
            finally
            {
                File.Delete(Path.Combine(methods, "v9_news_getnewslist.json"));
                File.Delete(Path.Combine(methods, "v9_news_getexcellentnewslist.json"));
                File.Delete(Path.Combine(methods, "v9_news_getexcellentnewslisttwo.json"));
            }
        }

        // Speaking preparation plays a sentence from its whole audio unit, which is stored in several rows.
        [Fact]
        public async Task SpeakingPrepare_SentencePlaysItsWholeAudioUnit()
        {
            await api.Login();
            var db = CourseDBContext.Instance;
            // The database file is created in the fixture's directory under the given name.
            db.CreateDataBase("speak-md5", api.Dir);
            // Table mappings must be set up before any entity is added.
            await db.InitTableMapping(IoC.GetAll<ICourseTableMapping>());
            // The content row links chapter unit 31 to audio unit 7.
            await db.AddEntity(new CourseContentTable { UnitId = 31, IsSpeaking = 1, AudioId = 7 });
            await db.AddEntity(new CourseAudioTable { UnitId = 7, AudioData = new byte[] { 1, 2 } });
            // Audio unit 7 is split across two rows, so the sentence must play their bytes joined
            // in insertion order: {1,2} then {3}.
            await db.AddEntity(new CourseAudioTable { UnitId = 7, AudioData = new byte[] { 3 } });
            var vm = new SpeakingTestListenPrepareViewModel { ChapterId = 31 };

            await Record.ExceptionAsync(() => ((IActivate)vm).ActivateAsync());

            Assert.Equal(new byte[] { 1, 2, 3 }, vm.SentenceList.Single().SentencePlayBytes);
        }

        // The reader downloads the next book (a 7z holding its database file) before opening it; the book's
        // tile is then marked downloaded, so it is not fetched again.
        [Fact]
        public async Task PictureBookReader_NextBookIsMarkedDownloaded()
        {
            const int id = 90731;
            // The test expects the server to serve this archive at the Download URL built below.
            var zip = Path.Combine(api.Dir, "oss", "books", "pb", id + ".7z");
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            using (var file = File.Create(zip))
            using (var writer = WriterFactory.OpenWriter(file, ArchiveType.SevenZip, new WriterOptions(CompressionType.LZMA)))
                writer.Write(Common.MD5EncryptString(id + ""), new MemoryStream(new byte[0]));
            var next = new EnglishPictureBookInfoEx { BookInfo = new EnglishPictureBookInfo { Id = id, Download = api.Server.BaseUrl + "pb/" + id + ".7z" } };
            var reader = new EnglishPictureBookDetailViewModel { PictureBookId = 1, NextBookInfo = next };

            await reader.NextBookPlay();

            // The book is marked downloaded, its download indicator is hidden and its progress is
            // reset to 0.
            Assert.Equal((true, false, 0), (next.IsDownloadBook, next.IsShowDownloadBook, next.PercentValue));
            // The reader has switched to the next book.
            Assert.Equal(id, reader.PictureBookId);
        }

        // A paid programme's audition lesson, let through by the programme page, plays for a non-VIP user;
        // another paid lesson picked in the player's list asks for VIP.
        [Fact]
        public async Task ProgrammePlayer_AuditionLessonPlays_OtherPaidLessonAsksForVip()
        {
            await api.Login();
            // This is a static setting, so it stays false after the test.
            AppConfigDataInfo.UserIsVIP = false;
            // Both lessons require payment.
            var list = new BindableCollection<PlayerListContentInfo>
            {
                new PlayerListContentInfo { MediaId = 1, MediaPlayUrl = api.Server.BaseUrl + "1.mp3", IsWantPay = true },
                new PlayerListContentInfo { MediaId = 2, MediaPlayUrl = api.Server.BaseUrl + "2.mp3", IsWantPay = true },
            };
            // The host is activated before navigation so that it can show the VIP prompt.
            var host = new ViewModelBase();
            await ((IActivate)host).ActivateAsync();
            var player = new CourseMediaViewModel { MediaId = 1, PlayList = list };
            // Navigating through the host lets lesson 1 through as the audition lesson.
            await host.NavigationToView(player);

            Assert.Equal(list[0].MediaPlayUrl, player.MediaPlayUrl);
            Assert.False(host.IsShowVIPPrompt);
            await player.SelectedMediaInfo(list[1]);
            // Picking the other paid lesson leaves the playing URL unchanged and raises the VIP
            // prompt instead.
            Assert.Equal(list[0].MediaPlayUrl, player.MediaPlayUrl);
            Assert.True(host.IsShowVIPPrompt);
        }
    }
}
