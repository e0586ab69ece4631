using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QuaroDor;
using RaldaVel.Background;
using RenraVex;
using RenraVex.Tables;
using ShaneControl.Service;
using Xunit;

namespace ValdaTor.Tests
{
    [Collection("ApiServer")]
    public class ModelTests
    {
        private readonly ApiServerFixture api;

        public ModelTests(ApiServerFixture api) => this.api = api;

        [Fact]
        public void WordTopicParse_BuildsTheTopicByTypeRange()
        {
            // The tuples are word, meaning and section id. Meanings are stored encrypted with the
            // app's data password and IV, so Parse has to decrypt them to give 苹果 below.
            var words = new[] { ("apple", "苹果", 1), ("pear", "梨", 1), ("plum", "李子", 2) }.Select((w, i) => new CourseWordsTable
            {
                WordId = i + 1, Word = w.Item1, SectionId = w.Item3, LetterSpell = w.Item1, EnContent = $"I like {w.Item1}.", CnContent = "",
                ShortMeaning = AppConfigDataInfo.DataDecryptPassword.EncryptString(AppConfigDataInfo.DataDecryptIvSign, w.Item2)
            }).ToList();
            var sections = new[] { new CourseWordsSectionTable { Id = 1, Type = 0 }, new CourseWordsSectionTable { Id = 2, Type = 1 } };

            // Meaning options come from the words of the level's own (non-review) sections.
            var choose = new WordRandomTopicInfo { TopicType = (int)TopicType.LookWordOptionMeaning }.Parse(words[0], dtWords: words, dtWsec: sections);
            Assert.Equal("苹果", choose.Meaning);
            // Section 1 holds apple and pear, while plum sits in section 2, of type 1, and is left
            // out. The options are therefore exactly 苹果 and 梨, and sorting ignores their order.
            Assert.Equal(new[] { "梨", "苹果" }.OrderBy(c => c), choose.MeanOptionList.Select(p => p.Content).OrderBy(c => c));
            Assert.Null(choose.WordOptionList);

            var spell = new WordRandomTopicInfo { TopicType = (int)TopicType.ListenSentenceVoiceSpellWord }.Parse(words[0]);
            Assert.Equal("I like apple.", spell.SpellSentence);
            Assert.Null(spell.MeanOptionList);
        }

        [Fact]
        public async Task DownloadFileManager_CompletesOneItemAndFailsOne()
        {
            var dir = Path.Combine(api.Dir, "queue");
            var results = new List<(string, double)>();
            // RunContinuationsAsynchronously keeps the awaiting test from resuming inside the
            // manager's event call.
            var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<UpDownProgressEventArgs> completed = (s, e) =>
            {
                results.Add((((BackgroundFileItem)s).FileId, e.ProgressPercentage));
                if (results.Count == 2) done.SetResult();
            };
            var manager = DownloadFileManager.Manager;
            manager.DownloadCompleted += completed;
            manager.DownloadList.Add(new BackgroundFileItem { FileId = "1", DownloadUrl = api.Server.BaseUrl + "app/json/other/update_pc.json", DownloadDirectory = dir, DownloadType = (int)DownloadFileType.Audio });
            // Nothing is served at this URL, so this item completes with progress -1.
            manager.DownloadList.Add(new BackgroundFileItem { FileId = "2", DownloadUrl = api.Server.BaseUrl + "missing.mp4", DownloadDirectory = dir, DownloadType = (int)DownloadFileType.Video });
            manager.PlayDownload();
            // The timeout makes the test fail, rather than hang, if an event never comes.
            await done.Task.WaitAsync(TimeSpan.FromSeconds(20));
            // The manager is a singleton, so the handler is removed before later tests run.
            manager.DownloadCompleted -= completed;

            // The comparison is ordered, so item 1 must finish before item 2.
            Assert.Equal(new[] { ("1", 100.0), ("2", -1.0) }, results);
            Assert.True(new FileInfo(Path.Combine(dir, "1.mp3")).Length > 0);
            Assert.Empty(manager.DownloadList);
        }
    }
}
