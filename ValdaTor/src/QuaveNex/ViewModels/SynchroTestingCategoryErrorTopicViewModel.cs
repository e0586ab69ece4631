/*
 * Shows one category's error-book questions as a paged list, fetched from CourseService 20 at a
 * time and appended to ErrorTopicList. Initialization loads page 1 behind a loading indicator, and
 * that first reply supplies the total page count. ErrorListDataLoading advances pageIndex for each
 * further page and sets IsAllDataLoaded once the last page is reached. Picking an item publishes a
 * detail message carrying the category id, the question id and a copy of the loaded list.
 */
using System;
using System.Collections.Generic;
using QuaroDor;
using ValdaTor;
using RenraVex;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using RaldaVel;

namespace QuaveNex.ViewModels
{
    public class SynchroTestingCategoryErrorTopicViewModel : ViewModelBase
    {
        private int pageIndex = 1;
        /// <summary>
        /// Stays 0 until the first page returns data, and an empty first page leaves it at 0.
        /// </summary>
        private int pageCount;

        private bool isAllDataLoaded;
        private bool isDataLoaded;
        private bool isExistsErrorList;

        private BindableCollection<SynchroTestingErrorBookTopicInfoEx> errorTopicList;
        private string title;

        public int CatId { get; set; }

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

        public bool IsExistsErrorList
        {
            get { return isExistsErrorList; }
            set { Set(ref isExistsErrorList, value); }
        }

        public BindableCollection<SynchroTestingErrorBookTopicInfoEx> ErrorTopicList
        {
            get { return errorTopicList; }
            set { Set(ref errorTopicList, value); }
        }

        public string Title
        {
            get { return title; }
            set { Set(ref title, value); }
        }

        /// <summary>
        /// Null selections are ignored. ToList passes a separate list, so pages added here later do
        /// not change what the receiver got.
        /// </summary>
        public async Task SelecetedTopicItemInfo(SynchroTestingErrorBookTopicInfoEx info)
        {
            if (info != null)
            {
                await EventAggregator.PublishOnUIThreadAsync(new MainMessageTran
                {
                    MessageType = MainMessageType.SynchroTestingErrorDetail,
                    Id = CatId,
                    SubId = info.ErrorTopicInfo.QuestionId,
                    ErrorTopicList = ErrorTopicList?.ToList()
                });
            }
        }

        /// <summary>
        /// Example with pageCount 3: the first call loads page 2 and leaves IsAllDataLoaded false,
        /// and the second loads page 3 and sets it because 3 &gt;= 3. If the first page was empty,
        /// pageCount is 0 and one call marks everything loaded.
        /// </summary>
        public async Task ErrorListDataLoading()
        {
            pageIndex++;
            await LoadErrorCategoryTopicList();
            IsDataLoaded = true;
            IsDataLoaded = false;
            await Task.Delay(100);

            if (pageIndex >= pageCount)
            {
                IsAllDataLoaded = true;
            }
        }

        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadErrorCategoryTopicList(), "加载中...", true);
        }

        /// <summary>
        /// 请求错题数据
        /// </summary>
        private async Task<(List<SynchroTestingErrorBookTopicInfoEx>, int)> LoadErrorTopicList(int id, int type, int pIndex)
        {
            var result = await DataHandle(() => RaldaVel.CourseService.ServiceInstance.GetSynchroTestingErrorTopicList(id, type, pIndex, 20), true);
            if (result.Data?.Count > 0)
            {
                // ShowTitle takes QuestionDesc when it is non-empty. Otherwise it takes
                // QuestionText, unless that is empty or begins with "http:", in which case it
                // takes QuestionReadText.
                return (result.Data.Select(p => new SynchroTestingErrorBookTopicInfoEx
                {
                    ErrorTopicInfo = p,
                    ShowTitle = string.IsNullOrEmpty(p.QuestionDesc) ? string.IsNullOrEmpty(p.QuestionText) || p.QuestionText.StartsWith("http:") ? p.QuestionReadText : p.QuestionText : p.QuestionDesc,
                    TopicTimeText = p.TopicTime.UnixTimeToDataTime(false).ToString("yyyy-MM-dd")
                }).ToList(), result.PageCount);
            }
            else
            {
                // Callers read the page count only when the list has items, so this -1 is never
                // stored.
                return (null, -1);
            }
        }

        /// <summary>
        /// The collection is created only on the first non-empty page, so a category with no errors
        /// leaves ErrorTopicList null and IsExistsErrorList false. A category with at most one page
        /// sets IsAllDataLoaded here already.
        /// </summary>
        private async Task LoadErrorCategoryTopicList()
        {
            var tupleInfo = await LoadErrorTopicList(CatId, 2, pageIndex);

            if (tupleInfo.Item1?.Count > 0)
            {
                if (ErrorTopicList == null)
                {
                    ErrorTopicList = new BindableCollection<SynchroTestingErrorBookTopicInfoEx>();
                }

                if (pageIndex == 1)
                {
                    pageCount = tupleInfo.Item2;
                    IsExistsErrorList = true;

                    if (pageIndex >= pageCount)
                    {
                        IsAllDataLoaded = true;
                    }
                }

                ErrorTopicList.AddRange(tupleInfo.Item1);
            }
        }
    }
}
