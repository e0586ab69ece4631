/*
 * Shows the user's Chinese reading works on two tabs: works already published, fetched page by
 * page from the course service, and unpublished works read from local database records.
 * OnInitialize sets up the tabs and loads the first page. ListDataLoading fetches further
 * published pages. A ChineseCourseReadWorksTran message with IsRefreshData resets paging and both
 * lists, then reloads. Choosing an item opens a separate window: a result view for a published
 * work, or a pre-publish view rebuilt from the stored local record for an unpublished one.
 * SelectedHeaderIndex decides which list is shown and how a selection is handled.
 */
using System;
using System.Threading.Tasks;
using RenraVex;
using RaldaVel;
using Caliburn.Micro;
using ValdaTor;
using ValdaTor.ViewModels;
using ReviewInfo;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using QuaroDor;
using ShaneControl.DataBase;
using RenraVex.Tables;
using ShaneControl.Common;
using System.Threading;
using System.Windows;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// The IHandle implementation only takes effect because the constructor subscribes this
    /// instance to the event aggregator.
    /// </summary>
    public class ChineseCourseReadWorksViewModel : ViewModelBase, IHandle<ChineseCourseReadWorksTran>
    {
        /// <summary>
        /// Total page count of the published list. It is taken only from the response for page 1
        /// and is checked by ListDataLoading to decide when paging is finished.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// The 1-based page of published works last requested. It is advanced by ListDataLoading
        /// and reset to 1 on refresh.
        /// </summary>
        private int pageIndex = 1;
        private bool isShowUnPublish;
        private bool isShowPublish;
        private bool isExistsUnPublishWorkList;
        private bool isExistsPublishWorkList;
        private bool isAllDataLoaded;
        private bool isDataLoaded;
        private BindableCollection<ChineseCourseWorksListItemInfo> publishWorkList;
        private BindableCollection<ChineseCourseWorksListItemInfo> unPublishWorkList;
        private int selectedHeaderIndex;
        private BindableCollection<string> headerList;

        public ChineseCourseReadWorksViewModel()
        {
            // Without this subscription HandleAsync is never called, and refresh messages are
            // ignored.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        public bool IsShowUnPublish
        {
            get { return isShowUnPublish; }
            set { Set(ref isShowUnPublish, value); }
        }

        public bool IsShowPublish
        {
            get { return isShowPublish; }
            set { Set(ref isShowPublish, value); }
        }

        public bool IsExistsUnPublishWorkList
        {
            get { return isExistsUnPublishWorkList; }
            set { Set(ref isExistsUnPublishWorkList, value); }
        }

        public bool IsExistsPublishWorkList
        {
            get { return isExistsPublishWorkList; }
            set { Set(ref isExistsPublishWorkList, value); }
        }

        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set { Set(ref isAllDataLoaded, value); }
        }

        public bool IsDataLoaded
        {
            get { return isDataLoaded; }
            set { Set(ref isDataLoaded, value); }
        }

        public BindableCollection<ChineseCourseWorksListItemInfo> PublishWorkList
        {
            get { return publishWorkList; }
            set { Set(ref publishWorkList, value); }
        }

        public BindableCollection<ChineseCourseWorksListItemInfo> UnPublishWorkList
        {
            get { return unPublishWorkList; }
            set { Set(ref unPublishWorkList, value); }
        }

        public int SelectedHeaderIndex
        {
            get { return selectedHeaderIndex; }
            set { Set(ref selectedHeaderIndex, value); }
        }

        public BindableCollection<string> HeaderList
        {
            get { return headerList; }
            set { Set(ref headerList, value); }
        }

        /// <summary>
        /// Branches on the active tab rather than on the item itself, because published and
        /// unpublished items carry different keys: LogId for published items and the chapter title
        /// for unpublished ones.
        /// </summary>
        public async Task SelectedWorkInfo(ChineseCourseWorksListItemInfo info)
        {
            if (info != null)
            {
                switch (SelectedHeaderIndex)
                {
                    case 0:
                        // A published work is opened by its server LogId. The new window starts
                        // maximized only when the current window is wider than 920.
                        await NavigationToWindow(new OtherContentViewModel()
                        {
                            ShowViewModel = new ChineseCourseReadWorkResultViewModel()
                            {
                                LogId = info.LogId,
                                NickName = AppConfigDataInfo.UserName,
                                IsNewWindow = true
                            }, IsMaximize = Window.GetWindow((DependencyObject)CurrentView).ActualWidth > 920
                        }, true);
                        break;
                    case 1:
                        // Unpublished items have no LogId, so the local record is found by
                        // matching CourseTitle to the item's ChapterName, the same field that
                        // LoadMyWorksInfo filled it from. If no record matches, nothing opens.
                        var userChineseCourseReadInfo = await UserDBContext.Instance.GetEntityByWhere<UserChineseCourseReadTable>(p => p.CourseTitle == info.ChapterName);
                        if (userChineseCourseReadInfo != null)
                        {
                            // The record stores the score, the sentence list and the background
                            // music as JSON text. All three are deserialized to rebuild the
                            // pre-publish view as it was before publishing.
                            var data = JsonConvert.DeserializeObject<HivoiceVoiceReviewDataInfo>(userChineseCourseReadInfo.ScoreContent);
                            var chineseReadCourseList =
                                JsonConvert.DeserializeObject<List<ChineseReadSentenceInfo>>(userChineseCourseReadInfo.CourseContent);
                            var chineseCourseMusicList =
                                JsonConvert.DeserializeObject<List<ChineseCourseMusicInfo>>(userChineseCourseReadInfo
                                    .CourseMusicContent);
                            await NavigationToWindow(new OtherContentViewModel()
                            {
                                ShowViewModel = new ChineseCourseReadPrePublishViewModel()
                                {
                                    ChapterId = userChineseCourseReadInfo.CourseId,
                                    UnitId = userChineseCourseReadInfo.UnitId,
                                    BookId = userChineseCourseReadInfo.BookId,
                                    ChapterName = userChineseCourseReadInfo.CourseTitle,
                                    SentenceList = chineseReadCourseList?.ToBindableCollection(),
                                    ResultInfo = data.ResultInfo,
                                    CourseMusicList = chineseCourseMusicList,
                                    ResultBackgroundImage = userChineseCourseReadInfo.CourseBgImage,
                                    IsNewWindow = true,
                                }, IsMaximize = Window.GetWindow((DependencyObject)CurrentView).ActualWidth > 920
                            }, true);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Keeps the two visibility flags mutually exclusive for tab 0 and tab 1. Any other index
        /// leaves both flags as they were.
        /// </summary>
        public void SelectedHeader()
        {
            switch (SelectedHeaderIndex)
            {
                case 0:
                    IsShowPublish = true;
                    IsShowUnPublish = false;
                    break;
                case 1:
                    IsShowUnPublish = true;
                    IsShowPublish = false;
                    break;
            }
        }

        /// <summary>
        /// Only the published tab pages. Incremental loading on the unpublished tab does nothing,
        /// because LoadMyWorksInfo reads local records only for page 1.
        /// </summary>
        public async Task ListDataLoading()
        {
            if (SelectedHeaderIndex == 0)
            {
                pageIndex++;
                await LoadMyWorksInfo();
                // Setting the flag to true and then straight back to false raises two change
                // notifications, so a bound view sees a pulse on every load rather than a flag
                // that stays set.
                IsDataLoaded = true;
                IsDataLoaded = false;
                await Task.Delay(100);
                // Example: with pageCount 3, the call that loads page 3 finds 3 >= 3 and marks all
                // data as loaded.
                if (pageIndex >= pageCount)
                {
                    IsAllDataLoaded = true;
                }
            }
        }

        protected override Task OnInitialize()
        {
            // Both flags start true, so neither empty-list state shows before the first load
            // finishes.
            IsExistsPublishWorkList = true;
            IsExistsUnPublishWorkList = true;
            HeaderList = new BindableCollection<string> { "已发布", "未发布" };
            SelectedHeaderIndex = 0;
            SelectedHeader();
            // The first page load runs inside the loading operation, with the given caption shown
            // while it is in progress.
            return LoadingDataOperateInfo(LoadMyWorksInfo(), "加载中");
        }

        /// <summary>
        /// Only a message with IsRefreshData set to true triggers a reload. A null message or any
        /// other message completes at once.
        /// </summary>
        public Task HandleAsync(ChineseCourseReadWorksTran message, CancellationToken cancellationToken)
        {
            if (message?.IsRefreshData == true)
            {
                // Paging is reset before the lists are cleared and reloaded, so LoadMyWorksInfo
                // treats the next call as page 1. That call refetches pageCount and rebuilds the
                // unpublished list from the local database.
                pageIndex = 1;
                pageCount = 0;
                IsAllDataLoaded = false;
                UnPublishWorkList?.Clear();
                PublishWorkList?.Clear();
                SelectedHeaderIndex = 0;
                SelectedHeader();
                return LoadMyWorksInfo();
            }
            return Task.CompletedTask;
        }

        private async Task LoadMyWorksInfo()
        {
            // Requests one page of 20 published works for the current pageIndex. An empty or null
            // response leaves PublishWorkList unchanged.
            var response = await DataHandle(() => CourseService.ServiceInstance.GetChineseCourseReadMyWorksList(pageIndex, 20), true);
            if (response?.Data?.Count > 0)
            {
                if (PublishWorkList == null)
                {
                    PublishWorkList = new BindableCollection<ChineseCourseWorksListItemInfo>();
                }
                // New items are appended, so later pages extend the list. WorkTime is the server's
                // Unix time turned into a "yyyy-MM-dd HH:mm" string.
                PublishWorkList.AddRange(response.Data.Select(p => new ChineseCourseWorksListItemInfo
                {
                    LogId = p.Id,
                    BookName = p.BookName,
                    UnitName = p.UnitTitle,
                    ChapterName = p.ChapterName,
                    Score = p.Point,
                    WorkTime = p.DateLine.UnixTimeToDataTime().ToString("yyyy-MM-dd HH:mm")
                }));
                if (pageIndex == 1)
                {
                    pageCount = response.PageCount;
                }
            }

            // The unpublished list and both existence flags are refreshed only on page 1. Later
            // pages change only the published list.
            if (pageIndex == 1)
            {
                // Unpublished works are the local records whose PublishType is 1.
                var userChineseCourseReadInfoList =
                    await UserDBContext.Instance.GetEntityListByWhere<UserChineseCourseReadTable>(p =>
                        p.PublishType == 1);
                if (userChineseCourseReadInfoList != null && userChineseCourseReadInfoList.Count() > 0)
                {
                    if (UnPublishWorkList == null)
                    {
                        UnPublishWorkList = new BindableCollection<ChineseCourseWorksListItemInfo>();
                    }

                    foreach (var info in userChineseCourseReadInfoList)
                    {
                        // Each record's ScoreContent JSON is parsed to get the score, which is
                        // rounded with ChinaRound and stored as an int.
                        var data = JsonConvert.DeserializeObject<HivoiceVoiceReviewDataInfo>(info.ScoreContent);
                        UnPublishWorkList.Add(new ChineseCourseWorksListItemInfo
                        {
                            BookName = info.BookName,
                            UnitName = info.UnitTitle,
                            ChapterName = info.CourseTitle,
                            Score = (int)data.ResultInfo.Score.ChinaRound(),
                            WorkTime = info.FinishTime.UnixTimeToDataTime(true).ToString("yyyy-MM-dd HH:mm")
                        });
                    }
                }
                // The flags are true only for a non-null, non-empty list. They drive each tab's
                // empty-state display.
                IsExistsPublishWorkList = PublishWorkList?.Count > 0;
                IsExistsUnPublishWorkList = UnPublishWorkList?.Count > 0;
            }
        }
    }
}
