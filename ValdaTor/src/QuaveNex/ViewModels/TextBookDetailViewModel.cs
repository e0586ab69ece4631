/*
 * Drives a textbook page view and its click-read settings panel. On initialize it loads two things
 * at the same time. The first is the stored setting record, or a default one if none is stored.
 * The second is every course page in page order. Each page is turned into an item that carries its
 * decrypted location string, the sentence ids parsed from it, and a flag saying whether any
 * content row on that page has IsTest set to 1. The Selected* methods edit the working record and
 * recolor the option buttons. OkSetting saves that record, and CloseSetting reloads it, so edits
 * that were never saved are dropped.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// Settings are kept in three layers: saveInfo is the editable record, SettingInfo holds one
    /// color string per option button, and Count, Interval, Speed, IsShowRectBorder and
    /// IsShowTranslate mirror the record as it was last loaded or applied.
    /// </summary>
    public class TextBookDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// All course pages sorted by PageIndex, filled by LoadClickReadPageInfo; list positions
        /// here match positions in CoursePageList.
        /// </summary>
        private List<CoursePageTable> pageList;

        /// <summary>
        /// Working settings record; the Selected* methods change it in place, OkSetting persists it
        /// under the "CourseSetting" key, and LoadCourseSettingInfo replaces it.
        /// </summary>
        private CourseClickReadSettingSaveInfo saveInfo;

        public int CourseId { get; set; }

        /// <summary>
        /// Page number to open at; it is compared with PageIndex, not used as a list position.
        /// </summary>
        public int BookPage { get; set; }

        public bool IsPayed { get; set; }

        /// <summary>
        /// 次数
        /// </summary>
        private int count;
        /// <summary>
        /// Like Interval, Speed, IsShowRectBorder and IsShowTranslate, this is set only by
        /// SetSelectedSetting, so it holds the applied value rather than a choice still pending in
        /// the panel.
        /// </summary>
        public int Count
        {
            get { return count; }
            set
            {
                Set(ref count, value);
            }
        }

        /// <summary>
        /// 间隔
        /// </summary>
        private int interval;
        public int Interval
        {
            get { return interval; }
            set
            {
                Set(ref interval, value);
            }
        }

        /// <summary>
        /// 速度
        /// </summary>
        private int speed;
        public int Speed
        {
            get { return speed; }
            set
            {
                Set(ref speed, value);
            }
        }

        /// <summary>
        /// 显示盒子
        /// </summary>
        private bool isShowRectBorder;
        public bool IsShowRectBorder
        {
            get { return isShowRectBorder; }
            set
            {
                Set(ref isShowRectBorder, value);
            }
        }

        /// <summary>
        /// 显示翻译
        /// </summary>
        private bool isShowTranslate;
        public bool IsShowTranslate
        {
            get { return isShowTranslate; }
            set
            {
                Set(ref isShowTranslate, value);
            }
        }

        /// <summary>
        /// 是否显示点读设置
        /// </summary>
        private bool isShowClickReadSetting;
        public bool IsShowClickReadSetting
        {
            get { return isShowClickReadSetting; }
            set
            {
                Set(ref isShowClickReadSetting, value);
            }
        }

        private CourseClickReadSettingInfo settingInfo;
        /// <summary>
        /// One color string for each option button: the matching option gets the selected color and
        /// every other option gets the unselected one.
        /// </summary>
        public CourseClickReadSettingInfo SettingInfo
        {
            get { return settingInfo; }
            set
            {
                Set(ref settingInfo , value);
            }
        }


        private int selectedPageIndex;
        /// <summary>
        /// 选中页数
        /// </summary>
        public int SelectedPageIndex
        {
            get { return selectedPageIndex; }
            set
            {
                Set(ref selectedPageIndex , value);
            }
        }



        private BindableCollection<CoursePageItemInfo> coursePageList;
        /// <summary>
        /// 课本页数
        /// </summary>
        public BindableCollection<CoursePageItemInfo> CoursePageList
        {
            get { return coursePageList; }
            set
            {
                Set(ref coursePageList , value);
            }
        }


        /// <summary>
        /// 视图关闭
        /// </summary>
        public void ViewClosed()
        {
            // Calls the base helper with false when the view closes.
            CollectMediaMemory(false);
        }


        /// <summary>
        /// 选择次数
        /// </summary>
        public void SelectedCount(int count)
        {
            // All three count buttons are recolored against the new value, so only the button
            // equal to ReadCount is highlighted; a choice of 2 colors the second button and resets
            // the first and third.
            if (saveInfo != null)
            {
                saveInfo.ReadCount = count;
                SettingInfo.ReadOneCountBgColor = GetSettingBgColor(1, 3);
                SettingInfo.ReadTwoCountBgColor = GetSettingBgColor(2, 3);
                SettingInfo.ReadThreeCountBgColor = GetSettingBgColor(3, 3);
            }
        }

        /// <summary>
        /// 选择间隔
        /// </summary>
        public void SelectedInterval(int seconds)
        {
            // Interval options are 0, 1 and 2, recolored by comparing with ReadInterval.
            if (saveInfo != null)
            {
                saveInfo.ReadInterval = seconds;
                SettingInfo.IntervalZeroBgColor = GetSettingBgColor(0, 2);
                SettingInfo.IntervalOneBgColor = GetSettingBgColor(1, 2);
                SettingInfo.IntervalTwoBgColor = GetSettingBgColor(2, 2);
            }
        }

        /// <summary>
        /// 选择速度
        /// </summary>
        public void SelectedSpeed(int speed)
        {
            // Speed options 0, 1 and 2 stand for the slow, normal and fast buttons.
            if (saveInfo != null)
            {
                saveInfo.ReadSpeed = speed;
                SettingInfo.SlowBgColor = GetSettingBgColor(0, 1);
                SettingInfo.NormalBgColor = GetSettingBgColor(1, 1);
                SettingInfo.FastBgColor = GetSettingBgColor(2, 1);
            }
        }

        /// <summary>
        /// 选择边框
        /// </summary>
        public void SelectedRect(bool isRect)
        {
            // The two paired colors are always opposite: when one of the show or hide buttons gets
            // the selected color, the other gets the unselected color.
            saveInfo.IsShowReadClickRect = isRect;
            SettingInfo.ShowRectBgColor = saveInfo.IsShowReadClickRect ? "#FF0BA95C" : "#FF5E676E";
            SettingInfo.UnShowRectBgColor = !saveInfo.IsShowReadClickRect ? "#FF0BA95C" : "#FF5E676E";
        }

        /// <summary>
        /// 选择翻译
        /// </summary>
        public void SelectedTranslate(bool isTrans)
        {
            saveInfo.IsShowTranslate = isTrans;
            SettingInfo.ShowTransBgColor = saveInfo.IsShowTranslate ? "#FF0BA95C" : "#FF5E676E";
            SettingInfo.UnShowTransBgColor = !saveInfo.IsShowTranslate ? "#FF0BA95C" : "#FF5E676E";
        }


        /// <summary>
        /// 确定点读设置
        /// </summary>
        public async Task OkSetting()
        {
            // The mirror properties are copied from the record before it is saved, so the view
            // shows the applied values even before CloseSetting reloads the record.
            SetSelectedSetting();
            await this.SaveContentInfo(saveInfo, "CourseSetting");

            await CloseSetting();
        }

        /// <summary>
        /// 关闭点读设置
        /// </summary>
        public async Task CloseSetting()
        {
            // Hides the panel and reloads the stored record, so choices made without OkSetting are
            // thrown away and the button colors return to the saved state.
            IsShowClickReadSetting = false;
            await LoadCourseSettingInfo();
        }

        /// <summary>
        /// 设置操作
        /// </summary>
        public void SettingOperate()
        {
            IsShowClickReadSetting = true;
        }


        protected override Task OnInitialize()
        {
            // Both loads run at the same time and are wrapped as one task with a loading caption;
            // they write separate fields, so neither has to wait for the other.
            return LoadingDataOperateInfo(Task.WhenAll(new List<Task>()
            {
                LoadCourseSettingInfo(),
                LoadClickReadPageInfo(),
            }), "加载中");
        }


        private List<(int bookPage, int sentenceId)> GetSentenceInfoList(string location , int page)
        {
            // Returns an empty list for a null or empty location, so pages without location data
            // still get a usable SentenceList.
            if (string.IsNullOrEmpty(location))
                return new List<(int bookPage, int sentenceId)>();

            // Each ';' segment describes one sentence, and its seventh comma-separated field is
            // taken as the sentence id: for page 5, the segment "0,0,10,10,0,0,42" becomes (5,
            // 42).
            var lList = location.Split(';');
            return lList?.Select(p => (page,Convert.ToInt32(p.Split(',')?[6]))).ToList();
        }



        private async Task LoadClickReadPageInfo()
        {
            var list = await DBExtension.GetAllEntity<CoursePageTable>(CourseDBContext.Instance);
            // Sorting by PageIndex makes the last entry the highest page, which is read below as
            // the total page count.
            pageList = list?.OrderBy(p => p.PageIndex).ToList();
            // With no pages, neither SelectedPageIndex nor CoursePageList is set.
            if (pageList?.Count > 0)
            {
                SelectedPageIndex = pageList.FindIndex(p => p.PageIndex == BookPage);

                // Largest page number, not the count of rows: pages 3, 4 and 9 give a total of 9.
                var totalPage = pageList.LastOrDefault()?.PageIndex ?? 0;
                var tpList = new List<CoursePageItemInfo>();
                foreach (var item in pageList)
                {
                    // Location is stored encrypted; the decrypted form is both stored on the item
                    // and parsed for sentence ids.
                    var dLocation = item.Location.DecryptString(true);
                    // Queries run one page after another; a page allows follow reading only if at
                    // least one of its content rows has IsTest equal to 1.
                    var q = await DBExtension.GetEntityListByWhere<CourseContentTable>(CourseDBContext.Instance , c => c.PageIndex == item.PageIndex && c.IsTest == 1);
                    tpList.Add(new CoursePageItemInfo()
                    {
                        BookId = item.BookId,
                        PageId = item.Id,
                        ImageInfo = item.BookPageImage,
                        Location = dLocation,
                        BookPage = item.PageIndex,
                        TotalPage = totalPage,
                        TopId = item.UnitId,
                        SentenceList = GetSentenceInfoList(dLocation , item.PageIndex),
                        IsCanFollowRead = q != null ? q.Count() > 0 : false,
                    });
                }

                // The collection is assigned once, after every page is built, so bindings see the
                // complete list at one time.
                CoursePageList = tpList.ToBindableCollection();
            }
        }

        /// <summary>
        /// 设置选中
        /// </summary>
        private void SetSelectedSetting()
        {
            // Without a loaded record the mirror properties keep their current values.
            if (saveInfo != null)
            {
                IsShowTranslate = saveInfo.IsShowTranslate;
                IsShowRectBorder = saveInfo.IsShowReadClickRect;
                Speed = saveInfo.ReadSpeed;
                Interval = saveInfo.ReadInterval;
                Count = saveInfo.ReadCount;
            }
        }

        /// <summary>
        /// 获取设置bgcolor
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="type">值类型(1.速度 2.间隔 3.次数)</param>
        private string GetSettingBgColor(int value, int type)
        {
            // The type argument decides which record field is compared: 1 means speed, 2 interval,
            // 3 count. For example, with ReadSpeed 1, GetSettingBgColor(1, 1) gives the selected
            // color and (0, 1) gives the unselected one.
            switch (type)
            {
                case 1:
                    if (saveInfo.ReadSpeed != value)
                        return "#FF5E676E";
                    else
                        return "#FF0BA95C";
                case 2:
                    if (saveInfo.ReadInterval != value)
                        return "#FF5E676E";
                    else
                        return "#FF0BA95C";
                case 3:
                    if (saveInfo.ReadCount != value)
                        return "#FF5E676E";
                    else
                        return "#FF0BA95C";
                // An unknown type yields an empty string, not either of the two colors.
                default:return string.Empty;
            }
        }


        /// <summary>
        /// 加载课本设置
        /// </summary>
        private async Task LoadCourseSettingInfo()
        {
            // Reads the record stored under the same key that OkSetting saves to.
            saveInfo = await this.GetContentInfo<CourseClickReadSettingSaveInfo>("CourseSetting");
            if (saveInfo == null)
            {
                // Defaults used when nothing is stored: translation and rectangles shown, speed 1,
                // interval 0, read count 1.
                saveInfo = new CourseClickReadSettingSaveInfo()
                {
                    IsShowTranslate = true,
                    IsShowReadClickRect = true,
                    ReadSpeed = 1,
                    ReadInterval = 0,
                    ReadCount = 1,
                };
            }

            // A new object is built on every load, not patched in place, so the whole button state
            // is replaced when CloseSetting reloads.
            SettingInfo = new CourseClickReadSettingInfo()
            {
                ShowTransBgColor = saveInfo.IsShowTranslate ? "#FF0BA95C" : "#FF5E676E",
                UnShowTransBgColor = !saveInfo.IsShowTranslate ? "#FF0BA95C" : "#FF5E676E",
                ShowRectBgColor = saveInfo.IsShowReadClickRect ? "#FF0BA95C" : "#FF5E676E",
                UnShowRectBgColor = !saveInfo.IsShowReadClickRect ? "#FF0BA95C" : "#FF5E676E",
                SlowBgColor = GetSettingBgColor(0, 1),
                NormalBgColor = GetSettingBgColor(1, 1),
                FastBgColor = GetSettingBgColor(2, 1),
                IntervalZeroBgColor = GetSettingBgColor(0, 2),
                IntervalOneBgColor = GetSettingBgColor(1, 2),
                IntervalTwoBgColor = GetSettingBgColor(2, 2),
                ReadOneCountBgColor = GetSettingBgColor(1, 3),
                ReadTwoCountBgColor = GetSettingBgColor(2, 3),
                ReadThreeCountBgColor = GetSettingBgColor(3, 3),
            };
            // Runs last so the mirror properties come from the record just loaded, whether stored
            // or default.
            SetSelectedSetting();
        }
    }
}
