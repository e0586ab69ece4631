/*
 * Keeps the textbook list shown on a shelf page, whose first entry is always a placeholder tile
 * for adding books. The list is rebuilt from the user's course table, with a built-in sample
 * course when that table is empty. One click handler does four jobs: it opens the add dialog,
 * enters a downloaded book, selects it as the practice book, or starts and pauses a download.
 * Download state is held in two places, the DownloadStatus column and the item's status flags, and
 * both are updated together. It also reacts to reset and delete messages from the event aggregator
 * and to unzip progress events.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.Common;
using ShaneControl.DataBase;
using ShaneControl.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// IsBookManager chooses between two modes: managing books for click reading, and choosing the
    /// practice book.
    /// </summary>
    public class TextBookManagerViewModel : ViewModelBase, IHandle<TextBookMessageTran>
    {
        public TextBookManagerViewModel()
        {
            // Subscribing in the constructor lets reset and delete messages arrive even before
            // OnInitialize has loaded the list.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// <summary>
        /// 是否编辑
        /// </summary>
        private bool isEdit;
        public bool IsEdit
        {
            get { return isEdit; }
            set { Set(ref isEdit, value); }
        }

        /// <summary>
        /// 课本列表
        /// </summary>
        private BindableCollection<CourseInfoEx> courseList;
        public BindableCollection<CourseInfoEx> CourseList
        {
            get { return courseList; }
            set { Set(ref courseList, value); }
        }

        /// <summary>
        /// 是否课本管理
        /// </summary>
        private bool isBookManager;
        public bool IsBookManager
        {
            get { return isBookManager; }
            set { Set(ref isBookManager, value); }

        }

        /// <summary>
        /// 删除课本
        /// </summary>
        public async Task DeleteTextBook(CourseInfoEx info, MouseButtonEventArgs e)
        {
            // Marks the mouse event handled so the routed click does not travel further up the
            // element tree.
            e.Handled = true;
            // Course id 0 marks the built-in sample, which only shows a notice.
            if (info.CourseId == 0)
            {
                NotifyInfo("样例课本不能删除");
                return;
            }

            LoadingOperate("删除中");
            // The pause flag is toggled and global downloading is paused before the row is marked
            // not downloaded (status 0).
            info.IsDownloadPause = !info.IsDownloadPause;
            info.DownloadStatusText = info.IsDownloadPause ? "暂停中" : "下载中...";

            FileService.ServiceInstance.SetPauseDownload(true);

            var item = await DBExtension.GetEntityByWhere<CourseTable>(UserDBContext.Instance, p => p.CourseId == info.CourseId);
            item.DownloadStatus = 0;
            await DBExtension.UpdateEntity(UserDBContext.Instance, item);
            // Operation id 2 is sent for the removed course together with its sort value.
            await SaveSyncCourseInfo(new List<SyncCourseInfo>()
            {
                new SyncCourseInfo()
                {
                    CourseId = item.CourseId,
                    SortId = item.CourseSort,
                    OperateId = 2
                }
            }, false);
            CourseList.Remove(info);
            // Index 0 is always the add tile, so a count of 1 or less means no real book is left
            // and the sample is put back.
            if (CourseList.Count <= 1)
            {
                CourseList.Add(CreateSampleCourseInfo());
            }

            LoadingOperate("");
        }

        /// <summary>
        /// 课本点击
        /// </summary>
        public async Task TextBookClick(CourseInfoEx info)
        {
            if (info != null)
            {
                // Negative ids belong only to the add tile built in LoadSyncCourseList.
                if (info.CourseId < 0)
                {//添加
                    // Edit mode is left before opening the add dialog, so the item flags are reset
                    // by EditOrCancel.
                    if (IsEdit)
                        EditOrCancel();

                    // AddType passes on the current mode (1 for book manager, 0 otherwise); the
                    // new window opens maximized when the host window is wider than 920 pixels.
                    await NavigationToWindow(new OtherContentViewModel()
                    {
                        ShowViewModel = new AddCourseViewModel() { AddType = IsBookManager ? 1 : 0, IsNewWindow = true },
                        IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920,
                    }, true);
                }
                else
                {
                    //课本进入
                    if (info.IsDownload)
                    {
                        if (IsBookManager)
                        {
                            // The cached flag is used offline; when online, the service's answer
                            // replaces it.
                            var isEnableRead = info.CourseIsEnableRead;
                            if (QuaroDor.Common.CheckNetWorkConnection())
                            {
                                LoadingOperate("读取中");
                                isEnableRead = await CourseService.ServiceInstance.GetIsEnableClickRead(info.CourseId);
                                LoadingOperate("");
                            }

                            if (isEnableRead)
                            {
                                await NavigationToWindow(new OtherContentViewModel()
                                {
                                    ShowViewModel = new TextBookUnitViewModel() { CourseId = info.CourseId, CourseName = info.CourseName, IsNewWindow = true },
                                    IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920,
                                }, true);
                            }
                            else
                            {
                                NotifyInfo("该课本不支持点读");
                            }
                        }
                        else
                        {
                            // Practice mode: the chosen book is stored both in AppConfigDataInfo
                            // and in the user's row. Nothing happens if that row is missing.
                            var item = await DBExtension.GetEntityByWhere<UserInfoTable>(UserDBContext.Instance, p => p.UserId == AppConfigDataInfo.UserId);
                            if (item != null)
                            {
                                var courseId = info.CourseId;
                                AppConfigDataInfo.CourseId = courseId;
                                AppConfigDataInfo.CourseName = item.PracticeBookName = info.CourseName;
                                AppConfigDataInfo.CourseImage = item.PracticeBookImage = info.CourseImage;
                                item.PracticeBookId = courseId;
                                await DBExtension.UpdateEntity(UserDBContext.Instance, item);

                                // Tells other views that a book was selected, then returns to the
                                // previous page.
                                await EventAggregator.PublishOnUIThreadAsync(new BookMessageTran()
                                {
                                    BookSubjectType = 1,
                                    IsSelectBook = true,
                                });

                                await BackPage();
                            }
                        }
                    }
                    else
                    {
                        // While the status text is the one set after progress reaches 100, clicks
                        // are ignored so the pause state is not toggled during that phase.
                        if (info.DownloadStatusText.Contains("解压中"))
                            return;

                        // Toggling first means a second click during a running download switches
                        // the text to paused, which the completion check below reads.
                        info.IsDownloadPause = !info.IsDownloadPause;
                        info.DownloadStatusText = info.IsDownloadPause ? "暂停中" : "下载中...";

                        var tInfo = await DBExtension.GetEntityByWhere<CourseTable>(UserDBContext.Instance, p => p.CourseId == info.CourseId);
                        if (tInfo != null)
                        {
                            // Status 1 is a running download and is paused as status 2; any other
                            // status resumes as status 1. LoadSyncCourseList treats 0, 2 and 4 as
                            // paused.
                            if (tInfo.DownloadStatus == 1)
                            {//下载中
                                FileService.ServiceInstance.SetPauseDownload(true);
                                tInfo.DownloadStatus = 2;
                                await DBExtension.UpdateEntity(UserDBContext.Instance, tInfo);
                            }
                            else
                            {//暂停中
                                FileService.ServiceInstance.SetPauseDownload(false);
                                tInfo.DownloadStatus = 1;
                                await DBExtension.UpdateEntity(UserDBContext.Instance, tInfo);

                                try
                                {
                                    // The download goes into the Book folder under the application
                                    // directory, with the course id as its name. The callback
                                    // updates this item's progress.
                                    await FileService.ServiceInstance.DownloadFile(info.DownloadUrl, info.CourseId.ToString(), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Book"), new EventHandler<UpDownProgressEventArgs>((s, e) =>
                                    {
                                        info.PercentValue = (int)e.ProgressPercentage;
                                        // At 100 the bar is reset to 0 and the text changes, so
                                        // the unzip progress handler can reuse the bar.
                                        if (info.PercentValue == 100)
                                        {
                                            info.PercentValue = 0;
                                            info.DownloadStatusText = "解压中...";
                                        }
                                    }), true);

                                    // Completion is recorded only if the user did not pause during
                                    // the download; it sets status 3 and hides the download
                                    // button.
                                    if (!info.DownloadStatusText.Contains("暂停中"))
                                    {
                                        info.IsDownloadPause = false;
                                        info.IsDownload = true;
                                        info.IsShowDownload = false;
                                        tInfo.DownloadStatus = 3;
                                        await DBExtension.UpdateEntity(UserDBContext.Instance, tInfo);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Download errors are logged, not shown, and the item keeps
                                    // its current status text.
                                    Logger.Error(ex, $"{this}___{ex.Message}");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 编辑或取消
        /// </summary>
        public void EditOrCancel()
        {
            // The download button is hidden in edit mode and otherwise shown only for books not
            // yet downloaded.
            IsEdit = !IsEdit;
            CourseList?.ForEach(p =>
            {
                p.IsEdit = IsEdit;
                p.IsShowDownload = !IsEdit && !p.IsDownload;
            });
        }

        protected override async Task OnInitialize()
        {
            // The unzip handler is attached before syncing, so progress raised while loading is
            // picked up.
            CompressManager.Manager.UnCompressProgress += ManagerUnCompressProgress;

            LoadingOperate("同步中");
            // The course list is synced first so LoadSyncCourseList reads the updated table.
            await SyncCourseList(false);
            await LoadSyncCourseList();
            LoadingOperate("");
        }

        public async Task HandleAsync(TextBookMessageTran message, CancellationToken cancellationToken)
        {
            if (message?.IsReset ?? false)
            {
                CourseList?.Clear();
                await LoadSyncCourseList();
                // Auto-download only runs when the message's source matches this view's mode (1
                // for book manager, 0 otherwise).
                if (message.AddSource == (IsBookManager ? 1 : 0) && message.IsDownload)
                {
                    // Skip(1) passes over the add tile, so the first DownloadNum books in
                    // CourseSort order are clicked, each one awaited before the next.
                    var downloads = CourseList.Skip(1).Take(message.DownloadNum);
                    foreach (var item in downloads)
                    {
                        await TextBookClick(item);
                    }
                }
            }
            else if (message?.IsDel ?? false)
            {
                // A delete message only resets the item's flags to not downloaded; the item stays
                // in the list.
                var item = CourseList?.SingleOrDefault(p => p.CourseId == message.DownloadBookId);
                if (item != null)
                {
                    item.IsDownload = false;
                    item.IsDownloadPause = true;
                    item.IsShowDownload = true;
                    item.DownloadStatusText = "未下载";
                }
            }
        }

        private void ManagerUnCompressProgress(object sender, object e)
        {
            // The event payload is a tuple of percent and a text key, matched against the course
            // id as a string.
            var (percent, type) = ((int percent, string videoImageType))e;
            var item = CourseList.SingleOrDefault(p => p.CourseId.ToString() == type);
            if (item != null)
            {
                item.PercentValue = percent;
            }
        }

        private CourseInfoEx CreateSampleCourseInfo()
        {
            // Marked as downloaded and click-read enabled, so it can be entered without any
            // download.
            return new CourseInfoEx()
            {
                CourseId = 0,
                CourseName = "样例",
                CourseImage = $"pack://application:,,,/Data/book_simple.png",
                IsDownload = true,
                CourseIsEnableRead = true,
            };
        }

        /// <summary>
        /// 加载课本信息
        /// </summary>
        private async Task LoadSyncCourseList()
        {
            var list = new List<CourseInfoEx>();
            var dbList = await DBExtension.GetAllEntity<CourseTable>(UserDBContext.Instance);
            if (dbList != null && dbList.Count() > 0)
            {
                foreach (var item in dbList)
                {
                    // A book counts as downloaded only when its database file, named by the MD5
                    // of the id, exists.
                    var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Book", (item.CourseId).ToString().MD5EncryptString());
                    list.Add(new CourseInfoEx()
                    {
                        CourseId = item.CourseId,
                        CourseName = item.CourseName,
                        CourseShortName = "(" + item.CourseShort + ")",
                        CourseImage = item.CourseImage,
                        DownloadUrl = item.DownloadUrl.DecryptString(),
                        CourseIsEnableRead = item.IsEnableDianDu,
                        CourseIsEnableExam = item.IsEnableExam,
                        CourseIsEnableBDC = item.IsEnableBDC,
                        CourseIsEnableKouYu = item.IsEnableKouYu,
                        CourseBDCType = item.BDCType,
                        CourseKouYuType = item.KouYuType,
                        CourseSort = item.CourseSort,
                        IsDownload = File.Exists(file),
                        IsShowDownload = !File.Exists(file),
                        IsDownloadPause = new List<int>() { 0, 2, 4 }.Contains(item.DownloadStatus),
                        PercentValue = item.DownloadPercent,
                        DownloadStatusText = item.DownloadStatus == 0 ? "未下载" : item.DownloadStatus == 2 || item.DownloadStatus == 4 ? "暂停中" : "下载中...",
                    });
                }
            }

            // An empty or missing table still leaves one book on the shelf, the sample.
            if (list.Count < 1)
            {
                list.Add(CreateSampleCourseInfo());
            }

            // Highest CourseSort comes first; the add tile is inserted afterwards so it always
            // stays at index 0, which HandleAsync's Skip(1) and DeleteTextBook's count check rely
            // on.
            list = list?.OrderByDescending(p => p.CourseSort).ToList();
            list?.Insert(0, new CourseInfoEx() { CourseId = -1, IsAdd = true });

            CourseList = list?.ToBindableCollection();
        }
    }
}
