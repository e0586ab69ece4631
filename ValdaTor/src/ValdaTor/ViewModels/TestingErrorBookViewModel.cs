/*
 * Backs an error-book screen with three subject headers (English, Chinese, Mathematics). The
 * header's index plus one is passed to the service as the course type. A filter toggles between a
 * paged list of recent error topics and a list of categories, and SelectedHeader rebuilds
 * whichever one is active. Clicking an item opens a detail window through NavigationToWindow.
 * Messages from the event aggregator with ListType 1 set a flag, and the next OnReLoaded then
 * reloads the data.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using static RaldaVel.CourseService;
using Newtonsoft.Json.Linq;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ValdaTor.ViewModels
{
    public class TestingErrorBookViewModel : ViewModelBase, IHandle<TestingErrorTopicMessageTran>
    {
        /// <summary>
        /// Page total reported by the first page of the recent-topic query; 0 until that page has
        /// loaded.
        /// </summary>
        private int pageCount;

        /// <summary>
        /// Set by HandleAsync and cleared by OnReLoaded, so one reload follows each refresh
        /// request.
        /// </summary>
        private bool isRefresh;
        
        private bool isShowLoadMask;
        public bool IsShowLoadMask
        {
            get { return isShowLoadMask; }
            set { Set(ref isShowLoadMask, value); }
        }

        private bool isExistsErrorCatList;
        /// <summary>
        /// 是否存在错题分类列表
        /// </summary>
        public bool IsExistsErrorCatList
        {
            get { return isExistsErrorCatList; }
            set { Set(ref isExistsErrorCatList, value); }
        }

        private BindableCollection<SynchroTestingErrorCategoryInfoEx> categoryList;
        /// <summary>
        /// 错题分类列表
        /// </summary>
        public BindableCollection<SynchroTestingErrorCategoryInfoEx> CategoryList
        {
            get { return categoryList; }
            set { Set(ref categoryList, value); }
        }

        private bool isAllDataLoaded;

        private bool isDataLoaded;
        /// <summary>
        /// 是否数据加载完成
        /// </summary>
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

        /// <summary>
        /// One-based page to fetch next; SelectedHeader resets it to 1 and LastErrorListDataLoading
        /// advances it.
        /// </summary>
        private int pageIndex=1;

        private bool isExistsErrorList;
        /// <summary>
        /// 是否存在错题列表
        /// </summary>
        public bool IsExistsErrorList
        {
            get { return isExistsErrorList; }
            set { Set(ref isExistsErrorList, value); }
        }

        private BindableCollection<SynchroTestingErrorBookTopicInfoEx> lastErrorTopicList;
        
        /// <summary>
        /// 最新错题列表
        /// </summary>
        public BindableCollection<SynchroTestingErrorBookTopicInfoEx> LastErrorTopicList
        {
            get { return lastErrorTopicList; }
            set { Set(ref lastErrorTopicList, value); }
        }


        private bool isShowCategoryList;
        /// <summary>
        /// 是否显示错题分类类别
        /// </summary>
        public bool IsShowCategoryList
        {
            get { return isShowCategoryList; }
            set { Set(ref isShowCategoryList, value); }
        }

        private bool isShowLastNewList;
        /// <summary>
        /// 是否显示错题最新列表
        /// </summary>
        public bool IsShowLastNewList
        {
            get { return isShowLastNewList; }
            set { Set(ref isShowLastNewList, value); }
        }

        private int selectedHeaderIndex;
        public int SelectedHeaderIndex
        {
            get { return selectedHeaderIndex; }
            set { Set(ref selectedHeaderIndex, value); }
        }
        
        private BindableCollection<HeaderInfo> headerList;
        public BindableCollection<HeaderInfo> HeaderList
        {
            get { return headerList; }
            set { Set(ref headerList, value); }
        }

        private string filterText;
        public string FilterText
        {
            get { return filterText; }
            set { Set(ref filterText, value); }
        }

        public TestingErrorBookViewModel()
        {
            // Subscribes this instance so HandleAsync receives TestingErrorTopicMessageTran
            // messages on the publishing thread.
            EventAggregator.SubscribeOnPublishedThread(this);
        }
        
        /// <summary>
        /// 查看错题集错题
        /// </summary>
        public async Task ViewErrorTopic(SynchroTestingErrorCategoryInfo info, MouseButtonEventArgs e)
        {
            // Marks the mouse event handled so it does not continue to other handlers once the
            // window opens.
            e.Handled = true;
            if (info != null)
            {
                
                // The window opens maximized only when the current host window is wider than 920
                // units.
                await NavigationToWindow(new OtherContentViewModel
                {
                    ShowViewModel = new TestingCategoryErrorTopicViewModel
                    {
                        CatId = info.Id,
                        SearchType = 2,
                        CourseType = SelectedHeaderIndex + 1,
                        Title = info.Name,
                        IsNewWindow = true
                    },
                    IsMaximize= Window.GetWindow(CurrentView).ActualWidth > 920

                }, true);
              
            }
        }

        /// <summary>
        /// 查看错题集错题
        /// </summary>
        public async Task ViewCatErrorTopic(SynchroTestingErrorCategoryInfoEx info, MouseButtonEventArgs e)
        {
            // Same as ViewErrorTopic, but takes the category from the wrapper's CategoryInfo and
            // passes SearchType 1 instead of 2.
            e.Handled = true;
            if (info != null)
            {
                
                await NavigationToWindow(new OtherContentViewModel
                {
                    ShowViewModel = new TestingCategoryErrorTopicViewModel
                    {
                        CatId = info.CategoryInfo.Id,
                        SearchType = 1,
                        CourseType = SelectedHeaderIndex + 1,
                        Title = info.CategoryInfo.Name,
                        IsNewWindow = true
                    },
                    IsMaximize= Window.GetWindow(CurrentView).ActualWidth > 920

                }, true);
              
            }
        }

        /// <summary>
        /// 选择错题集类别
        /// </summary>
        public void SelecetedTopicCategoryInfo(SynchroTestingErrorCategoryInfoEx info)
        {
            if (info != null)
            {
               
                // Flips the expanded state of a category row, so repeated clicks open and close
                // its sub-list.
                info.IsExpand = !info.IsExpand;

            }
        }
        
        /// <summary>
        /// 选择错题集item
        /// </summary>
        public async Task SelecetedTopicItemInfo(SynchroTestingErrorBookTopicInfoEx info)
        {
            if (info != null)
            {
                // Topics of type 1, 16 or 17 are refused here with a notice.
                if (new[] { 1, 16, 17 }.Contains(info.ErrorTopicInfo.TopicType))
                {
                    NotifyInfo("桌面客户端不支持查看该题，请使用移动客户端查看");
                    return;

                }

                // CategoryId -1 and the filtered LastErrorTopicList give the detail view the
                // recent list to step through. Topics of type 1, 16 or 17 are left out of that
                // list as well.
                await NavigationToWindow(new OtherContentViewModel
                {
                    ShowViewModel = new TestingErrorDetailViewModel
                    {
                        CategoryId = -1,
                        TopicId = info.ErrorTopicInfo.QuestionId,
                        ErrorTopicList = LastErrorTopicList?.Where(p => !new[] { 1, 16, 17 }.Contains(p.ErrorTopicInfo.TopicType)).ToList(),
                        SourceType = 1,
                        IsNewWindow = true
                    },
                    IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
                }, true);
            }
        }
        
        /// <summary>
        /// 最近错题加载数据
        /// </summary>
        public async Task LastErrorListDataLoading()
        {
            // Does nothing until the first page has produced items, so paging cannot start from an
            // empty list.
            if (LastErrorTopicList?.Count > 0)
            {
                // Advances the page before loading. For example, with pageCount 3, calls load
                // pages 2 and 3, and after page 3 the check 3 >= 3 marks everything loaded.
                pageIndex++;
                await LoadErrorNewstBookList();
                // Setting true then false raises two change notifications, which signals the view
                // that this page has finished.
                IsDataLoaded = true;
                IsDataLoaded = false;
                await Task.Delay(100);
                if (pageIndex >= pageCount)
                {
                    IsAllDataLoaded = true;
                }
                

            } 
            
        }

        /// <summary>
        /// Fetches one page of 20 topics for the current course and wraps each for display. It
        /// returns (null, -1) when the response has no data.
        /// </summary>
        private async Task<(List<SynchroTestingErrorBookTopicInfoEx> topicList, int pageCount)> LoadErrorTopicList(int id, int type, int pIndex)
        {
            var response = await DataHandle(async () =>
            {
                return await ServiceInstance.GetSynchroTestingErrorTopicList(SelectedHeaderIndex + 1, id, type, pIndex, 20);

            }, true);
            if (response.Data?.Count > 0)
            {
                return (response.Data.Select(p =>
                {
                    // QuestionRead arrives either as a JSON array, which is converted to a list of
                    // explanations, or as plain text.
                    if (p.QuestionRead is JArray jArray)
                    {
                        p.QuestionReadList = jArray.ToObject<List<ChapterExplainInfo>>();
                    }
                    else if (p.QuestionRead is string explainStr)
                    {
                        p.QuestionReadText = explainStr;
                    }
                    var item = new SynchroTestingErrorBookTopicInfoEx
                    {
                        ErrorTopicInfo = p,
                        TopicCourse = SelectedHeaderIndex + 1,
                        ShowTitle = string.IsNullOrEmpty(p.QuestionDesc) ? ( string.IsNullOrEmpty(p.QuestionText) || p.QuestionText.StartsWith("http:") ? p.QuestionReadText : p.QuestionText) : p.QuestionDesc,
                        TopicTimeText = p.TopicTime.UnixTimeToDataTime().ToString("yyyy-MM-dd")
                    };
                    return item;

                }).ToList(), response.PageCount);
            }

            return (null, -1);
        }


        /// <summary>
        /// 加载错题本类型列表
        /// </summary>
        private async Task LoadErrorCategoryList()
        {
            // Shows the loading text; the empty call at the end hides it again.
            LoadingOperate("加载中");

            var response = await DataHandle(async () =>
            {
                return await ServiceInstance.GetSynchroTestingErrorCategoryList(SelectedHeaderIndex + 1);

            }, true);
            if (response.Data?.Count > 0)
            {
                CategoryList = response.Data.Select(p =>
                {
                    // Flags only the final sub-category as IsLast, so the view can style the end
                    // of each group.
                    p.CategoryList?.ForEach((c, i) =>
                    {
                        c.IsLast = i == p.CategoryList.Count - 1;
                    });
                    return new SynchroTestingErrorCategoryInfoEx
                    {
                        CategoryInfo = p,
                        CategoryCount = p.CategoryList?.Sum(c => c.Count) ?? 0,
                        CategorySubList = p.CategoryList?.ToBindableCollection()
                    };

                }).ToBindableCollection();
                // Stays false when the response is empty, because SelectedHeader cleared it before
                // this call.
                IsExistsErrorCatList = true;
            }

            LoadingOperate("");
        }

        /// <summary>
        /// 加载最近错题本列表
        /// </summary>
        private async Task LoadErrorNewstBookList()
        {
            // Creates the collection on first use so that AddRange below has a target.
            LastErrorTopicList ??= new BindableCollection<SynchroTestingErrorBookTopicInfoEx>();
            LoadingOperate("加载中");
            // An id of -1 and a type of 3 select the recent-topic query.
            var (topicList, count) = await LoadErrorTopicList(-1, 3, pageIndex);
            if (topicList?.Count > 0)
            {
                // Only the first page sets pageCount and the exists flag. If that page is also the
                // last, the list is marked complete at once.
                if (pageIndex == 1)
                {
                    pageCount = count;
                    IsExistsErrorList = true;
                    if (pageIndex >= pageCount)
                    {
                        IsAllDataLoaded = true;
                    }
                }
                // Appends rather than replaces, so later pages accumulate below earlier ones.
                LastErrorTopicList.AddRange(topicList);
            }

            LoadingOperate("");
        }

        /// <summary>
        /// 加载栏目类表
        /// </summary>
        private void LoadHeaderList()
        {
            // The order of these headers fixes the course type: index 0 becomes course 1, and so
            // on.
            var list = new BindableCollection<HeaderInfo>
            {
                new HeaderInfo()
                {
                    Title ="英语",
                    TitleMargin = "2,0,2,0"
                },
                new HeaderInfo()
                {
                    Title ="语文",
                    TitleMargin = "2,0,2,0"
                },
                new HeaderInfo()
                {
                    Title ="数学",
                    TitleMargin = "2,0,2,0"
                }
            };
            HeaderList = list;
        }

        /// <summary>
        /// 选择栏目事件
        /// </summary>
        public async Task SelectedHeader()
        {
            // An index of -1 means no header is selected, so nothing is reloaded.
            if (SelectedHeaderIndex > -1)
            {
                // Clears both lists so stale items from the previous subject or filter are not
                // shown during loading.
                LastErrorTopicList?.Clear();
                CategoryList?.Clear();
                IsShowLoadMask = true;
                // The "最新" (latest) filter shows the paged recent list; any other value shows the
                // category list.
                if (FilterText == "最新")
                {
                    IsShowLastNewList = true;
                    IsShowCategoryList = false;
                    IsExistsErrorList = false;
                    // Resets paging so the new list starts again from page 1 with no known page
                    // total.
                    IsAllDataLoaded = false;
                    pageIndex = 1;
                    pageCount = 0;
                    await LoadErrorNewstBookList();
                }
                else
                {
                    IsShowCategoryList = true;
                    IsShowLastNewList = false;
                    IsExistsErrorCatList = false;
                    await LoadErrorCategoryList();
                }
                // The mask is lifted only after the awaited load finishes.
                IsShowLoadMask = false;
            }
            
        }

        /// <summary>
        /// 筛选错题
        /// </summary>
        public async Task FilterTypeClick()
        {
            // Toggles between "最新" and "知识点", then reloads with the new filter.
            FilterText = FilterText == "最新" ? "知识点" : "最新";
            await SelectedHeader();
        }

        /// <summary>
        /// Runs as async void, so any exception from SelectedHeader is not returned to the caller.
        /// </summary>
        protected override async void OnReLoaded()
        {
            if (isRefresh)
            {
                isRefresh = false;
                await SelectedHeader();
            }
        }

        protected override Task OnInitialize()
        {
            // The filter is set before loading so that the first SelectedHeader takes the
            // recent-list branch.
            FilterText = "最新";
            LoadHeaderList();
            return SelectedHeader();
        }

        public Task HandleAsync(TestingErrorTopicMessageTran message, System.Threading.CancellationToken cancellationToken)
        {
            // Only ListType 1 requests a refresh, and the reload waits until the view is reloaded.
            if (message?.ListType == 1)
            {
                isRefresh = true;

            }
            return Task.Delay(1);
        }
    }
}
