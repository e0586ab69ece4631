/*
 * Shows the user's speaking works as a paged list, fetched 20 items per request. OnInitialize
 * loads page 1 under a loading indicator, which is also when pageCount gets fixed.
 * WorkListDataLoading is then called to append further pages to the same collection, and it flags
 * when no pages are left. SelectedWorkInfo opens a chosen work's result in a new window.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ShaneControl.Common;
using ShaneControl.Controls;
using RenraVex;
using System.Windows;

namespace ValdaTor.ViewModels
{
    public class SpeakingMyWorksViewModel : ViewModelBase
    {
        /// <summary>
        /// 页码
        /// </summary>
        private int pageIndex = 1;

        /// <summary>
        /// 总页数
        /// </summary>
        private int pageCount;

        /// <summary>
        /// 是否数据全部加载
        /// </summary>
        private bool isAllWorkDataLoaded = false;
        public bool IsAllWorkDataLoaded
        {
            get { return isAllWorkDataLoaded; }
            set
            {
                Set(ref isAllWorkDataLoaded, value);
            }
        }

        /// <summary>
        /// 是否数据加载中
        /// </summary>
        private bool isWorkDataLoaded = false;
        public bool IsWorkDataLoaded
        {
            get { return isWorkDataLoaded; }
            set
            {
                Set(ref isWorkDataLoaded, value);
            }
        }

        /// <summary>
        /// 是否存在作品列表
        /// </summary>
        private bool isExistsWorkList;
        public bool IsExistsWorkList
        {
            get { return isExistsWorkList; }
            set
            {
                Set(ref isExistsWorkList, value);
            }
        }

        /// <summary>
        /// 我的作品列表
        /// </summary>
        private BindableCollection<CourseMyWorkInfo> workList;
        public BindableCollection<CourseMyWorkInfo> WorkList
        {
            get { return workList; }
            set
            {
                Set(ref workList, value);
            }
        }

        /// <summary>
        /// 开启查看作品结果子页
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task SelectedWorkInfo(CourseMyWorkInfo info)
        {
            if (info != null)
            {
                // The new window opens maximized when the current window is wider than 920 units;
                // a width of 1000 gives true, 800 gives false.
                var isMaximize = ((FrameworkElement)Window.GetWindow(CurrentView)).ActualWidth > 920;
                // Wraps the result view model, which carries the current user name and the chosen
                // record id, in a container view model and navigates to it as a separate window.
                await NavigationToWindow(new OtherContentViewModel()
                {
                    ShowViewModel = new SpeakingWorkResultViewModel()
                    {
                        NickName = AppConfigDataInfo.UserName,
                        RecordId = info.RecordId,
                        IsNewWindow = true
                    },
                    IsMaximize = isMaximize
                }, true);
            }
        }

        /// <summary>
        /// 列表加载
        /// </summary>
        /// <returns></returns>
        public async Task WorkListDataLoading()
        {
            // The page index is incremented before the check, so a load fetches pages 2 through
            // pageCount. Once the index passes pageCount, everything is marked as loaded. With
            // a pageCount of 0, because the first page was empty, the first scroll goes straight
            // to "all loaded".
            if (++pageIndex <= pageCount)
            {
                await LoadMyWorksList();
                // Setting the flag to true and then straight back to false sends two change
                // notifications, so bindings see each completed load while the flag rests at false
                // for the next one.
                IsWorkDataLoaded = true;
                IsWorkDataLoaded = false;
            }
            else
                IsAllWorkDataLoaded = true;
        }

        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadMyWorksList(), "加载中");
        }

        /// <summary>
        /// 加载我的作品列表
        /// </summary>
        /// <returns></returns>
        private async Task LoadMyWorksList()
        {
            // Fetches the page that pageIndex points at, with a page size of 20.
            var data = await DataHandle(() => RaldaVel.CourseService.ServiceInstance.GetMyCourseWorkInfoList(pageIndex, 20), false);
            // A null or empty Data leaves everything unchanged; on page 1 that keeps pageCount at
            // 0 and IsExistsWorkList false.
            if (data.Data?.Count > 0)
            {
                // The collection is created only when the first non-empty page arrives, so it
                // stays null while the user has no works.
                if (WorkList == null)
                    WorkList = new BindableCollection<CourseMyWorkInfo>();
                data.Data.ForEach(p =>
                {
                    // TimeString is derived from DateLine before the items are added, so each item
                    // already has it when it enters the bound list.
                    p.TimeString = p.DateLine.ToCalculateTime();
                });
                WorkList.AddRange(data.Data);
                // The total page count is taken only from the first page's response, and later
                // pages never change it.
                if (pageIndex == 1 && WorkList?.Count > 0)
                {
                    pageCount = data.PageCount;
                    IsExistsWorkList = true;
                }
            }
        }
    }
}
