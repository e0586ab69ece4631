using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using QuaroDor;
using QuaveNex.ViewModels;
using RaldaVel;
using RenraVex;
using ValdaTor.ViewModels;
using Xunit;

namespace ValdaTor.Tests
{
    [Collection("ApiServer")]
    public class CourseJoinTests
    {
        private readonly ApiServerFixture api;

        public CourseJoinTests(ApiServerFixture api) => this.api = api;

        [Fact]
        public async Task ScoredReading_ColoursTheLastSentenceByItsScore()
        {
            var sentences = new[] { "床前明月光，", "疑是地上霜。" };
            var voice = Path.Combine(api.Dir, "read.mp3");
            File.WriteAllBytes(voice, Array.Empty<byte>());
            var review = await CourseService.ServiceInstance.GetAudioScoreInfo(string.Concat(sentences), "", "device", voice, 1);
            var list = Enumerable.Range(0, 3).Select(_ => new ChineseReadSentenceInfo { SentenceWordList = new BindableCollection<ChineseReadSentenceWordInfo>() })
                .Concat(sentences.Select((s, i) => new ChineseReadSentenceInfo
                {
                    SentenceId = i + 1,
                    SentenceEnd = (i + 1) * 1000,
                    SentenceWordList = s.Select(c => new ChineseReadSentenceWordInfo { Word = c.ToString() }).ToBindableCollection(),
                })).ToBindableCollection();
            var vm = new ChineseCourseReadPrePublishViewModel { SentenceList = list, ResultInfo = review.ResultInfo, CurrentPlaySentence = list[3], CurrentSentenceSelectedIndex = 3 };

            vm.MediaPositionHandle(new SolnoroBaseEventArgs { DoubleValue = 1000 });

            Assert.Same(list[4], vm.CurrentPlaySentence);
            Assert.Equal("#FFFF3300", list[4].SentenceWordList[4].TextColor);
            Assert.Null(list[4].SentenceWordList[5].TextColor);
        }

        [Fact]
        public async Task ProgrammeDownload_RefusedLessonLeavesNoLoadingMask()
        {
            IoC.GetInstance = (t, k) => new EventAggregator();
            var vm = new ProgramDetailViewModel { ItemList = new BindableCollection<ProgramDetailItemInfo> { new ProgramDetailItemInfo { ItemType = 6, IsShowCheckBox = true, IsSelected = true } } };

            await vm.StartDownloadClick();

            Assert.Equal("", vm.LoadingText);
        }
    }
}
