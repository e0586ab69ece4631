/*
 * Drives a download manager screen with two tabs: articles still downloading (ArticleList) and
 * finished downloads grouped by program (ProgramList), plus a drill-in view of one program's
 * articles (ProgramArticleList). Every action keeps three things in step: the bound item objects,
 * the UserAritcleTable and UserProgramTable rows in UserDBContext, and the
 * DownloadFileManager.Manager queue. OnInitialize loads completed programs first, then in-progress
 * articles, and resumes the ones that are not paused or failed. DownloadProgressed and
 * DownloadCompleted feed progress back into ArticleList, and a completed file triggers a reload of
 * the program list. Bulk clears are two-step: ClearArticle or ClearProgram raises a flag and shows
 * a prompt, OkOperate acts on that flag, and CancelOperate resets it.
 */
using Caliburn.Micro;
using QuaveNex.ViewModels;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using RaldaVel.Background;
using ShaneControl.DataBase;
using ShaneControl.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 下载管理
    /// </summary>
    public class DownloadManagerViewModel : ViewModelBase
    {
        #region Property
        /// <summary>
        /// Pending-confirmation flags. ClearProgram and ClearArticle set them, OkOperate reads them
        /// (program first if both are set), and CancelOperate clears them. They have no public
        /// property, so bindings never see them.
        /// </summary>
        private bool isDelProgram;
        private bool isDelArticle;
        private bool isShowDelPrompt;
        /// <summary>
        /// Holds the label of the start/pause-all toggle. AllStartStop reads it back (checking for
        /// "开始") to decide which way to go, so the text itself is the toggle's state.
        /// </summary>
        private string startStopText;
        private bool isShowDownloadingOp;
        private bool isShowDownloadedOp;
        private string programName;
        private int programId;
        /// <summary>
        /// True while a single program's article list is shown. BackPageOperate uses it to return
        /// to the program list instead of leaving the page.
        /// </summary>
        private bool isEnterProgram;
        private bool isExistsDownloadArticle;
        private bool isExistsDownloadProgram;
        private string downloadingText;
        private string downloadedText;

        /// <summary>
        /// DownloadProgramClick assigns the selected program's own ArticleList instance here, so
        /// removing an entry also removes it from that ProgramDownloadItemInfo.
        /// </summary>
        private BindableCollection<ArticleDownloadItemInfo> programArticleList;
        private BindableCollection<ArticleDownloadItemInfo> articleList;
        private BindableCollection<ProgramDownloadItemInfo> programList;

        public bool IsShowDelPrompt
        {
            get => isShowDelPrompt;
            set => Set(ref isShowDelPrompt, value);
        }
        public string StartStopText
        {
            get => startStopText;
            set => Set(ref startStopText, value);
        }
        /// <summary>
        /// Whether the downloading tab's operation controls are shown. Only SelectedContentOp
        /// changes it, and only while the tab has entries.
        /// </summary>
        public bool IsShowDownloadingOp
        {
            get => isShowDownloadingOp;
            set => Set(ref isShowDownloadingOp, value);
        }
        /// <summary>
        /// Whether the downloaded tab's operation controls are shown. SelectedContentOp sets it,
        /// and entering a program hides it.
        /// </summary>
        public bool IsShowDownloadedOp
        {
            get => isShowDownloadedOp;
            set => Set(ref isShowDownloadedOp, value);
        }
        public string ProgramName
        {
            get => programName;
            set => Set(ref programName, value);
        }
        public int ProgramId
        {
            get => programId;
            set => Set(ref programId, value);
        }
        public bool IsEnterProgram
        {
            get => isEnterProgram;
            set => Set(ref isEnterProgram, value);
        }

        public bool IsExistsDownloadArticle
        {
            get => isExistsDownloadArticle;
            set => Set(ref isExistsDownloadArticle, value);
        }
        public bool IsExistsDownloadProgram
        {
            get => isExistsDownloadProgram;
            set => Set(ref isExistsDownloadProgram, value);
        }
        public string DownloadingText
        {
            get => downloadingText;
            set => Set(ref downloadingText, value);
        }
        public string DownloadedText
        {
            get => downloadedText;
            set => Set(ref downloadedText, value);
        }
        public BindableCollection<ArticleDownloadItemInfo> ProgramArticleList
        {
            get => programArticleList;
            set => Set(ref programArticleList, value);
        }
        public BindableCollection<ArticleDownloadItemInfo> ArticleList
        {
            get => articleList;
            set => Set(ref articleList, value);
        }
        public BindableCollection<ProgramDownloadItemInfo> ProgramList
        {
            get => programList;
            set => Set(ref programList, value);
        }
        #endregion
        #region Operate

        /// <summary>
        /// 删除下载文章
        /// </summary>
        /// <param name="info"></param>
        public async Task DeleteDownloadArticleClick(ArticleDownloadItemInfo info)
        {
            if (info != null)
            {
                // The manager's deletion runs under a loading overlay and finishes before the
                // item, list and database are touched.
                await LoadingDataOperateInfo(DownloadFileManager.Manager.DeleteDownload(info.ArticleId.ToString()), "正在删除");
                info.IsPauseDownload = false;
                info.DownloadStatus = (int)DownloadStatus.None;
                ArticleList.Remove(info);
                // Resetting the row to None with 0 percent keeps LoadDownloadingArticleList from
                // reloading it, because that load skips None and Completed rows.
                UserAritcleTable art = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == info.ArticleId);
                if (art != null)
                {
                    art.DownloadStatus = (int)DownloadStatus.None;
                    art.DownloadPercent = 0;
                    await UserDBContext.Instance.UpdateEntity(art);
                }
                // IsExistsDownloadArticle must be updated before SelectedContentOp(1), which reads
                // it to decide whether the downloading tab's controls stay visible.
                SetDownloadingOpText();
                IsExistsDownloadArticle = ArticleList.Count > 0;
                SelectedContentOp(1);
                SetDownloadingText(ArticleList.Count);
            }
        }
        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="info"></param>
        public async Task DownloadStart(ArticleDownloadItemInfo info)
        {
            if (info != null)
            {
                // The queue entry is keyed by the article id as a string, which is what
                // DownloadProgressed and DownloadCompleted match against FileId. Types 1 to 4 are
                // queued as Audio into the Audio folder, and every other type as Video into Video.
                DownloadFileManager.Manager.DownloadList.Add(new BackgroundFileItem()
                {
                    FileId = info.ArticleId.ToString(),
                    DownloadUrl = info.ArticleDownloadUrl,
                    DownloadType = new int[] { 1, 2, 3, 4 }.Contains(info.ArticleType) ? (int)DownloadFileType.Audio : (int)DownloadFileType.Video,
                    DownloadDirectory = Path.Combine(AppConfigDataInfo.DownloadDirectory, new int[] { 1, 2, 3, 4 }.Contains(info.ArticleType) ? "Audio" : "Video")
                });
                // The manager is only started here when it is not running yet. Otherwise the
                // enqueue above is the only change to the manager.
                if (!DownloadFileManager.Manager.IsStarted) DownloadFileManager.Manager.PlayDownload("");
                UserAritcleTable art = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == info.ArticleId);
                if (art != null)
                {
                    art.DownloadStatus = (int)DownloadStatus.Downloading;
                    await UserDBContext.Instance.UpdateEntity(art);
                }
                info.IsPauseDownload = false;
                info.DownloadStatus = (int)DownloadStatus.Downloading;
                // At least this item is now downloading, so the toggle offers pause-all.
                StartStopText = "全部暂停";
            }
        }
        /// <summary>
        /// 暂停下载
        /// </summary>
        /// <param name="info"></param>
        public async Task DownloadStop(ArticleDownloadItemInfo info)
        {
            if (info != null)
            {
                DownloadFileManager.Manager.PauseDownload(info.ArticleId.ToString());
                UserAritcleTable art = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == info.ArticleId);
                if (art != null)
                {
                    art.DownloadStatus = (int)DownloadStatus.Pause;
                    // Saving the current progress lets a later LoadDownloadingArticleList restore
                    // DownloadProgress for the paused item.
                    art.DownloadPercent = info.DownloadProgress;
                    await UserDBContext.Instance.UpdateEntity(art);
                }
                info.IsPauseDownload = true;
                info.DownloadStatus = (int)DownloadStatus.Pause;
                // The label stays pause-all while any other item is still Downloading. With two
                // downloading items, pausing one leaves a count of 1 (pause-all); pausing the
                // second gives 0 (start-all).
                StartStopText = ArticleList.Count(p => p.DownloadStatus == (int)DownloadStatus.Downloading) > 0 ? "全部暂停" : "全部开始";
            }
        }
        /// <summary>
        /// 删除下载的文章
        /// </summary>
        /// <param name="info"></param>
        public async Task DeleteProgramArticleClick(ArticleDownloadItemInfo info)
        {
            if (info != null)
            {
                // Deletion is refused when the open course media window's playlist has this
                // article marked as playing.
                var cpvm = GetCourseMediaViewModel();
                if (cpvm != null)
                {
                    var art = cpvm.PlayList.SingleOrDefault(p => p.MediaId == info.ArticleId && p.IsPlaying);
                    if (art != null)
                    {
                        NotifyInfo("当前文章正在播放，不能删除");
                        return;
                    }
                }
                info.IsPauseDownload = false;
                info.DownloadStatus = (int)DownloadStatus.None;
                UserAritcleTable art1 = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == info.ArticleId);
                if (art1 != null)
                {
                    art1.DownloadStatus = (int)DownloadStatus.None;
                    art1.DownloadPercent = 0;
                    await UserDBContext.Instance.UpdateEntity(art1);
                }
                // ProgramArticleList is the program item's own collection, so this also shrinks
                // that program's ArticleList before the size is recomputed below.
                ProgramArticleList.Remove(info);
                // The path follows the download layout: DownloadDirectory/Audio/{id}.mp3 for types
                // 1 to 4, else DownloadDirectory/Video/{id}.mp4. For example, article 57 of type 2
                // gives Audio/57.mp3.
                var file = Path.Combine(AppConfigDataInfo.DownloadDirectory, new int[] { 1, 2, 3, 4 }.Contains(info.ArticleType) ? "Audio" : "Video", $"{info.ArticleId}{(new int[] { 1, 2, 3, 4 }.Contains(info.ArticleType) ? ".mp3" : ".mp4")}");
                try
                {
                    // The deletion runs on the thread pool. Any exception is logged and swallowed,
                    // so the database and list updates below still happen. File.Delete does not
                    // throw for a missing file.
                    await Task.Run(() => { File.Delete(file); });
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, $"{this}___{ex.Message}");
                }
                // The program row is looked up by the current ProgramName, not by ProgramId.
                var pro = await UserDBContext.Instance.GetEntityByWhere<UserProgramTable>(p => p.ProgramName == ProgramName);
                if (pro != null)
                {
                    // LoadDownloadProgramList only loads programs whose ArticleNum is above 0, so
                    // this counter decides whether the program reappears.
                    pro.ArticleNum -= 1;
                    await UserDBContext.Instance.UpdateEntity(pro);
                    var down = ProgramList.SingleOrDefault(p => p.ProgramId == pro.ProgramId);
                    if (down != null)
                    {
                        down.ArticleDownloadNum -= 1;
                        // Going from 3 to 2 just recomputes the size from the remaining files.
                        // Reaching 0 drops the program, refreshes the downloaded counters and
                        // navigates back out of the now empty program view.
                        if (down.ArticleDownloadNum > 0)
                        {
                            down.DownloadTotalSize = GetFormatSize(ProgramArticleList.Sum(p => p.ArticleTotalBytes));
                        }
                        else
                        {
                            ProgramList.Remove(down);
                            IsExistsDownloadProgram = ProgramList.Count > 0;
                            SetDownloadedText(ProgramList.Count);
                            await BackPage();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 打开已下载的文章
        /// </summary>
        /// <param name="info"></param>
        public async Task DownloadProgramArticleClick(ArticleDownloadItemInfo info)
        {
            if (info != null)
            {
                // Types above 4 open in a separate window through OtherContentViewModel, maximized
                // when the current window is wider than 920. All other types go to the course
                // media view with a one-entry playlist.
                if (info.ArticleType > 4)
                {
                    await NavigationToWindow(new OtherContentViewModel { ShowViewModel = new MagnanimityVideoViewModel { ProgramId = ProgramId, PlayInfo = new PlayerListContentInfo { MediaId = info.ArticleId, MediaName = info.ArticleName, MediaPlayUrl = info.ArticleDownloadUrl }, IsNewWindow = true }, IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920 }, true);
                    return;
                }
                await NavigationToMediaView(new CourseMediaViewModel { MediaId = info.ArticleId, MediaName = info.ArticleName, PageMediaType = info.ResourceType, PlayList = new List<PlayerListContentInfo> { new PlayerListContentInfo { MediaId = info.ArticleId, MediaName = info.ArticleName, MediaPlayUrl = info.ArticleDownloadUrl, PlayNum = info.StudyNum } }.ToBindableCollection(), ProgramId = ProgramId, ProgramName = ProgramName, IsNewWindow = true });
            }
        }
        /// <summary>
        /// 点击节目
        /// </summary>
        /// <param name="info"></param>
        public void DownloadProgramClick(ProgramDownloadItemInfo info)
        {
            if (info != null)
            {
                // Paid programs are only opened for VIP users; everyone else gets a notice and
                // stays on the list.
                if (info.ProgramIsPay && !AppConfigDataInfo.UserIsVIP)
                {
                    NotifyInfo("请购买课程或者VIP继续观看");
                    return;
                }
                // Switches to the program detail view and hides the downloaded tab's controls
                // while inside it.
                IsShowDownloadedOp = false;
                IsEnterProgram = true;
                ProgramId = info.ProgramId;
                ProgramName = info.ProgramName;
                ProgramArticleList = info.ArticleList;
            }
        }
        /// <summary>
        /// 全部开始暂停
        /// </summary>
        public async Task AllStartStop()
        {
            // A label containing "开始" means the user asked to start all, and the label then flips
            // to the opposite action.
            var isStart = StartStopText.Contains("开始");
            StartStopText = $"全部{(isStart ? "暂停" : "开始")}";
            foreach (var item in ArticleList)
            {
                // Each item and its database row get the new status, and the current progress is
                // stored so a reload keeps it.
                item.IsPauseDownload = !isStart;
                item.DownloadStatus = isStart ? (int)DownloadStatus.Downloading : (int)DownloadStatus.Pause;
                UserAritcleTable art = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == item.ArticleId);
                if (art != null)
                {
                    art.DownloadStatus = isStart ? (int)DownloadStatus.Downloading : (int)DownloadStatus.Pause;
                    art.DownloadPercent = item.DownloadProgress;
                    await UserDBContext.Instance.UpdateEntity(art);
                }
            }
            // Starting goes through SetDownloadOperate(true), which includes paused and failed
            // items but only acts when the manager is not already running. Pausing is delegated
            // wholesale to PauseAllDownload.
            if (isStart) SetDownloadOperate(true);
            else DownloadFileManager.Manager.PauseAllDownload();
        }
        /// <summary>
        /// 取消操作
        /// </summary>
        public void CancelOperate()
        {
            // Closes the prompt and drops both pending flags. OkOperate calls this on every path,
            // so each confirmation is used once.
            IsShowDelPrompt = false;
            isDelArticle = false;
            isDelProgram = false;
        }
        /// <summary>
        /// 操作
        /// </summary>
        /// <returns></returns>
        public async Task OkOperate()
        {
            // The loading overlay is cleared with LoadingOperate("") on both exit paths below.
            LoadingOperate("正在删除");
            if (isDelProgram)
            {
                // -1 stands for nothing playing. It is compared against article ids, so no program
                // is skipped unless the course media window is playing one of its articles.
                int cpId = -1;
                var cpvm = GetCourseMediaViewModel();
                if (cpvm != null)
                {
                    cpId = cpvm.PlayList.SingleOrDefault(p => p.IsPlaying)?.MediaId ?? -1;
                }
                // The loop runs backwards because DeleteProgramClick removes entries from
                // ProgramList while the loop indexes into it.
                for (int i = ProgramList.Count - 1; i >= 0; i--)
                {
                    var arlist = ProgramList[i].ArticleList.Select(p => p.ArticleId).ToList();
                    if (arlist.Contains(cpId)) continue;
                    // A null args skips the routed-event handling. DeleteProgramClick repeats the
                    // playing check on its own.
                    await DeleteProgramClick(ProgramList[i], null);
                }
                // Any program left means at least one was skipped or its row was not found. The
                // user is told, and the tab is not refreshed.
                if (ProgramList?.Count > 0)
                {
                    NotifyInfo("部分节目有文章正在播放，不能删除");
                    CancelOperate();
                    LoadingOperate("");
                    return;
                }
                SelectedContentOp(0);
            }
            else if (isDelArticle)
            {
                // The manager drops all downloads first. Then every item and row is set to None.
                // Unlike a single delete, DownloadPercent is not reset here.
                await DownloadFileManager.Manager.DeleteAllDownload();
                foreach (var item in ArticleList)
                {
                    item.IsPauseDownload = false;
                    item.DownloadStatus = (int)DownloadStatus.None;
                    UserAritcleTable art = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == item.ArticleId);
                    if (art != null)
                    {
                        art.DownloadStatus = (int)DownloadStatus.None;
                        await UserDBContext.Instance.UpdateEntity(art);
                    }
                }
                ArticleList.Clear();
                IsExistsDownloadArticle = false;
                SelectedContentOp(1);
                SetDownloadingText(0);
            }
            CancelOperate();
            LoadingOperate("");
        }
        /// <summary>
        /// 清空文章
        /// </summary>
        public void ClearArticle()
        {
            // Only asks for confirmation; nothing is deleted until OkOperate runs.
            IsShowDelPrompt = true;
            isDelArticle = true;
        }
        /// <summary>
        /// 清空节目
        /// </summary>
        public void ClearProgram()
        {
            // Only asks for confirmation; OkOperate performs the deletion and checks this flag
            // before the article flag.
            IsShowDelPrompt = true;
            isDelProgram = true;
        }
        /// <summary>
        /// 删除下载节目
        /// </summary>
        /// <param name="info"></param>
        /// <param name="args"></param>
        public async Task DeleteProgramClick(ProgramDownloadItemInfo info, MouseButtonEventArgs args)
        {
            // Marking the mouse event handled keeps it from routing further once the delete action
            // has handled it.
            if (args != null) args.Handled = true;
            if (info != null)
            {
                var cpvm = GetCourseMediaViewModel();
                if (cpvm != null)
                {
                    // Deletion is refused when the playing entry's MediaId matches any article in
                    // this program; with nothing playing, -1 matches none.
                    var art = cpvm.PlayList.SingleOrDefault(p => p.IsPlaying);
                    if (info.ArticleList.Select(p=>p.ArticleId).ToList().Contains(art?.MediaId ?? -1))
                    {
                        NotifyInfo("当前节目有文章正在播放，不能删除");
                        return;
                    }
                }
                //删除数据库中的文章
                foreach (var item in info.ArticleList)
                {
                    // Each article row is reset to None with 0 percent, and its file is deleted
                    // using the same path layout as elsewhere. Failures are logged and the loop
                    // continues.
                    UserAritcleTable art = await UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == item.ArticleId);
                    if (art != null)
                    {
                        art.DownloadStatus = (int)DownloadStatus.None;
                        art.DownloadPercent = 0;
                        await UserDBContext.Instance.UpdateEntity(art);
                    }
                    var file = Path.Combine(AppConfigDataInfo.DownloadDirectory, new int[] { 1, 2, 3, 4 }.Contains(item.ArticleType) ? "Audio" : "Video", $"{item.ArticleId}{(new int[] { 1, 2, 3, 4 }.Contains(item.ArticleType) ? ".mp3" : ".mp4")}");
                    try
                    {
                        await Task.Run(() => { File.Delete(file); });
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, $"{this}___{ex.Message}");
                    }
                }
                //更新数据库中的节目
                UserProgramTable pro = await UserDBContext.Instance.GetEntityByWhere<UserProgramTable>(p => p.ProgramId == info.ProgramId);
                if (pro != null)
                {
                    // ArticleNum 0 keeps LoadDownloadProgramList from reloading this program. The
                    // list is only updated when the program row exists.
                    pro.ArticleNum = 0;
                    await UserDBContext.Instance.UpdateEntity(pro);
                    ProgramList.Remove(info);
                    IsExistsDownloadProgram = ProgramList.Count > 0;
                    SelectedContentOp(0);
                    SetDownloadedText(ProgramList.Count);
                }
            }
        }
        /// <summary>
        /// 标签切换
        /// </summary>
        /// <param name="index"></param>
        public void SelectedContentOp(int index)
        {
            // 0 is the downloaded tab and 1 the downloading tab. Each shows only its own tab's
            // controls, and only when that tab has entries. Any other index changes nothing.
            switch (index)
            {
                case 0: IsShowDownloadingOp = false; IsShowDownloadedOp = IsExistsDownloadProgram; break;
                case 1: IsShowDownloadedOp = false; IsShowDownloadingOp = IsExistsDownloadArticle; break;
            }
        }

        protected override Task BackPageOperate()
        {
            // Inside a program view, back returns to the program list and reselects the downloaded
            // tab without running the base navigation.
            if (IsEnterProgram)
            {
                IsEnterProgram = false;
                SelectedContentOp(0);
                return Task.Delay(1);
            }
            return base.BackPageOperate();
        }
        /// <summary>
        /// 下载完成
        /// </summary>
        /// <param name="item"></param>
        /// <param name="e"></param>
        public override async void DownloadCompleted(BackgroundFileItem item, UpDownProgressEventArgs e)
        {
            // Download callbacks are matched to list items by comparing the article id as a string
            // with FileId.
            var art = ArticleList?.SingleOrDefault(p => p.ArticleId.ToString() == item.FileId);
            if (art != null)
            {
                // 100 percent or more counts as success. The item leaves the downloading list, and
                // the program list is rebuilt from the database so the finished article can appear
                // under its program.
                if (e.ProgressPercentage >= 100)
                {
                    ArticleList.Remove(art);
                    SetDownloadingText(ArticleList.Count);
                    if (!(ArticleList?.Count > 0)) IsExistsDownloadArticle = false;
                    await LoadDownloadProgramList();
                }
                else
                {
                    // Below 100 is treated as a failure. The item is marked Fail after a
                    // half-second wait, which also makes SetDownloadOperate(false) skip it.
                    await Task.Delay(500);
                    art.DownloadStatus = (int)DownloadStatus.Fail;
                }
            }
        }
        /// <summary>
        /// 下载进行中
        /// </summary>
        /// <param name="item"></param>
        /// <param name="e"></param>
        public override void DownloadProgressed(BackgroundFileItem item, UpDownProgressEventArgs e)
        {
            var art = ArticleList?.SingleOrDefault(p => p.ArticleId.ToString() == item.FileId);
            if (art != null)
            {
                // Each progress report forces the status back to Downloading. The percentage is
                // cast to int, so any fractional part is dropped.
                art.DownloadStatus = (int)DownloadStatus.Downloading;
                art.DownloadProgress = (int)e.ProgressPercentage;
            }
        }
        #endregion

        protected override async Task OnInitialize()
        {
            // The counter labels are set to 0 before the asynchronous loads so the tabs show text
            // while the data loads.
            SetDownloadedText(0);
            SetDownloadingText(0);
            LoadingOperate("加载中");
            //加载已下载的节目列表
            await LoadDownloadProgramList();
            //加载下载中的文章列表
            await LoadDownloadingArticleList();
            // The screen opens on the downloaded tab. This runs after both loads, because it reads
            // IsExistsDownloadProgram.
            SelectedContentOp(0);
            LoadingOperate("");
        }

        #region Method

        /// <summary>
        /// 获取课程媒体播放控件VM
        /// </summary>
        /// <returns></returns>
        CourseMediaViewModel GetCourseMediaViewModel()
        {
            // Finds the open window named CourseMediaView, takes its DataContext's ActiveItem and
            // casts it to CourseMediaViewModel. A missing window, DataContext or ActiveItem of
            // another type gives null.
            return ((Application.Current.Windows.OfType<Window>().SingleOrDefault(p => p.Name.EndsWith("View") && p.Name == "CourseMediaView"))?.DataContext as ViewModelBase)?.ActiveItem as CourseMediaViewModel;
        }
        /// <summary>
        /// 设置下载的文章以及开始下载
        /// </summary>
        private void SetDownloadOperate(bool isAll=false)
        {
            // Does nothing while the manager is already running.
            if (!DownloadFileManager.Manager.IsStarted)
            {
                // With isAll false, Pause and Fail items are left out. For items with statuses
                // Downloading, Pause and Fail, only the first is queued; with isAll true, all
                // three are. The mapping matches DownloadStart.
                DownloadFileManager.Manager.PlayDownload(ArticleList?.Where(p => isAll || !new int[] { (int)DownloadStatus.Pause, (int)DownloadStatus.Fail }.Contains(p.DownloadStatus)).Select(p =>
                {
                    return new BackgroundFileItem()
                    {
                        FileId = p.ArticleId.ToString(),
                        DownloadUrl = p.ArticleDownloadUrl,
                        DownloadType = new int[] { 1, 2, 3, 4 }.Contains(p.ArticleType) ? (int)DownloadFileType.Audio : (int)DownloadFileType.Video,
                        DownloadDirectory = Path.Combine(AppConfigDataInfo.DownloadDirectory, new int[] { 1, 2, 3, 4 }.Contains(p.ArticleType) ? "Audio" : "Video")
                    };
                })?.ToList());
            }
        }
        /// <summary>
        /// 加载下载中的文章列表
        /// </summary>
        /// <returns></returns>
        private async Task LoadDownloadingArticleList()
        {
            // A new collection replaces the bound one, so earlier item instances are dropped.
            ArticleList = new BindableCollection<ArticleDownloadItemInfo>();
            //加载下载中的文章列表
            var arlist = await UserDBContext.Instance.GetEntityListByWhere<UserAritcleTable>(p => p.DownloadStatus != (int)DownloadStatus.None && p.DownloadStatus != (int)DownloadStatus.Completed);
            foreach (var item in arlist)
            {
                ArticleList.Add(new ArticleDownloadItemInfo
                {
                    ArticleId = item.ArticleId,
                    ArticleName = item.AritcleName,
                    ArticleDownloadUrl = item.DownloadUrl,
                    ArticleType = item.ArticleType,
                    DownloadStatus = item.DownloadStatus,
                    DownloadProgress = item.DownloadPercent,
                    IsPauseDownload = new int[] { (int)DownloadStatus.Pause, (int)DownloadStatus.Fail }.Contains(item.DownloadStatus)
                });
            }
            SetDownloadingText(ArticleList.Count);
            IsExistsDownloadArticle = ArticleList.Count > 0;
            SetDownloadingOpText();
            // Resumes only the rows that were not paused or failed, and only if the manager is not
            // yet running.
            SetDownloadOperate(false);
        }
        /// <summary>
        /// 获取已下载的文章列表
        /// </summary>
        /// <param name="proId"></param>
        private async Task<List<ArticleDownloadItemInfo>> GetProgramArticleList(int proId)
        {
            List<ArticleDownloadItemInfo> artlist = new List<ArticleDownloadItemInfo>();
            // Only Completed rows of the given program are returned; an empty list comes back when
            // there are none.
            var arts = await UserDBContext.Instance.GetEntityListByWhere<UserAritcleTable>(p => p.ProgramId == proId && p.DownloadStatus==(int)DownloadStatus.Completed);
            if (arts != null && arts.Count() > 0)
            {
                foreach (var item in arts)
                {
                    // ResourceType comes from parsing AritcleContent into ChapterDataInfo, and it
                    // defaults to 0 when the parse yields null.
                    var data = this.ConvertToObject<ChapterDataInfo>(item.AritcleContent, true, true);
                    var file = Path.Combine(AppConfigDataInfo.DownloadDirectory, new int[] { 1, 2, 3, 4 }.Contains(item.ArticleType) ? "Audio" : "Video", $"{item.ArticleId}{(new int[] { 1, 2, 3, 4 }.Contains(item.ArticleType) ? ".mp3" : ".mp4")}");
                    artlist.Add(new ArticleDownloadItemInfo
                    {
                        ArticleId = item.ArticleId,
                        ArticleName = item.AritcleName,
                        ArticleDownloadUrl = item.DownloadUrl,
                        ArticleType = item.ArticleType,
                        ArticleTotalBytes = File.Exists(file) ? new FileInfo(file).Length : 0,
                        DownloadStatus = item.DownloadStatus,
                        ResourceType = data?.ResourceType ?? 0
                    });
                }
            }
            return artlist;
        }
        /// <summary>
        /// 加载已下载的节目列表
        /// </summary>
        /// <returns></returns>
        private async Task LoadDownloadProgramList()
        {
            ProgramList = new BindableCollection<ProgramDownloadItemInfo>();
            // Programs are picked by their stored ArticleNum counter, which the delete methods
            // keep updated.
            var prolist = await UserDBContext.Instance.GetEntityListByWhere<UserProgramTable>(p => p.ArticleNum > 0);
            foreach (var item in prolist)
            {
                var arts = await GetProgramArticleList(item.ProgramId);
                if (arts != null && arts.Count() > 0)
                {
                    if (arts.Count(p => p.DownloadStatus == (int)DownloadStatus.Completed) > 0)
                    {
                        ProgramList.Add(new ProgramDownloadItemInfo
                        {
                            ProgramId = item.ProgramId,
                            ProgramName = item.ProgramName,
                            ProgramImageUrl = item.ProgramImage,
                            ProgramIsPay = item.ProgramPrice > 0,
                            ArticleDownloadNum = item.ArticleNum,
                            ArticleList = arts?.ToBindableCollection(),
                            DownloadTotalSize = GetFormatSize(arts.Sum(p => p.ArticleTotalBytes))
                        });
                    }
                }
            }
            SetDownloadedText(ProgramList.Count);
            IsExistsDownloadProgram = ProgramList.Count > 0;
        }

        /// <summary>
        /// 设置全部开始暂停文本
        /// </summary>
        private void SetDownloadingOpText()
        {
            // Shows pause-all when any item is neither Pause nor Fail. An empty or null list gives
            // start-all.
            StartStopText = ArticleList?.Count(p => !new int[] { (int)DownloadStatus.Pause, (int)DownloadStatus.Fail }.Contains(p.DownloadStatus)) > 0 ? "全部暂停" : "全部开始";

        }
        /// <summary>
        /// 设置下载中的文字
        /// </summary>
        private void SetDownloadingText(int num)
        {
            // For example, 3 gives "下载中(3)".
            DownloadingText = $"下载中({num})";
        }
        /// <summary>
        /// 设置已下载的文字
        /// </summary>
        private void SetDownloadedText(int num)
        {
            // For example, 2 gives "已下载(2)".
            DownloadedText = $"已下载({num})";
        }
        #endregion
    }
}
