/*
 * Shows a paged, filterable list of premium lessons and opens a detail window for the one the user
 * picks. OnInitialize starts with an empty CourseList and fetches only the kind list, using a
 * one-item request. It then preselects a kind from the user's grade and the current month, but
 * does not load lessons itself. SelectedGradeInfo resets the paging fields and loads page 1,
 * twenty lessons per page, for the chosen kind. ListDataLoading appends the following pages until
 * pageIndex reaches pageCount. The fields pageIndex, pageCount and kindId carry this paging state
 * between those calls.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using RenraVex;
using RaldaVel;
using ShaneControl;
using ShaneControl.Common;
using ShaneControl.DataBase;
using ValdaTor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace QuaveNex.ViewModels
{
    public class BoutiqueCourseViewModel : ValdaTor.ViewModelBase
    {
        /// <summary>
        /// pageIndex counts from 1; pageCount is taken only from a non-empty page-1 response;
        /// kindId is the GradeId of the selected kind.
        /// </summary>
        private int pageIndex = 1;
        private int pageCount;
        private int kindId;

        private bool isShowMask;
        public bool IsShowMask
        {
            get { return isShowMask; }
            set { Set(ref isShowMask, value); }
        }

        /// <summary>
        /// 是否全部数据已经加载完成
        /// </summary>
        private bool isAllDataLoaded;
        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set { Set(ref isAllDataLoaded, value); }
        }

        /// <summary>
        /// 当页数据是否已经加载完成
        /// </summary>
        private bool isDataLoaded;
        public bool IsDataLoaded
        {
            get { return isDataLoaded; }
            set { Set(ref isDataLoaded, value); }
        }

        private BindableCollection<SyncLessonItemInfo> courseList;
        public BindableCollection<SyncLessonItemInfo> CourseList
        {
            get { return courseList; }
            set { Set(ref courseList, value); }
        }

        /// <summary>
        /// 当期筛选年级
        /// </summary>
        private string currentFilterGrade;
        public string CurrentFilterGrade
        {
            get { return currentFilterGrade; }
            set { Set(ref currentFilterGrade, value); }
        }

        private int filterGradeSelectedIndex;
        public int FilterGradeSelectedIndex
        {
            get { return filterGradeSelectedIndex; }
            set { Set(ref filterGradeSelectedIndex, value); }
        }

        /// <summary>
        /// 是否显示筛选
        /// </summary>
        private bool isShowGradeList;
        public bool IsShowGradeList
        {
            get { return isShowGradeList; }
            set { Set(ref isShowGradeList, value); }
        }

        /// <summary>
        /// 筛选年级
        /// </summary>
        private BindableCollection<FilterGradeInfo> gradeList;
        public BindableCollection<FilterGradeInfo> GradeList
        {
            get { return gradeList; }
            set { Set(ref gradeList, value); }
        }

        /// <summary>
        /// 选择课程信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task SelectedCourseInfo(SyncLessonItemInfo info)
        {
            if (info != null)
            {
                // The detail window opens maximized only when the window hosting this view is
                // wider than 920.
                await NavigationToWindow(new OtherContentViewModel
                {
                    ShowViewModel = new ProgramDetailViewModel
                    {
                        Title = "精品课程",
                        ProgramId = info.CatId,
                        ProgramType = info.Type,
                        ProgramDetailType = 2,
                        IsDesc = info.IsBook == 0,
                        IsDouble = info.DirType == 2,
                        IsNewWindow = true
                    },
                    IsMaximize = ((Window.GetWindow(CurrentView)).ActualWidth > 920d)
                },true);
            }
        }

        public async Task SelectedGradeInfo()
        {
            if (FilterGradeSelectedIndex > -1)
            {
                // All flags are cleared before the chosen kind is marked, so at most one kind
                // shows as selected.
                GradeList.ForEach(p => p.IsSelected = false);
                GradeList[FilterGradeSelectedIndex].IsSelected = true;
                CurrentFilterGrade = GradeList[FilterGradeSelectedIndex].GradeName;
                kindId = GradeList[FilterGradeSelectedIndex].GradeId;
                IsShowMask = IsShowGradeList = false;
                CourseList?.Clear();
                // Paging restarts at page 1, so LoadCourseFilterList clears the list and takes the
                // new pageCount.
                pageIndex = 1;
                pageCount = 0;
                IsAllDataLoaded = false;
                await LoadingDataOperateInfo(LoadCourseFilterList());
            }
        }

        public void MaskCloseClick()
        {
            IsShowMask = IsShowGradeList = false;
        }

        /// <summary>
        /// 年级筛选
        /// </summary>
        public void SelectedGradeFilter()
        {
            IsShowMask = IsShowGradeList = true;
        }

        /// <summary>
        /// 加载列表中的数据
        /// </summary>
        /// <returns></returns>
        public async Task ListDataLoading()
        {
            // The page number is advanced before the request, so the first scroll after selection
            // fetches page 2.
            pageIndex++;
            await LoadCourseFilterList();
            // Setting true and then false raises two change notifications, so a binding sees a
            // pulse after every page while the value rests at false.
            IsDataLoaded = true;
            IsDataLoaded = false;
            // With pageCount 3, the loads of pages 2 and 3 bring pageIndex to 3 and mark
            // everything as loaded. If page 1 was empty, pageCount stays 0 and the first scroll
            // marks everything as loaded.
            if (pageIndex >= pageCount)
            {
                IsAllDataLoaded = true;
            }
        }

        protected override Task OnInitialize()
        {
            CourseList = new BindableCollection<SyncLessonItemInfo>();
            FilterGradeSelectedIndex = -1;
            return LoadingDataOperateInfo(LoadCourseGradeList());
        }

        private async Task LoadCourseFilterList()
        {
            var resultList = await DataHandle(() => CourseService.ServiceInstance.GetSyncLessonDataInfo(AppConfigDataInfo.UserGradeId, kindId, pageIndex, 20));
            // An empty or missing lesson list leaves CourseList and pageCount unchanged.
            if (resultList.Data?.SyncLessonList?.Count > 0)
            {
                if (pageIndex == 1)
                {
                    pageCount = resultList.PageCount;
                    CourseList.Clear();
                }
                CourseList.AddRange(resultList.Data.SyncLessonList);
            }
        }

        private async Task LoadCourseGradeList()
        {
            //获取选择筛选年级列表项
            var resultList = await DataHandle(() => CourseService.ServiceInstance.GetSyncLessonDataInfo(0, 0, 1, 1));
            if (resultList.Data?.SyncLessonKindList?.Count > 0)
            {
                // Kinds whose Length is 1 get width 315, and all others get 150; no kind starts
                // out selected.
                GradeList = resultList.Data.SyncLessonKindList?.Select(p => new FilterGradeInfo { GradeId = p.KindId, GradeName = p.KindName,GradeWidth=p.Length==1?315:150, IsSelected = false }).ToBindableCollection();
                if (AppConfigDataInfo.UserGradeId == 0)
                {
                    // A user without a grade gets the first kind whose name contains "学龄前", or -1
                    // if there is none.
                    FilterGradeSelectedIndex = GradeList.FindIndex(p => p.GradeName.Contains("学龄前"));
                }
                else
                {
                    int mouth = DateTime.Now.Month;
                    // Months 3 to 8 pick names containing "下", and the rest pick "上". The grade id
                    // is matched as a substring, so the first kind in list order that contains
                    // both wins; grade 3 in May matches a name containing "3" and "下".
                    FilterGradeSelectedIndex = GradeList.FindIndex(p => p.GradeName.Contains(AppConfigDataInfo.UserGradeId.ToString()) && p.GradeName.Contains(mouth > 2 && mouth < 9 ? "下" : "上"));
                }
            }
        }
    }
}
