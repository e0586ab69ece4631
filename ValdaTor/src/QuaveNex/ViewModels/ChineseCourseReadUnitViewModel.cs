/*
 * Lists the reading units of the configured Chinese textbook and opens the right window when the
 * user picks a chapter. OnInitialize loads the units from the course service and maps them into
 * groups, each holding its chapter items. IsExistsCourseRead is true while loading and afterwards
 * reports whether any group arrived. When a chapter is picked, SelectedChapterInfo looks for a
 * saved local record for it. A published record opens the pre-publish view, built from the
 * record's stored JSON. Any other chapter opens the reading-prepare view.
 */
using ValdaTor;
using ValdaTor.ViewModels;
using RaldaVel;
using Newtonsoft.Json;
using ReviewInfo;
using ShaneControl.DataBase;
using System;
using System.Linq;
using System.Threading.Tasks;
using RenraVex;
using Caliburn.Micro;
using RenraVex.Tables;
using QuaroDor;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 语文课本朗读Unit
    /// </summary>
    public class ChineseCourseReadUnitViewModel : ViewModelBase
    {
        /// <summary>
        /// Set to true in OnInitialize before loading starts, so the empty state is not shown while
        /// the request is running.
        /// </summary>
        bool isExistsCourseRead;

        /// <summary>
        /// Filled only when the response has ListType 2; otherwise it keeps its previous value,
        /// which starts as null.
        /// </summary>
        BindableCollection<ChineseCourseReadUnitGroupInfo> doubleItemList;
        public bool IsExistsCourseRead
        {
            get => isExistsCourseRead;
            set => Set(ref isExistsCourseRead, value);
        }


        public BindableCollection<ChineseCourseReadUnitGroupInfo> DoubleItemList
        {
            get => doubleItemList;
            set => Set(ref doubleItemList, value);
        }

        /// <summary>
        /// 选择章篇
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task SelectedChapterInfo(ChineseCourseReadUnitItemInfo info)
        {
            if (info != null)
            {
                // Looks up the user's saved record by CourseId equal to the item's ItemId; when
                // nothing is found, the null check below sends control to the prepare branch.
                UserChineseCourseReadTable cushhTable = await UserDBContext.Instance.GetEntityByWhere<UserChineseCourseReadTable>(p => p.CourseId == info.ItemId);
                if (cushhTable?.PublishType == 1)
                {
                    // Score, sentences and music are stored as JSON strings on the record and are
                    // rebuilt here; only ResultInfo from the score object is passed on.
                    var readData = JsonConvert.DeserializeObject<HivoiceVoiceReviewDataInfo>(cushhTable.ScoreContent);
                    var contentPhoneList = JsonConvert.DeserializeObject<System.Collections.Generic.List<ChineseReadSentenceInfo>>(cushhTable.CourseContent);
                    var musicList = JsonConvert.DeserializeObject<System.Collections.Generic.List<ChineseCourseMusicInfo>>(cushhTable.CourseMusicContent);
                    // The new window opens maximized when the window that hosts CurrentView is
                    // wider than 920 pixels, for example 1024 gives true and 800 gives false.
                    await NavigationToWindow(new OtherContentViewModel()
                    {
                        ShowViewModel = new ChineseCourseReadPrePublishViewModel()
                        {
                            ChapterId = cushhTable.CourseId,
                            UnitId = info.GroupId,
                            BookId = AppConfigDataInfo.ChineseCourseId,
                            ChapterName = cushhTable.CourseTitle,
                            SentenceList = contentPhoneList?.ToBindableCollection() ,
                            ResultInfo = readData.ResultInfo,
                            CourseMusicList = musicList,
                            ResultBackgroundImage = cushhTable.CourseBgImage,
                            IsNewWindow=true
                        },
                        IsMaximize = ((System.Windows.FrameworkElement)System.Windows.Window.GetWindow(CurrentView)).ActualWidth>920
                    }, true);
                }
                else
                {
                    // No record, or a record whose PublishType is not 1, means the chapter is
                    // opened for a fresh reading, using only the selected item's own fields.
                    await NavigationToWindow(new OtherContentViewModel()
                    {
                        ShowViewModel = new ChineseCourseReadPrepareViewModel()
                        {
                            ChapterId = info.ItemId,
                            UnitId = info.GroupId,
                            PrepareTitle = info.ItemTitle,
                            IsNewWindow = true
                        },
                        IsMaximize = ((System.Windows.FrameworkElement)System.Windows.Window.GetWindow(CurrentView)).ActualWidth > 920
                    }, true);
                }
            }
        }

        #region 方法

        protected override Task OnInitialize()
        {
            IsExistsCourseRead = true;
            // Runs the unit load through LoadingDataOperateInfo, with the given text shown as its
            // loading message.
            return LoadingDataOperateInfo(LoadBookDataUnitInfo(), "加载中");
        }

        /// <summary>
        /// 加载课本详情
        /// </summary>
        /// <returns></returns>
        async Task LoadBookDataUnitInfo()
        {
            // Requests the unit data for AppConfigDataInfo.ChineseCourseId through DataHandle,
            // passing 1 and 10000 as the remaining arguments.
            var res = await DataHandle(async () => await CourseService.ServiceInstance.GetChineseCourseReadUnitDataInfo(AppConfigDataInfo.ChineseCourseId, 1, 10000));
            if (res.Data != null)
            {
                // Only ListType 2, a two-level list of units and chapters, is mapped; other values
                // leave DoubleItemList untouched.
                switch (res.Data.ListType)
                {
                    case 2:
                        // Each unit becomes a group, and each TwoUnitId becomes an ItemId, which
                        // SelectedChapterInfo later matches against CourseId. A null unit or item
                        // list stays null through the ?. operators.
                        DoubleItemList = res.Data.DoubleDataList?.Select(p => new ChineseCourseReadUnitGroupInfo()
                        {
                            GroupId = p.UnitId,
                            GroupTitle = p.Title,
                            ItemList = p.ItemList?.Select(s => new ChineseCourseReadUnitItemInfo()
                            {
                                ItemId = s.TwoUnitId,
                                ItemTitle = s.TwoUnitTitle,
                                GroupId = s.UnitId
                            }).ToBindableCollection()
                        })?.ToBindableCollection();
                        break;
                }
            }
            // Both a null list and an empty list give false, because a null count compared with 0
            // is false.
            IsExistsCourseRead = DoubleItemList?.Count > 0;
        }



        #endregion
    }
}
