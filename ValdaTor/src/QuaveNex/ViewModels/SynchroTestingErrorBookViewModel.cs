/*
 * Drives an error-book screen with two tabs: a paged list of the latest wrong questions and a tree
 * of knowledge-point categories. Selecting a header switches which list is visible and fetches
 * that list from the course service the first time it is empty. More pages of the latest list are
 * appended on demand until the page count from the first page is reached. Clicks on categories or
 * questions are forwarded as messages through the event aggregator rather than handled here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using RenraVex;
using RaldaVel;
using ShaneControl.Common;
using System.Windows.Controls;

namespace QuaveNex.ViewModels
{
    public class SynchroTestingErrorBookViewModel : ViewModelBase
    {
        /// <summary>
        /// Next page of the latest list to request; starts at 1 and is advanced before each extra
        /// load.
        /// </summary>
        private int pageIndex = 1;
        /// <summary>
        /// Total page count, taken only from the first page's response; stays 0 if that page
        /// returned nothing.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// Passed as the id filter for topic requests and forwarded with detail messages; 0 unless
        /// set from outside.
        /// </summary>
        public int CategoryId { get; set; } = 0;
        private bool isExistsErrorCatList;
        /// <summary>
        /// 已经记录过错题
        /// </summary>
        public bool IsExistsErrorCatList
        {
            get { return isExistsErrorCatList; }
            set
            {
                Set(ref isExistsErrorCatList, value);
            }
        }
        private BindableCollection<SynchroTestingErrorCategoryInfoEx> categoryList;

        public BindableCollection<SynchroTestingErrorCategoryInfoEx> CategoryList
        {
            get { return categoryList; }
            set { Set(ref categoryList, value); }
        }

        private bool isAllDataLoaded;

        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set { Set(ref isAllDataLoaded, value); }
        }
        private bool isDataLoaded;

        public bool IsDataLoaded
        {
            get { return isDataLoaded; }
            set { Set(ref isDataLoaded, value); }
        }

        private bool isExistsErrorList;
        /// <summary>
        /// List及已经记录过错题
        /// </summary>
        public bool IsExistsErrorList
        {
            get { return isExistsErrorList; }
            set
            {
                Set(ref isExistsErrorList, value);
            }
        }
        private BindableCollection<SynchroTestingErrorBookTopicInfoEx> lastErrorTopicList;
        /// <summary>
        /// 最新错题本
        /// </summary>
        public BindableCollection<SynchroTestingErrorBookTopicInfoEx> LastErrorTopicList
        {
            get { return lastErrorTopicList; }
            set { Set(ref lastErrorTopicList, value); }
        }
        private bool isShowCategoryList;

        public bool IsShowCategoryList
        {
            get { return isShowCategoryList; }
            set { Set(ref isShowCategoryList, value); }
        }
        private bool isShowLastNewList;

        public bool IsShowLastNewList
        {
            get { return isShowLastNewList; }
            set { Set(ref isShowLastNewList, value); }
        }
        private int selectedHeaderIndex = 0;

        public int SelectedHeaderIndex
        {
            get { return selectedHeaderIndex; }
            set
            {
                Set(ref selectedHeaderIndex, value);
            }
        }
        private BindableCollection<string> headerList;

        public BindableCollection<string> HeaderList
        {
            get { return headerList; }
            set
            {
                Set(ref headerList, value);
            }
        }
        /// <summary>
        /// 查看知识点详情
        /// </summary>
        public async Task ViewErrorTopic(SynchroTestingErrorCategoryInfo info, MouseButtonEventArgs e)
        {
            // Marks the routed mouse event handled so it does not bubble further to parent
            // elements after this click is processed.
            e.Handled = true;
            if (info is not null)
            {
                await EventAggregator.PublishOnUIThreadAsync(new MainMessageTran
                {
                    MessageType = MainMessageType.SynchroTestingErrorCategory,
                    Id = info.Id,
                    Title = info.Name,
                });
            }
        }
        /// <summary>
        /// 选择知识点分类
        /// </summary>
        /// <param name="info"></param>
        public void SelecetedTopicCategoryInfo(SynchroTestingErrorCategoryInfoEx info)
        {
            if (info is not null)
            {
                // Only toggles the item's expansion flag; the sub-list is already loaded with the
                // category.
                info.IsExpand = !info.IsExpand;
            }
        }
        /// <summary>
        /// 查看错题详情
        /// </summary>
        public async Task SelecetedTopicItemInfo(SynchroTestingErrorBookTopicInfoEx info)
        {
            if (info is not null)
            {
                // Sends the current category id, the clicked question id and a new list copy of
                // every topic loaded so far.
                await EventAggregator.PublishOnUIThreadAsync(new MainMessageTran
                {
                    MessageType = MainMessageType.SynchroTestingErrorDetail,
                    Id = this.CategoryId,
                    SubId = info.ErrorTopicInfo.QuestionId,
                    ErrorTopicList = LastErrorTopicList?.ToList(),
                });
            }
        }
        /// <summary>
        /// 加载错题本数据
        /// </summary>
        public async Task LastErrorListDataLoading()
        {
            pageIndex++;
            await LoadErrorNewstBookList();
            this.IsDataLoaded = true;
            // Setting the flag true then straight back to false raises two change notifications,
            // so bound views see a pulse after each page load.
            this.IsDataLoaded = false;
            await Task.Delay(100);

            // Example: with pageCount 3, the second call raises pageIndex to 3, loads page 3 and
            // then marks everything loaded.
            if (pageIndex >= pageCount)
            {
                this.IsAllDataLoaded = true;
                return;
            }
        }
        /// <summary>
        /// 选择Header
        /// </summary>
        public async Task SelectedHeader()
        {
            // An index of -1 means no header is selected, so nothing is loaded or shown.
            if (SelectedHeaderIndex > -1)
            {
                await LoadingOperate(true);
                switch (SelectedHeaderIndex)
                {
                    case 0:
                        IsShowCategoryList = false;
                        IsShowLastNewList = true;
                        // The collection must exist before loading, because LoadErrorNewstBookList
                        // appends to it with AddRange.
                        if (LastErrorTopicList is null) LastErrorTopicList = new BindableCollection<SynchroTestingErrorBookTopicInfoEx>();
                        // Data is fetched only while the collection is empty, so switching back to
                        // a tab keeps what was already loaded.
                        if (LastErrorTopicList?.Count <= 0)
                        {
                            await LoadErrorNewstBookList();
                        }
                        break;
                    case 1:
                        IsShowLastNewList = false;
                        IsShowCategoryList = true;
                        if (CategoryList is null) CategoryList = new BindableCollection<SynchroTestingErrorCategoryInfoEx>();
                        if (CategoryList?.Count <= 0)
                        {
                            await LoadErrorCategoryList();
                        }
                        break;
                }
                // Any index other than 0 or 1 only shows and hides the loading state.
                await LoadingOperate(false);
            }
        }
        protected override Task OnInitialize()
        {
            LoadHeaderList();
            // SelectedHeaderIndex starts at 0, so the first load is page 1 of the latest list.
            return SelectedHeader();
        }
        /// <summary>
        /// 加载错题知识分类
        /// </summary>
        /// <returns></returns>
        private async Task LoadErrorCategoryList()
        {
            var response = await DataHandle(() => CourseService.ServiceInstance.GetSynchroTestingErrorCategoryList(1));
            if (response.Data?.Count > 0)
            {
                this.CategoryList = response.Data.Select(p =>
                {
                    // Marks only the final child of each group as last; for three children,
                    // indexes 0 and 1 get false and index 2 gets true.
                    p.CategoryList?.ForEach((c, i) =>
                    {
                        c.IsLast = (i == p.CategoryList.Count - 1);
                    });
                    return new SynchroTestingErrorCategoryInfoEx
                    {
                        CategoryInfo = p,
                        CategoryCount = p.CategoryList?.Sum(c => c.Count) ?? 0,
                        CategorySubList = p.CategoryList?.ToBindableCollection(),
                    };
                }).ToBindableCollection();
                // With no data the flag stays false and CategoryList keeps whatever collection it
                // already had.
                this.IsExistsErrorCatList = true;
            }
        }
        /// <summary>
        /// 加载错题列表
        /// </summary>
        /// <returns></returns>
        private async Task<(List<SynchroTestingErrorBookTopicInfoEx> data, int pcount)> LoadErrorTopicList(int id, int type, int pIndex)
        {
            // Requests pages of 20 questions for the given id, type and page number.
            var response = await DataHandle(() => CourseService.ServiceInstance.GetSynchroTestingErrorTopicList(id, type, pIndex, 20));
            if (response.Data?.Count > 0)
            {
                return (response.Data.Select(p =>
                {
                    return new SynchroTestingErrorBookTopicInfoEx
                    {
                        ErrorTopicInfo = p,
                        ShowTitle = string.IsNullOrEmpty(p.QuestionDesc) ? (string.IsNullOrEmpty(p.QuestionText) || p.QuestionText.StartsWith("http:") ? p.QuestionReadText : p.QuestionText) : p.QuestionDesc,
                        TopicTimeText = p.TopicTime.UnixTimeToDataTime().ToString("yyyy-MM-dd"),
                    };
                }).ToList(), response.PageCount);
            }
            // An empty or missing response returns no data and a page count of -1.
            return (null, -1);
        }
        private async Task LoadErrorNewstBookList()
        {
            // Type 3 is the request type this screen uses for the latest list.
            var response = await LoadErrorTopicList(this.CategoryId, 3, pageIndex);

            if (response.data?.Count > 0)
            {
                // Only the first page sets the page count and the exists flag; later pages just
                // append.
                if (pageIndex == 1)
                {
                    this.pageCount = response.pcount;
                    this.IsExistsErrorList = true;
                    // A single-page result is marked fully loaded at once, so no extra page is
                    // requested.
                    if (pageIndex >= pageCount)
                    {
                        this.IsAllDataLoaded = true;
                    }
                }
                // Appends rather than replaces, which lets later pages grow the same list; the
                // collection must already exist.
                LastErrorTopicList.AddRange(response.data);
            }
        }
        private void LoadHeaderList()
        {
            // The order matters: index 0 is the latest list and index 1 is the category view,
            // matching the switch in SelectedHeader.
            HeaderList = new BindableCollection<string>
            {
                "最新",
                "知识点分类",
            };
        }
    }
}
