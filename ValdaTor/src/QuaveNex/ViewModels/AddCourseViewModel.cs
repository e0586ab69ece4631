/*
 * Lets the user pick a grade, then a press, then a course, and adds the chosen course to the local
 * course table. OnInitialize loads the grades and preselects the user's grade. SelectedGradeInfo
 * reloads the presses and preselects the first one. SelectedPressInfo then loads that press's
 * courses for the grade, unless IsRenJiao is set. Both loaders index GradeList with
 * FilterGradeSelectedIndex, so the grade list must be loaded and the index valid first.
 * SelectedCourseBook appends a course that is not yet downloaded after the highest existing sort,
 * stores a matching sync record, navigates back and publishes a TextBookMessageTran tagged with
 * AddType.
 */
using Caliburn.Micro;

using QuaroDor;

using RenraVex;
using RenraVex.Tables;

using RaldaVel;

using ShaneControl;
using ShaneControl.Common;
using ShaneControl.DataBase;


using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace QuaveNex.ViewModels
{
    public class AddCourseViewModel : ValdaTor.ViewModelBase
    {
        /// <summary>
        /// 添加方式
        ///加课 0 
        /// 调整目录 1
        /// 资源库添加启蒙书籍 5
        /// 在线资源添加启蒙课程 6
        /// 全屏添加精品课程 7
        /// </summary>
        public int AddType { get; set; }

        /// <summary>
        /// 是否人教版
        /// </summary>
        private bool isRenJiao;
        public bool IsRenJiao
        {
            get { return isRenJiao; }
            set { Set(ref isRenJiao, value); }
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

        /// <summary>
        /// A value of -1 means no grade is chosen; LoadGradeList sets it to the matching grade's
        /// position, or to -1 when there is none.
        /// </summary>
        private int filterGradeSelectedIndex=-1;
        public int FilterGradeSelectedIndex
        {
            get { return filterGradeSelectedIndex; }
            set { Set(ref filterGradeSelectedIndex, value); }
        }

        /// <summary>
        /// 是否显示年级选择菜单
        /// </summary>
        private bool isShowGradeList;
        public bool IsShowGradeList
        {
            get { return isShowGradeList; }
            set { Set(ref isShowGradeList, value); }
        }

        /// <summary>
        /// 课程列表
        /// </summary>
        private BindableCollection<CourseInfoEx> courseList;
        public BindableCollection<CourseInfoEx> CourseList
        {
            get { return courseList; }
            set { Set(ref courseList, value); }
        }

        /// <summary>
        /// A value of -1 means no press is chosen; SelectedGradeInfo resets it to -1 and
        /// LoadPressList sets it to 0 once presses arrive.
        /// </summary>
        private int pressSelectedIndex=-1;
        public int PressSelectedIndex
        {
            get { return pressSelectedIndex; }
            set { Set(ref pressSelectedIndex, value); }
        }

        /// <summary>
        /// 出版社列表
        /// </summary>
        private BindableCollection<PressInfo> pressList;
        public BindableCollection<PressInfo> PressList
        {
            get { return pressList; }
            set { Set(ref pressList, value); }
        }

        /// <summary>
        /// 年级列表
        /// </summary>
        private BindableCollection<GradeInfo> gradeList;
        public BindableCollection<GradeInfo> GradeList
        {
            get { return gradeList; }
            set { Set(ref gradeList, value); }
        }

        /// <summary>
        /// Does nothing for a course already marked as downloaded; otherwise it writes the local
        /// row and the sync record before leaving the page.
        /// </summary>
        public async Task SelectedCourseBook(CourseInfoEx info)
        {
            if (!info.IsDownload)
            {
                //获取课程目录末尾排序
                var list = await DBExtension.GetAllEntity<CourseTable>(UserDBContext.Instance);
                // The new course goes after the current last one: with stored sorts 1, 2 and 5,
                // maxSort is 5 and the new row gets 6; an empty or null table gives 0, so the
                // first course gets 1.
                int maxSort = list != null && list.Count() > 0 ? list.Max(p => p.CourseSort) : 0;
                //添加课程
                await DBExtension.AddEntity(UserDBContext.Instance, new CourseTable
                {
                    CourseId = info.CourseId,
                    CourseName = info.CourseName,
                    CourseShort = info.CourseShortName,
                    CourseImage = info.CourseImage,
                    CourseSort = maxSort + 1,
                    IsEnableDianDu=info.CourseIsEnableRead,
                    IsEnableExam=info.CourseIsEnableExam,
                    IsEnableBDC=info.CourseIsEnableBDC,
                    IsEnableKouYu=info.CourseIsEnableKouYu,
                    BDCType=info.CourseBDCType,
                    KouYuType=info.CourseKouYuType,
                    DownloadUrl=Common.EncryptString(0,info.DownloadUrl, true)
                },false);
                //增加新课程同步记录，用于服务器同步
                await SaveSyncCourseInfo(new List<SyncCourseInfo> {
                    new SyncCourseInfo {
                        // SortId repeats maxSort + 1 so the sync record carries the same position
                        // as the local CourseTable row just written.
                        CourseId=info.CourseId,
                        SortId=maxSort + 1,
                        OperateId=0
                    }
                },false);
                // The message is published only after BackPage completes, so its receivers get it
                // once this page has been left.
                await BackPage();
                //发送课程目录消息
                await EventAggregator.PublishOnUIThreadAsync(new TextBookMessageTran
                {
                    IsReset = true,
                    IsDownload=true,
                    DownloadNum=1,
                    AddSource= AddType
                });
            }
        }

        public async Task SelectedPressInfo()
        {
            if (PressSelectedIndex > -1)
            {
                //清除课程列表
                CourseList?.Clear();
                // When IsRenJiao is set, the course list is only cleared and stays empty.
                if (!IsRenJiao)
                {
                    //清除课程列表
                    CourseList?.Clear();
                    //加载课程列表
                    await LoadingDataOperateInfo(LoadCourseList());
                }
            }
        }

        public async Task SelectedGradeInfo()
        {
            //加载出版社列表
            if (FilterGradeSelectedIndex > -1)
            {
                // The press index is reset before the press list is cleared, so it never points
                // past an empty list while the new presses load.
                PressSelectedIndex = -1;
                PressList?.Clear();
                await LoadingDataOperateInfo(LoadPressList());
            }
        }

        protected override async Task OnInitialize()
        {
            await LoadGradeList();
        }

        private async Task LoadCourseList()
        {
            // Courses load only when a press is chosen; this also makes an empty press list a
            // no-op.
            if (PressList?.Count > 0 && PressSelectedIndex > -1)
            {
                //加载课程列表
                var list = await DataHandle(() => CourseService.ServiceInstance.GetNewCourseList(PressList[PressSelectedIndex].PressId, GradeList[FilterGradeSelectedIndex].GradeId));
                if (list != null)
                {
                    var newList= new List<CourseInfoEx>();
                    // The server groups courses by grade; the loop flattens them into one list and
                    // copies each group's GradeName onto its courses.
                    foreach (var dItem in list.Data)
                    {
                        foreach (var cItem in dItem.CourseList)
                        {
                            //检测是否下载
                            var path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Book", Common.MD5EncryptString(cItem.CourseId.ToString()));
                            // A course counts as downloaded only when a local CourseTable row
                            // exists and a file (not a folder) exists under Book, named by the MD5
                            // of the course id.
                            var item=await DBExtension.GetEntityByWhere<CourseTable>(UserDBContext.Instance, p=>p.CourseId==cItem.CourseId);
                            // For the BDC and KouYu types, the new flag takes precedence over the
                            // old one. With IsOldBDC = 1 and IsBDC = 1, BDC is enabled with type
                            // 2; with only IsOldBDC = 1, it is type 1; with neither set, it is
                            // disabled with type 0.
                            newList.Add(new CourseInfoEx {
                                CourseId=cItem.CourseId,
                                CourseName=cItem.CourseName,
                                CourseShortName=cItem.ShortName,
                                CourseImage=cItem.CourseImage,
                                DownloadUrl=cItem.DownloadUrl,
                                CourseSaleType=cItem.SDKType,
                                CourseIsEnableRead=cItem.IsDianDu==1,
                                CourseIsEnableExam=cItem.IsExam==1,
                                CourseIsEnableBDC=cItem.IsOldBDC==1||cItem.IsBDC==1,
                                CourseIsEnableKouYu=cItem.IsOldKouYu==1||cItem.IsOral==1,
                                CourseBDCType=cItem.IsBDC==1? 2:cItem.IsOldBDC == 1? 1:0,
                                CourseKouYuType=cItem.IsOral==1? 2: cItem.IsOldKouYu==1? 1:0,
                                CourseSort=cItem.SortId,
                                IsDownload=item!=null&&File.Exists(path),
                                GradeName=dItem.GradeName
                            });
                        }
                    }
                    // The whole collection is replaced in one assignment after the loop finishes,
                    // so the view never shows a partly built list.
                    CourseList = newList.ToBindableCollection();
                }
            }
        }

        private async Task LoadPressList()
        {
            //加载出版社列表
            var list = await DataHandle(() => CourseService.ServiceInstance.GetPressList(GradeList[FilterGradeSelectedIndex].GradeId,AddType==1));
            if (list != null)
            {
                // The first press is preselected, but the course list is loaded only by
                // SelectedPressInfo.
                PressList = list.Data.ToBindableCollection();
                PressSelectedIndex = 0;
            }
        }

        /// <summary>
        /// 加载年级列表
        /// </summary>
        /// <returns></returns>
        private async Task LoadGradeList()
        {
            var list = await DataHandle(() => CourseService.ServiceInstance.GetGradeList());
            if (list != null)
            {
                GradeList = list.Data.ToBindableCollection();
            }
            // A user grade id of 0 falls back to grade id 1. If GradeList is null, or no grade has
            // the wanted id, the index becomes -1.
            FilterGradeSelectedIndex = GradeList?.FindIndex(p => p.GradeId == (AppConfigDataInfo.UserGradeId == 0 ? 1 : AppConfigDataInfo.UserGradeId)) ?? -1;
            // The grade name shown is left null when no grade could be selected.
            CurrentFilterGrade = GradeList?.Count > 0 && FilterGradeSelectedIndex > -1 ? GradeList[FilterGradeSelectedIndex].GradeName : null;
        }
    }
}
