/*
 * Pages one category's wrong-answer items from the course service into a bindable list, 20 per
 * request, and opens a chosen item's detail in a new window. OnInitialize loads page 1, and
 * ErrorListDataLoading advances the shared pageIndex and appends the next page. pageCount is taken
 * only from page 1's response and decides when IsAllDataLoaded turns true. A ListType 2 message
 * marks the list for refresh and is passed on as ListType 1. The next OnReLoaded then resets the
 * paging state, reloads page 1 and goes back if nothing came.
 */
using Caliburn.Micro;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 同步练习类别错题列表
    /// </summary>
    public class TestingCategoryErrorTopicViewModel : ViewModelBase, IHandle<TestingErrorTopicMessageTran>
    {
        /// <summary>
        /// 分页数
        /// </summary>
        private int pageCount;


        /// <summary>
        /// One-based page number sent to the service; ErrorListDataLoading raises it before
        /// loading, and OnReLoaded resets it to 1.
        /// </summary>
        private int pageIndex = 1;

        /// <summary>
        /// 是否刷新
        /// </summary>
        private bool isRefresh;

        /// <summary>
        /// 题目分类Id
        /// </summary>
        public int CatId { get; set; }

        /// <summary>
        /// 搜索类型
        /// </summary>
        public int SearchType { get; set; }

        /// <summary>
        /// 课程类型
        /// </summary>
        public int CourseType { get; set; }

        /// <summary>
        /// 数据加载完毕
        /// </summary>
        private bool isAllDataLoaded;
        public bool IsAllDataLoaded
        {
            get => isAllDataLoaded;
            set => Set(ref isAllDataLoaded, value);
        }

        /// <summary>
        /// 数据是否已加载完成
        /// </summary>
        private bool isDataLoaded;
        public bool IsDataLoaded
        {
            get => isDataLoaded;
            set => Set(ref isDataLoaded, value);
        }

        /// <summary>
        /// 错题是否存在列表
        /// </summary>
        private bool isExistsErrorList;
        public bool IsExistsErrorList
        {
            get { return isExistsErrorList; }
            set { Set(ref isExistsErrorList, value); }
        }

        /// <summary>
        /// 错题列表
        /// </summary>
        private BindableCollection<SynchroTestingErrorBookTopicInfoEx> errorTopicList;
        public BindableCollection<SynchroTestingErrorBookTopicInfoEx> ErrorTopicList
        {
            get => errorTopicList;
            set => Set(ref errorTopicList, value);
        }

        /// <summary>
        /// 标题
        /// </summary>
        private string title;
        public string Title
        {
            get => title;
            set => Set(ref title, value);
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public TestingCategoryErrorTopicViewModel()
        {
            // Registers this instance so HandleAsync receives TestingErrorTopicMessageTran
            // messages, handled on the thread that publishes them.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// <summary>
        /// 获取错题列表
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pIndex">分页索引</param>
        /// <returns></returns>
        private async Task<(List<SynchroTestingErrorBookTopicInfoEx>, int)> LoadErrorTopicList(int id, int pIndex)
        {
            // Requests page pIndex with a page size of 20, filtered by the current CourseType and
            // SearchType.
            var response = await DataHandle(() => RaldaVel.CourseService.ServiceInstance.GetSynchroTestingErrorTopicList(CourseType, id, SearchType, pIndex, 20), true);
            // A null or empty Data yields (null, -1), which LoadErrorCategoryTopicList treats as
            // "nothing to add".
            if (response.Data?.Count > 0)
            {
                var list = response.Data.Select(t =>
                {
                    // QuestionRead may arrive as a JSON array, parsed into QuestionReadList, or as
                    // a plain string, kept as QuestionReadText; any other shape leaves both unset.
                    if (t.QuestionRead is Newtonsoft.Json.Linq.JArray jArray)
                    {
                        t.QuestionReadList = jArray.ToObject<List<ChapterExplainInfo>>();
                    }
                    else if (t.QuestionRead is string str)
                    {
                        t.QuestionReadText = str;
                    }
                    // ShowTitle prefers QuestionDesc; if that is empty it uses QuestionText,
                    // unless QuestionText is empty or starts with "http:", in which case
                    // QuestionReadText is used. Example: QuestionDesc "" and QuestionText
                    // "http:..." give QuestionReadText.
                    var item = new SynchroTestingErrorBookTopicInfoEx
                    {
                        ErrorTopicInfo = t,
                        TopicCourse = CourseType,
                        ShowTitle = string.IsNullOrEmpty(t.QuestionDesc) ? (string.IsNullOrEmpty(t.QuestionText) || t.QuestionText.StartsWith("http:") ? t.QuestionReadText : t.QuestionText) : t.QuestionDesc,
                        TopicTimeText = t.TopicTime.UnixTimeToDataTime(false).ToString("yyyy-MM-dd")
                    };
                    return item;
                });
                // Select is deferred, so ToList runs the projection, and its writes to each t,
                // exactly once here.
                return (list.ToList(), response.PageCount);
            }
            else
            {
                return (null, -1);
            }
        }

        /// <summary>
        /// 加载错题类别列表
        /// </summary>
        /// <returns></returns>
        private async Task LoadErrorCategoryTopicList()
        {
            (List<SynchroTestingErrorBookTopicInfoEx>, int) response = await LoadErrorTopicList(CatId, pageIndex);
            // An empty page adds nothing and leaves pageCount, IsExistsErrorList and
            // IsAllDataLoaded as they were.
            if (response.Item1?.Count > 0)
            {
                if (ErrorTopicList == null)
                {
                    ErrorTopicList = new BindableCollection<SynchroTestingErrorBookTopicInfoEx>();
                }
                // The page count is read only from the first page's response; later pages reuse
                // it. If page 1 reports a page count of 1, everything is marked loaded at once.
                if (pageIndex == 1)
                {
                    pageCount = response.Item2;
                    IsExistsErrorList = true;
                    if (pageIndex >= pageCount)
                    {
                        IsAllDataLoaded = true;
                    }
                }
                ErrorTopicList.AddRange(response.Item1);
            }
        }

        /// <summary>
        /// 选择题目信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task SelecetedTopicItemInfo(SynchroTestingErrorBookTopicInfoEx info)
        {
            if (info != null)
            {
                // Topic types 1, 16 and 17 are refused here, and the same set is filtered out of
                // the list handed to the detail view.
                if (new int[] { 1, 16, 17 }.Contains(info.ErrorTopicInfo.TopicType))
                {
                    NotifyInfo("桌面客户端不支持查看该题，请使用移动客户端查看");
                    return;
                }
                // The detail view is opened maximized only when the hosting window is wider than
                // 920 units.
                var otherItemVM = new OtherContentViewModel()
                {
                    ShowViewModel = new TestingErrorDetailViewModel
                    {
                        CategoryId = CatId,
                        TopicId = info.ErrorTopicInfo.QuestionId,
                        ErrorTopicList = ErrorTopicList?.Where(p => !new int[] { 1, 16, 17 }.Contains(p.ErrorTopicInfo.TopicType)).ToList(),
                        SourceType = 2,
                        IsNewWindow = true
                    },
                    IsMaximize = System.Windows.Window.GetWindow(CurrentView).ActualWidth > 920
                };
                await NavigationToWindow(otherItemVM, true);
            }
        }

        /// <summary>
        /// 加载下一页错题
        /// </summary>
        /// <returns></returns>
        public async Task ErrorListDataLoading()
        {
            // The index is advanced before loading, so it stays advanced even when the page comes
            // back empty. Example: with pageCount 3, the second call moves pageIndex to 3 and sets
            // IsAllDataLoaded.
            pageIndex++;
            await LoadErrorCategoryTopicList();
            // Setting true and then false raises two change notifications, giving bindings a pulse
            // rather than a lasting state.
            IsDataLoaded = true;
            IsDataLoaded = false;
            await Task.Delay(100);
            // The completion check runs after the 100 ms delay, against the page count from page
            // 1.
            if (pageIndex >= pageCount)
            {
                IsAllDataLoaded = true;
            }
        }

        /// <summary>
        /// 界面重新加载数据
        /// </summary>
        protected override async void OnReLoaded()
        {
            // Only a ListType 2 message sets isRefresh, so ordinary reloads keep the current list
            // and paging position.
            if (isRefresh)
            {
                isRefresh = false;
                ErrorTopicList?.Clear();
                IsAllDataLoaded = false;
                pageIndex = 1;
                pageCount = 0;
                await LoadingDataOperateInfo(LoadErrorCategoryTopicList(), "加载中");
                // When the reload finds no items, for example because every item was removed, the
                // view navigates back.
                if (!(ErrorTopicList?.Count > 0))
                {
                    await BackPageOperate();
                }
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            // Loads page 1 with the "加载中" loading text; later pages come only through
            // ErrorListDataLoading.
            return LoadingDataOperateInfo(LoadErrorCategoryTopicList(), "加载中");
        }

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="message"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task HandleAsync(TestingErrorTopicMessageTran message, CancellationToken cancellationToken)
        {
            // Only ListType 2 triggers a refresh. The republished ListType 1 message does not, so
            // this handler does not act on its own message again.
            if (message?.ListType == 2)
            {
                isRefresh = true;
                await EventAggregator.PublishOnUIThreadAsync(new TestingErrorTopicMessageTran
                {
                    ListType = 1
                });
            }
        }
    }
}
