using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using QuaroDor;
using QuaveNex.ViewModels;
using RaldaVel;
using RenraVex;
using Serilog;
using SharpCompress.Common;
using SharpCompress.Writers;
using ValdaTor.ViewModels;
using Xunit;

namespace ValdaTor.Tests
{
    [Collection("ApiServer")]
    public class CourseJoinTests
    {
        private readonly ApiServerFixture api;

        public CourseJoinTests(ApiServerFixture api)
        {
            this.api = api;
            // xUnit makes a new class instance for each test, so every test gets a fresh
            // container.
            AppStart.UseContainer(AppStart.BuildContainer(new LoggerConfiguration().CreateLogger(), new WindowManager()));
        }

        [Fact]
        public async Task ScoredReading_ColoursTheLastSentenceByItsScore()
        {
            var sentences = new[] { "床前明月光，", "疑是地上霜。" };
            var voice = Path.Combine(api.Dir, "read.mp3");
            // The recording is empty. The call must still return a review, because its ResultInfo
            // is read below.
            File.WriteAllBytes(voice, Array.Empty<byte>());
            var review = await CourseService.ServiceInstance.GetAudioScoreInfo(string.Concat(sentences), "", "device", voice, 1);
            // Three leading entries without words put the two sentences at list positions 3 and 4,
            // which differ from their SentenceId values 1 and 2.
            var list = Enumerable.Range(0, 3).Select(_ => new ChineseReadSentenceInfo { SentenceWordList = new BindableCollection<ChineseReadSentenceWordInfo>() })
                .Concat(sentences.Select((s, i) => new ChineseReadSentenceInfo
                {
                    SentenceId = i + 1,
                    SentenceEnd = (i + 1) * 1000,
                    SentenceWordList = s.Select(c => new ChineseReadSentenceWordInfo { Word = c.ToString() }).ToBindableCollection(),
                })).ToBindableCollection();
            var vm = new ChineseCourseReadPrePublishViewModel { SentenceList = list, ResultInfo = review.ResultInfo, CurrentPlaySentence = list[3], CurrentSentenceSelectedIndex = 3 };

            // 1000 is the first sentence's SentenceEnd, so playback has reached the second
            // sentence.
            vm.MediaPositionHandle(new SolnoroBaseEventArgs { DoubleValue = 1000 });

            Assert.Same(list[4], vm.CurrentPlaySentence);
            // Index 4 is the last character before the closing mark. The mark at index 5 stays
            // uncoloured.
            Assert.Equal("#FFFF3300", list[4].SentenceWordList[4].TextColor);
            Assert.Null(list[4].SentenceWordList[5].TextColor);
        }

        [Fact]
        public async Task ProgrammeDownload_RefusedLessonLeavesNoLoadingMask()
        {
            // Every type and key gets a new EventAggregator. The hook is static, so it stays set
            // for the tests that run after this one.
            IoC.GetInstance = (t, k) => new EventAggregator();
            var vm = new ProgramDetailViewModel { ItemList = new BindableCollection<ProgramDetailItemInfo> { new ProgramDetailItemInfo { ItemType = 6, IsShowCheckBox = true, IsSelected = true } } };

            await vm.StartDownloadClick();

            // An empty text means the loading mask was taken down even though nothing was
            // downloaded.
            Assert.Equal("", vm.LoadingText);
        }

        // A comment written on a programme (its first) is in the list the programme page loads next time.
        [Fact]
        public async Task ProgrammeComment_WrittenIsInTheNextList()
        {
            await api.Login();
            // The comment list is expected to hold a single entry. This holds only while no other
            // test comments on programme 4711, because the server lives for the whole collection.
            var page = new ProgramDetailViewModel { ProgramId = 4711, ProgramDetailType = 1, CommentContent = "好节目" };
            await page.PublishComment();
            Assert.Equal("好节目", page.CommentList.Single().CommentInfo.CommentContent);

            var again = new ProgramDetailViewModel { ProgramId = 4711, ProgramDetailType = 1 };
            // Activation loads the comment list, as showing the page would.
            await ((IActivate)again).ActivateAsync();
            Assert.Equal("好节目", again.CommentList.Single().CommentInfo.CommentContent);

            // A colon in an ordinary comment does not make it a reply.
            again.CommentContent = "第二条: 也好";
            await again.PublishComment();
            // The new comment has to come first in the list that is reloaded after publishing.
            Assert.Equal("第二条: 也好", again.CommentList.First().CommentInfo.CommentContent);
        }

        // The reader downloads the next book (a 7z holding its database file) before opening it; the book's
        // tile is then marked downloaded, so it is not fetched again.
        [Fact]
        public async Task PictureBookReader_NextBookIsMarkedDownloaded()
        {
            const int id = 90731;
            // The archive goes under the folder set as VALDATOR_OSS_DIR, at books/pb, while the
            // book's Download address is the server's pb/ path.
            var zip = Path.Combine(api.Dir, "oss", "books", "pb", id + ".7z");
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            using (var file = File.Create(zip))
            using (var writer = WriterFactory.OpenWriter(file, ArchiveType.SevenZip, new WriterOptions(CompressionType.LZMA)))
                writer.Write(Common.MD5EncryptString(id + ""), new MemoryStream(new byte[0]));
            var next = new EnglishPictureBookInfoEx { BookInfo = new EnglishPictureBookInfo { Id = id, Download = api.Server.BaseUrl + "pb/" + id + ".7z" } };
            var reader = new EnglishPictureBookDetailViewModel { PictureBookId = 1, NextBookInfo = next };

            await reader.NextBookPlay();

            // The book counts as downloaded, its download indicator is hidden and its percent is
            // back to 0.
            Assert.Equal((true, false, 0), (next.IsDownloadBook, next.IsShowDownloadBook, next.PercentValue));
            // The reader has moved on to the next book.
            Assert.Equal(id, reader.PictureBookId);
        }

        // A paid programme's audition lesson, let through by the programme page, plays for a non-VIP user;
        // another paid lesson picked in the player's list asks for VIP.
        [Fact]
        public async Task ProgrammePlayer_AuditionLessonPlays_OtherPaidLessonAsksForVip()
        {
            await api.Login();
            // The VIP flag is static and stays false for the tests that run after this one.
            AppConfigDataInfo.UserIsVIP = false;
            var list = new BindableCollection<PlayerListContentInfo>
            {
                new PlayerListContentInfo { MediaId = 1, MediaPlayUrl = api.Server.BaseUrl + "1.mp3", IsWantPay = true },
                new PlayerListContentInfo { MediaId = 2, MediaPlayUrl = api.Server.BaseUrl + "2.mp3", IsWantPay = true },
            };
            // The VIP prompt shows on the host, so the player is reached by navigating from an
            // activated host.
            var host = new ViewModelBase();
            await ((IActivate)host).ActivateAsync();
            var player = new CourseMediaViewModel { MediaId = 1, PlayList = list };
            await host.NavigationToView(player);

            // Lesson 1 matches the player's MediaId and plays even though it is paid.
            Assert.Equal(list[0].MediaPlayUrl, player.MediaPlayUrl);
            Assert.False(host.IsShowVIPPrompt);
            await player.SelectedMediaInfo(list[1]);
            // The paid lesson 2 is refused: the player keeps lesson 1 and the host shows the VIP
            // prompt.
            Assert.Equal(list[0].MediaPlayUrl, player.MediaPlayUrl);
            Assert.True(host.IsShowVIPPrompt);
        }
    }
}
