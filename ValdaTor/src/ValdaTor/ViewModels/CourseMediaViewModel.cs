using Caliburn.Micro;
using RaldaVel;
using RaldaVel.Background;
using RenraVex;
using RenraVex.Tables;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// Plays a program's article list in the media window (CourseMediaView): a downloaded article from its
    /// file, any other from its play URL. Going back hides the window and playing goes on; closing it stops.
    /// </summary>
    public class CourseMediaViewModel : ViewModelBase
    {
        private string mediaName;
        private string mediaPlayUrl;
        private ChapterDataInfo chapterInfo;
        private bool isPlayMedia;
        private bool isPauseMedia;
        private bool isClose;

        public int MediaId { get; set; }

        public string MediaName
        {
            get => mediaName;
            set => Set(ref mediaName, value);
        }

        public int PageMediaType { get; set; }

        public int ProgramId { get; set; }

        public string ProgramName { get; set; }

        public double ProgramPrice { get; set; }

        public BindableCollection<PlayerListContentInfo> PlayList { get; set; }

        public string MediaPlayUrl
        {
            get => mediaPlayUrl;
            set => Set(ref mediaPlayUrl, value);
        }

        /// <summary>Title and text of the playing article.</summary>
        public ChapterDataInfo ChapterInfo
        {
            get => chapterInfo;
            set => Set(ref chapterInfo, value);
        }

        public bool IsPlayMedia
        {
            get => isPlayMedia;
            set => Set(ref isPlayMedia, value);
        }

        public bool IsPauseMedia
        {
            get => isPauseMedia;
            set => Set(ref isPauseMedia, value);
        }

        public bool IsClose
        {
            get => isClose;
            set => Set(ref isClose, value);
        }

        /// <summary>Plays an article picked in the list; a paid one needs VIP.</summary>
        public Task SelectedMediaInfo(PlayerListContentInfo info)
        {
            if (info?.IsWantPay == true && !AppConfigDataInfo.UserIsVIP)
            {
                ShowVIPPrompt();
                return Task.CompletedTask;
            }
            return PlayMediaInfo(info);
        }

        private async Task PlayMediaInfo(PlayerListContentInfo info)
        {
            if (info == null)
            {
                return;
            }
            PlayList.ForEach(p => p.IsPlaying = p == info);
            MediaId = info.MediaId;
            MediaName = info.MediaName;
            var article = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == info.MediaId);
            bool isAudio = article == null || article.ArticleType <= 4;
            var file = Path.Combine(AppConfigDataInfo.DownloadDirectory ?? "", isAudio ? "Audio" : "Video", $"{info.MediaId}{(isAudio ? ".mp3" : ".mp4")}");
            if (article?.DownloadStatus == (int)DownloadStatus.Downloaded && File.Exists(file))
            {
                MediaPlayUrl = file;
                ChapterInfo = string.IsNullOrEmpty(article.AritcleContent) ? null : ConvertToObject<ChapterDataInfo>(article.AritcleContent, true, true);
            }
            else
            {
                MediaPlayUrl = info.MediaPlayUrl;
                ChapterInfo = await GetChapterDataInfo(PageMediaType, info.MediaId, ProgramId);
            }
            info.PlayNum += 1;
        }

        public void PlayOrPause()
        {
            if (IsPlayMedia)
            {
                IsPauseMedia = true;
            }
            else
            {
                IsPlayMedia = true;
            }
        }

        /// <summary>The player's notices: at the end of an article the next one of the list plays.</summary>
        public async Task MediaDataHandle(SolnoroBaseEventArgs args)
        {
            if (args?.BoolValue == true && PlayList?.Count > 0)
            {
                int index = PlayList.ToList().FindIndex(p => p.MediaId == MediaId);
                if (index + 1 < PlayList.Count)
                {
                    await SelectedMediaInfo(PlayList[index + 1]);
                }
            }
        }

        /// <summary>The opening page already let its lesson through (a paid programme's audition lesson too).</summary>
        protected override Task OnInitialize()
        {
            return PlayMediaInfo(PlayList?.FirstOrDefault(p => p.MediaId == MediaId) ?? PlayList?.FirstOrDefault());
        }

        /// <summary>Back hides the window and shows the main one; the main window's now-playing shows it again.</summary>
        protected override Task BackPageOperate()
        {
            CurrentWindow?.Hide();
            Application.Current.MainWindow?.Show();
            return Task.CompletedTask;
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            if (close)
            {
                IsClose = true;
            }
            return base.OnDeactivateAsync(close, cancellationToken);
        }
    }
}
