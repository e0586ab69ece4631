/*
 * Tests the cache, sync-course, encryption, response-handling and answer-selection helpers through
 * OtherContentViewModel and ListenPraciteDetailViewModel. The cache and sync tests open a user
 * database in a per-test temp folder with only UserDataCacheTable mapped, so every saved value
 * ends up as a row keyed by its cache name. The encryption, response and answer tests need no
 * database. The answer test checks that a topic records only the first option chosen and judges it
 * by its letter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Caliburn.Micro;
using QuaveNex.ViewModels;
using RaldaVel;
using RenraVex;
using RenraVex.Tables;
using ValdaTor.ViewModels;
using Xunit;

namespace ValdaTor.Tests
{
    public class ViewModelBaseTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "vt-vm-" + Guid.NewGuid().ToString("N"));
        private readonly OtherContentViewModel vm = new OtherContentViewModel();

        public ViewModelBaseTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        private async Task OpenUserStore()
        {
            UserDBContext.Instance.CreateDataBase(Path.Combine(folder, "BabyUserData"), "");
            // Only the cache table is mapped, because the cache helpers read and write nothing
            // else.
            await UserDBContext.Instance.InitTableMapping(new IUserTableMapping[] { new UserDataCacheTable() });
        }

        [Fact]
        public async Task CacheKeepsValuesPerKeyInUserDataCache()
        {
            await OpenUserStore();
            await vm.SaveContentInfo((3, "first"), "LogListenExam_112");
            // The same key is saved twice, so the read below expects the later value (4, "again")
            // to replace the first.
            await vm.SaveContentInfo((4, "again"), "LogListenExam_112");
            await vm.SaveContentInfo((5, "other"), "LogListenExam_113");
            // An int stored under a different key shows that entries of different types can sit
            // side by side.
            await vm.SaveContentInfo(9, "VIPReadTrailCount");

            Assert.Equal((4, "again"), await vm.GetContentInfo<(int, string)>("LogListenExam_112"));
            // The predicate overload returns every value whose CacheName matches, here the 112 and
            // 113 entries, so the count is 2.
            Assert.Equal(2, (await vm.GetContentInfo<(int, string)>(p => p.CacheName.StartsWith("LogListenExam_"))).Count);

            await vm.DeleteContentData("LogListenExam_112");
            // A deleted key reads back as the tuple's default, (0, null), rather than failing.
            Assert.Equal(default, await vm.GetContentInfo<(int, string)>("LogListenExam_112"));
            // Deleting one key leaves the other entries untouched.
            Assert.Equal(9, await vm.GetContentInfo<int>("VIPReadTrailCount"));
        }

        [Fact]
        public async Task KeptTextbookChangesKeepTheLastChangeOfEachBook()
        {
            await OpenUserStore();
            await vm.SaveSyncCourseInfo(new List<SyncCourseInfo> { new SyncCourseInfo { CourseId = 1, OperateId = 0 } }, false);
            // The second save is merged with the first by CourseId: course 1 takes OperateId 2 and
            // course 2 is added, which gives two entries under "SyncCourseList".
            await vm.SaveSyncCourseInfo(new List<SyncCourseInfo> { new SyncCourseInfo { CourseId = 1, OperateId = 2 }, new SyncCourseInfo { CourseId = 2 } }, false);

            var pending = await vm.GetContentInfo<List<SyncCourseInfo>>("SyncCourseList");
            Assert.Equal(2, pending.Count);
            Assert.Equal(2, pending.Find(p => p.CourseId == 1).OperateId);
        }

        [Fact]
        public void EncryptedContentReadsBackAsTheObject()
        {
            // The same two flags must be passed to ConvertToObject to read the text back.
            var text = vm.ConvertToEncryString(new ChapterDataInfo { ChapterTitle = "Unit 1", ProgramId = 8 }, true, true);

            Assert.DoesNotContain("Unit 1", text);
            var data = vm.ConvertToObject<ChapterDataInfo>(text, true, true);
            Assert.Equal(("Unit 1", 8), (data.ChapterTitle, data.ProgramId));
        }

        [Fact]
        public async Task DataHandleGivesAResponseWithoutDataWhenTheCallGivesNothing()
        {
            // The delegate gives a null response, and the test expects a response object with a
            // non-"200" code and no data, not an exception.
            var response = await vm.DataHandle<ChapterDataInfo>(() => Task.FromResult<DataResponse<ChapterDataInfo>>(null));

            Assert.NotEqual("200", response.Code);
            Assert.Null(response.Data);
        }

        [Fact]
        public void ListenTopicIsAnsweredOnceAndItsLetterDecides()
        {
            var options = new BindableCollection<PraciteOptionInfo> { new PraciteOptionInfo { Letter = "A" }, new PraciteOptionInfo { Letter = "B" } };
            var topic = new ListenPraciteTopicInfo { TopicAnswer = "B", TopicOptionList = options, IsEnableSelected = true };
            var detail = new ListenPraciteDetailViewModel { CurrentTopic = topic };

            detail.SelectedOption(options[0]);
            // The second pick is ignored: A stays recorded, B stays unselected, and the topic is
            // wrong because A differs from the answer B.
            detail.SelectedOption(options[1]);

            Assert.False(topic.IsCorrect);
            Assert.Equal("A", topic.MyTopicAnswer);
            Assert.False(options[1].IsSelected);
        }
    }
}
