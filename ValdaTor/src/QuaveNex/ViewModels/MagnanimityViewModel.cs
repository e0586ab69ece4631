/*
 * Drives a paged, category-filtered resource list: OnInitialize fills TypeList with five fixed
 * categories and loads the first page of the selected one. SelectedTypeInfo restarts paging when
 * the category changes, and ListDataLoading fetches the next page and appends it. Each request
 * reads TypeId, PageIndex and PageSize from TypeList[SelectedTypeIndex], so that entry holds the
 * paging state for the list on screen. A non-empty first page is also saved locally, and that
 * saved copy is shown when the first page comes back empty. SelectedRescourceInfo opens a clicked
 * item in a new window, choosing the detail view from its cost and program type.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RaldaVel;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 海量资源列表控件模型类
    /// </summary>
    public class MagnanimityViewModel : ViewModelBase
    {
        /// <summary>
        /// 全部数据是否加载完成
        /// </summary>
        private bool isAllDataLoaded;

        /// <summary>
        /// 数据是否加载完成
        /// </summary>
        private bool isDataLoaded;

        /// <summary>
        /// 课程列表是否存在
        /// </summary>
        private bool isExistsList;

        /// <summary>
        /// 课程集合列表
        /// </summary>
        private BindableCollection<MostResourceProgramInfo> programList;

        /// <summary>
        /// 选中资源类型索引
        /// </summary>
        private int selectedTypeIndex;

        /// <summary>
        /// 资源类型集合列表
        /// </summary>
        private BindableCollection<MostResourceTypeInfo> typeList;

        /// <summary>
        /// 全部数据是否加载完成
        /// </summary>
        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set { Set(ref isAllDataLoaded, value); }
        }

        /// <summary>
        /// 数据是否加载完成
        /// </summary>
        public bool IsDataLoaded
        {
            get { return isDataLoaded; }
            set { Set(ref isDataLoaded, value); }
        }

        /// <summary>
        /// 课程列表是否存在
        /// </summary>
        public bool IsExistsList
        {
            get { return isExistsList; }
            set { Set(ref isExistsList, value); }
        }

        /// <summary>
        /// 课程集合列表
        /// </summary>
        public BindableCollection<MostResourceProgramInfo> ProgramList
        {
            get { return programList; }
            set { Set(ref programList, value); }
        }

        /// <summary>
        /// 选中资源类型索引
        /// </summary>
        public int SelectedTypeIndex
        {
            get { return selectedTypeIndex; }
            set { Set(ref selectedTypeIndex, value); }
        }

        /// <summary>
        /// 资源类型集合列表
        /// </summary>
        public BindableCollection<MostResourceTypeInfo> TypeList
        {
            get { return typeList; }
            set { Set(ref typeList, value); }
        }

        /// <summary>
        /// 选中资源信息
        /// </summary>
        /// <param name="info">资源信息</param>
        public async Task SelectedRescourceInfo(MostResourceProgramInfo info)
        {
            // A null selection does nothing.
            if (info != null)
            {
                if (info.PlayCost > 0)
                {
                    // Items with a positive PlayCost open as a course-word detail, and IsDouble is
                    // set only when DirType equals 2. In every branch the new window opens
                    // maximized when the current window is wider than 920: a width of 1024 gives
                    // true and 800 gives false.
                    await NavigationToWindow(new OtherContentViewModel
                    {
                        ShowViewModel = new ProgramDetailViewModel
                        {
                            Title = "精品课程",
                            ProgramId = info.ProgramId,
                            ProgramType = info.ProgramType,
                            ProgramDetailType = (int)ProgramDetailType.CourseWord,
                            IsDesc = info.IsBook == 0,
                            IsDouble = info.DirType == 2,
                            IsNewWindow = true
                        },
                        IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
                    });
                }
                else
                {
                    // Free items with ProgramType above 4 go to the video view, and those with
                    // ProgramType 4 or lower go to the text detail view. In every branch IsDesc is
                    // true only when IsBook is 0.
                    if (info.ProgramType > 4)
                    {
                        await NavigationToWindow(new OtherContentViewModel
                        {
                            ShowViewModel = new MagnanimityVideoViewModel()
                            {
                                ProgramId = info.ProgramId,
                                IsDesc = info.IsBook == 0,
                                IsNewWindow = true
                            },
                            IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
                        });
                    }
                    else
                    {
                        await NavigationToWindow(new OtherContentViewModel
                        {
                            ShowViewModel = new ProgramDetailViewModel
                            {
                                Title = "海量资源",
                                ProgramId = info.ProgramId,
                                ProgramType = info.ProgramType,
                                ProgramDetailType = (int)ProgramDetailType.TextView,
                                IsDesc = info.IsBook == 0,
                                IsNewWindow = true
                            },
                            IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 列表数据加载
        /// </summary>
        public async Task ListDataLoading()
        {
            // PageIndex is advanced before the request because LoadMostResourceDataList reads it
            // to pick the page. If that page returns nothing, the load steps it back.
            TypeList[SelectedTypeIndex].PageIndex++;
            // IsDataLoaded is true only while the request for the next page is running.
            IsDataLoaded = true;
            await LoadMostResourceDataList();
            IsDataLoaded = false;
            await Task.Delay(100);
            // Worked example: with PageCount 3, loading from page 2 raises PageIndex to 3, and 3
            // >= 3 sets IsAllDataLoaded. If page 3 came back empty, PageIndex drops back to 2 and
            // the flag stays false.
            if (TypeList[SelectedTypeIndex].PageIndex >= TypeList[SelectedTypeIndex].PageCount)
            {
                IsAllDataLoaded = true;
            }
        }

        /// <summary>
        /// 选中资源类型信息
        /// </summary>
        public async Task SelectedTypeInfo()
        {
            // Clearing both flags and the list lets the new category start with paging enabled and
            // no rows from the previous category.
            IsAllDataLoaded = false;
            IsDataLoaded = false;
            ProgramList?.Clear();
            LoadingOperate("加载中");
            // Every category's PageIndex goes back to 1, not just the selected one, so switching
            // back to an earlier category reloads it from its first page. PageCount is left as it
            // was until the next non-empty first page overwrites it.
            TypeList?.ForEach(p => p.PageIndex = 1);
            await LoadMostResourceDataList();
            LoadingOperate("");
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            // TypeList must exist before the data load because the load indexes
            // TypeList[SelectedTypeIndex], which on first run is 0, the first entry.
            LoadMostResourceTypeList();

            return LoadingDataOperateInfo(LoadMostResourceDataList(),"加载中");
        }

        /// <summary>
        /// 加载海量资源列表信息
        /// </summary>
        private async Task LoadMostResourceDataList()
        {
            //课程为空则初始化列表
            if (ProgramList == null)
            {
                ProgramList = new BindableCollection<MostResourceProgramInfo>();
            }

            // DataHandle wraps the service call, and the page requested is whatever PageIndex the
            // selected category currently holds.
            var result = await DataHandle(() => CourseService.ServiceInstance.GetMostResourceList(TypeList[SelectedTypeIndex].TypeId, TypeList[SelectedTypeIndex].PageIndex, TypeList[SelectedTypeIndex].PageSize), true);
            // The lifted comparison is false when result or Data is null, so a failed call takes
            // the same branches as an empty page.
            if (result?.Data?.Count() > 0)
            {
                // Only page 1 sets PageCount and refreshes the saved copy, whose key includes the
                // TypeId so each category keeps its own first page. Later pages are only appended.
                if (TypeList[SelectedTypeIndex].PageIndex == 1)
                {
                    //更新最大页数
                    TypeList[SelectedTypeIndex].PageCount = result.PageCount;
                    await SaveContentInfo(result.Data, $"MostResource{TypeList[SelectedTypeIndex].TypeId}");
                }
                //添加课程列表
                ProgramList.AddRange(result.Data);
            }
            else if (TypeList[SelectedTypeIndex].PageIndex > 1)
            {
                // An empty later page undoes the increment made by ListDataLoading, so the next
                // load asks for the same page again.
                TypeList[SelectedTypeIndex].PageIndex--;
            }
            else
            {
                // With page 1 empty, the saved first page for this category is shown instead.
                // PageCount 1 marks it as the only page, so the next ListDataLoading call ends
                // with IsAllDataLoaded set.
                var nextInfo = await GetContentInfo<List<MostResourceProgramInfo>>($"MostResource{TypeList[SelectedTypeIndex].TypeId}");
                if (nextInfo?.Count > 0)
                {
                    //更新最大页数
                    TypeList[SelectedTypeIndex].PageCount =1;
                    ProgramList?.Clear();
                    //添加课程列表
                    ProgramList.AddRange(nextInfo);
                }
            }
            // IsExistsList is only ever set to true here, and an empty result leaves its earlier
            // value unchanged.
            if(ProgramList?.Count > 0)
            {
                IsExistsList = true;
            }
        }

        /// <summary>
        /// 加载资源类型列表
        /// </summary>
        private void LoadMostResourceTypeList()
        {
            // Each category starts at page 1 with 20 items per page. The order of this list
            // defines which category each SelectedTypeIndex value refers to.
            TypeList = new BindableCollection<MostResourceTypeInfo>();
            TypeList.Add(new MostResourceTypeInfo { TypeId = 17117, TypeName = "视频课程", PageIndex = 1, PageSize = 20 });
            TypeList.Add(new MostResourceTypeInfo { TypeId = 16702, TypeName = "国外教材", PageIndex = 1, PageSize = 20 });
            TypeList.Add(new MostResourceTypeInfo { TypeId = 13469, TypeName = "国内教材", PageIndex = 1, PageSize = 20 });
            TypeList.Add(new MostResourceTypeInfo { TypeId = 16704, TypeName = "启蒙英语", PageIndex = 1, PageSize = 20 });
            TypeList.Add(new MostResourceTypeInfo { TypeId = 16703, TypeName = "歌曲童谣", PageIndex = 1, PageSize = 20 });
        }
    }
}
