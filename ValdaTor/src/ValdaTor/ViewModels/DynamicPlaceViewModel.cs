/*
 * Shows a paged feed of course activity entries, fetched 20 per page from the course service and
 * appended to one bindable list. Initialization loads page 1 behind a loading indicator. Each
 * later load-more call advances the shared page index, appends that page, pulses a loaded flag for
 * the view, and marks the feed complete once the index reaches the page count captured from page
 * 1. Selecting an entry opens its speaking work result in a separate window.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

namespace ValdaTor.ViewModels
{
    public class DynamicPlaceViewModel : ViewModelBase
    {
        // 是否所有数据加载完成
        private bool isAllDynamicDataLoaded;
        public bool IsAllDynamicDataLoaded
        {
            get
            {
                return isAllDynamicDataLoaded;
            }

            set
            {
                Set(ref isAllDynamicDataLoaded, value);
            }
        }

        // 是否动态数据加载完成
        private bool isDynamicDataLoaded;
        public bool IsDynamicDataLoaded
        {
            get
            {
                return isDynamicDataLoaded;
            }

            set
            {
                Set(ref isDynamicDataLoaded, value);
            }
        }

        // 是否存在列表数据
        private bool isExistsDynamicList;
        public bool IsExistsDynamicList
        {
            get
            {
                return isExistsDynamicList;
            }

            set
            {
                Set(ref isExistsDynamicList, value);
            }
        }

        /// <summary>
        /// Total pages reported by the service, taken only from the page 1 response; stays 0 when
        /// page 1 returns nothing.
        /// </summary>
        private int pageCount;

        /// <summary>
        /// 1-based page to request next; starts at 1 for the initial load and is advanced before
        /// each later load.
        /// </summary>
        private int pageIndex = 1;

        private BindableCollection<CourseDynamicInfo> dynamicList;
        public BindableCollection<CourseDynamicInfo> DynamicList
        {
            get
            {
                return dynamicList;
            }

            set
            {
                Set(ref dynamicList, value);
            }
        }

        /// <summary>
        /// Null entries are ignored; the new window starts maximized when the current window is
        /// wider than 920, e.g. 1280 wide maximizes, 900 does not.
        /// </summary>
        public async Task SelectedDynamicInfo(CourseDynamicInfo info)
        {
            if (info != null)
            {
                await NavigationToWindow(new OtherContentViewModel
                {
                    ShowViewModel = new SpeakingWorkResultViewModel
                    {
                        NickName = info.UserName,
                        RecordId = info.RecordId,
                        IsNewWindow = true,
                    },
                    IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920,
                });
            }
        }

        public async Task DynamicListDataLoading()
        {
            pageIndex++;
            await LoadDynamicPlaceInfoList();

            // Set true then false at once, so bound listeners get change notifications for every
            // page even though the value ends false.
            IsDynamicDataLoaded = true;
            IsDynamicDataLoaded = false;

            await Task.Delay(100);

            // Example: with PageCount 3, the first call loads page 2 and leaves the flag off, and
            // the second loads page 3 and sets it; if page 1 was empty, pageCount is 0 and the
            // first call sets it.
            if (pageIndex >= pageCount)
            {
                IsAllDynamicDataLoaded = true;
            }
        }

        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadDynamicPlaceInfoList(), "加载中");
        }

        private async Task LoadDynamicPlaceInfoList()
        {
            // Requests the current pageIndex with a page size of 20.
            var response = await DataHandle(() => RaldaVel.CourseService.ServiceInstance.GetCourseDynamicInfoList(pageIndex, 20));
            // Null or empty data leaves the list and all flags untouched.
            if (response.Data?.Count > 0)
            {
                if (DynamicList == null)
                {
                    DynamicList = new BindableCollection<CourseDynamicInfo>();
                }

                // Fills each entry's display time from its DateLine before the entries reach the
                // bound list.
                response.Data.ForEach(p => {
                    p.TimeString = p.DateLine.ToCalculateTime();
                });

                DynamicList.AddRange(response.Data);
                if (pageIndex == 1)
                {
                    if (DynamicList?.Count > 0)
                    {
                        pageCount = response.PageCount;
                        IsExistsDynamicList = true;
                    }
                }
            }
        }
    }
}
