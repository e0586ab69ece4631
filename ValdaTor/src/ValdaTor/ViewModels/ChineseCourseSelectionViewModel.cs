/*
 * Lets the user pick a Chinese-subject textbook by narrowing from press to grade to term, and
 * stores the choice. On initialization it loads course data from the service, then reads the
 * press/grade/book id triple saved under "ChineseCourseData"; if all three are positive it
 * rebuilds the three lists with those ids marked, otherwise it falls back to selecting the single
 * press. The fields pId, gId and bId hold the current selection, and each selection handler resets
 * the levels below it. OkSelected requires a grade and term, writes the choice to the user row and
 * app config, saves the id triple, publishes a message and navigates back.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using Newtonsoft.Json.Linq;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    public class ChineseCourseSelectionViewModel : ViewModelBase
    {
        
        /// <summary>
        /// A value of -1 means nothing is selected at that level; OkSelected and SelectedTermInfo
        /// test for values below zero.
        /// </summary>
        private int pId = -1;
        private int gId = -1;
        private int bId = -1;
        /// <summary>
        /// Press name, book short name and book image are set on restore or term selection and
        /// copied into the user row by OkSelected.
        /// </summary>
        private string pName = "";
        private string bName = "";
        private string bImg = "";

        /// <summary>
        /// Service result holding one press with its grades, each grade carrying its course list;
        /// the selection handlers look up grades and courses here.
        /// </summary>
        private ChineseCoursePressInfo mCourseList;
        public bool IsExistsBack { get; set; } = false;

        private bool isExistsData = false;
        /// <summary>
        /// 是否存在数据
        /// </summary>
        public bool IsExistsData
        {
            get { return isExistsData; }
            set { Set(ref isExistsData, value); }
        }

        private BindableCollection<CommonIdNameInfo> termList;
        /// <summary>
        /// 学期列表
        /// </summary>
        public BindableCollection<CommonIdNameInfo> TermList
        {
            get { return termList; }
            set { Set(ref termList, value); }
        }

        private BindableCollection<CommonIdNameInfo> gradeList;
        /// <summary>
        /// 年级列表
        /// </summary>
        public BindableCollection<CommonIdNameInfo> GradeList
        {
            get { return gradeList; }
            set { Set(ref gradeList, value); }
        }

        private BindableCollection<CommonIdNameInfo> pressList;
        /// <summary>
        /// 出版社列表
        /// </summary>
        public BindableCollection<CommonIdNameInfo> PressList
        {
            get { return pressList; }
            set { Set(ref pressList, value); }
        }

        protected override async Task OnInitialize()
        {
            // Runs the load under the loading indicator with the given text.
            await LoadingDataOperateInfo(LoadCourseDataInfo(), "加载中");
        }


        /// <summary>
        /// 加载科目出版社信息
        /// </summary>
        private async Task LoadCourseDataInfo()
        {
            var dataResponse = await DataHandle(() => CourseService.ServiceInstance.GetChineseCourseDataInfo(), true);
            // With no data, no list is built and IsExistsData stays false.
            if (dataResponse.Data != null)
            {
                mCourseList = dataResponse.Data;


                // The triple read here is the one written by OkSelected, so a previous choice is
                // restored on the next visit.
                var entity = await GetContentInfo<JObject>("ChineseCourseData");
                if (entity != null)
                {
                    pId = entity["PressId"].ToObject<int>();
                    gId = entity["GradeId"].ToObject<int>();
                    bId = entity["BookId"].ToObject<int>();

                    // All three ids must be positive to restore; for example a stored grade id of
                    // 0 falls through to the default path below.
                    if (pId > 0 && gId > 0 && bId > 0)
                    {
                        // The press list always has a single entry from the service data, marked
                        // selected only if it matches the stored press id.
                        PressList = new BindableCollection<CommonIdNameInfo>
                        {
                            new CommonIdNameInfo
                            {
                                Id = mCourseList.PressId,
                                Name = mCourseList.PressName,
                                IsSelected = mCourseList.PressId == pId
                            }
                        };

                        GradeList = mCourseList?.GradeList?.Select(p => new CommonIdNameInfo { Id = p.GradeId, Name = p.GradeName, IsSelected = p.GradeId == gId }).ToBindableCollection();

                        // SingleOrDefault gives null when the stored grade no longer exists, which
                        // leaves TermList null; duplicate grade ids would throw.
                        var gradeInfo = mCourseList?.GradeList?.SingleOrDefault(p => p.GradeId == gId);
                        TermList = gradeInfo?.CourseList?.Select(p => new CommonIdNameInfo { Id = p.CourseId, Name = p.TermName, IsSelected = p.CourseId == bId }).ToBindableCollection();

                        pName = mCourseList.PressName;
                        // If the stored book id is not in that grade, image and name become null.
                        bImg = gradeInfo?.CourseList?.SingleOrDefault(p => p.CourseId == bId)?.CourseImg;
                        bName = gradeInfo?.CourseList?.SingleOrDefault(p => p.CourseId == bId)?.CourseShortName;
                        IsExistsData = true;
                        return;
                    }
                }

                //默认选择
                PressList = new BindableCollection<CommonIdNameInfo>
                {
                    new CommonIdNameInfo
                    {
                        Id = mCourseList.PressId,
                        Name = mCourseList.PressName
                    }
                };
                // Selecting the press sets pId and resets gId and bId to -1, so the user must
                // choose a grade and term before OkSelected proceeds.
                SelectedPressInfo(PressList[0]);

                IsExistsData = true;
            }
        }

        public async Task OkSelected()
        {
            // Grade is checked before term, matching the order the user makes the choices.
            if (gId < 0)
            {
                NotifyInfo("请选择年级");
                return;
            }
            if (bId < 0)
            {
                NotifyInfo("请选择学期");
                return;
            }

            LoadingOperate("设置中");

            // If no row matches the current user, nothing is updated, saved, published or
            // navigated.
            var userInfo = await DBExtension.GetEntityByWhere<UserInfoTable>(UserDBContext.Instance, p => p.UserId == AppConfigDataInfo.UserId);
            if (userInfo != null)
            {
                // Each chained assignment writes the same value to the app config and to the user
                // row.
                AppConfigDataInfo.ChineseCourseId = userInfo.ChineseBookId = bId;
                AppConfigDataInfo.ChineseCourseName = userInfo.ChineseBookName = bName;
                AppConfigDataInfo.ChineseCourseImage = userInfo.ChineseBookImage = bImg;
                AppConfigDataInfo.ChinesePressName = userInfo.ChinesePressName = pName;

                await DBExtension.UpdateEntity(UserDBContext.Instance, userInfo);

                //保存配置
                await SaveContentInfo(new JObject { { "PressId", pId }, { "GradeId", gId }, { "BookId", bId } }, "ChineseCourseData");

                // Tells other views that a Chinese book has been selected.
                await EventAggregator.PublishOnUIThreadAsync(new BookMessageTran() { BookSubjectType = (int)BookSubjectOprType.语文, IsSelectBook = true });

                LoadingOperate("");
                await BackPageOperate();
            }

        }

        /// <summary>
        /// 选中学期
        /// </summary>
        /// <param name="info"></param>
        public void SelectedTermInfo(CommonIdNameInfo info)
        {
            if (info is null)
            {
                return;
            }

            // A grade is required because the course is looked up inside the selected grade's
            // course list.
            if (gId < 0)
            {
                NotifyInfo("请先选择年级");
                return;
            }

            TermList?.ForEach(p => p.IsSelected = false);
            info.IsSelected = true;

            var gradeInfo = mCourseList?.GradeList?.SingleOrDefault(p => p.GradeId == gId);
            var courseInfo = gradeInfo?.CourseList?.SingleOrDefault(p => p.CourseId == info.Id);


            // Setting the press name here ensures it is carried along even on the default path,
            // where it was not set at load time.
            pName = mCourseList.PressName;

            bId = info.Id;
            // If the id is not found in the grade, name and image are stored as null.
            bName = courseInfo?.CourseShortName;
            bImg = courseInfo?.CourseImg;
        }

        /// <summary>
        /// 选中年级
        /// </summary>
        /// <param name="info"></param>
        public void SelectedGradeInfo(CommonIdNameInfo info)
        {
            if (info is null)
            {
                return;
            }

            // Changing grade invalidates the term, so bId is reset and TermList is rebuilt with no
            // entry selected.
            bId = -1;
            TermList?.Clear();
            GradeList?.ForEach(p => p.IsSelected = false);
            info.IsSelected = true;
            gId = info.Id;

            var gradeInfo = mCourseList?.GradeList?.SingleOrDefault(p => p.GradeId == info.Id);
            TermList = gradeInfo?.CourseList?.Select(p => new CommonIdNameInfo { Id = p.CourseId, Name = p.TermName }).ToBindableCollection();
        }

        /// <summary>
        /// 选中出版社
        /// </summary>
        /// <param name="info"></param>
        public void SelectedPressInfo(CommonIdNameInfo info)
        {
            if (info is null)
            {
                return;
            }

            gId = -1;
            bId = -1;

            TermList?.Clear();
            GradeList?.Clear();
            PressList?.ForEach(p => p.IsSelected = false);
            info.IsSelected = true;

            pId = info.Id;

            GradeList = mCourseList?.GradeList?.Select(p => new CommonIdNameInfo { Id = p.GradeId, Name = p.GradeName }).ToBindableCollection();
            // Terms are filled from the first grade's courses while no grade is selected;
            // SelectedTermInfo refuses a choice until a grade is picked.
            TermList = mCourseList?.GradeList?[0].CourseList?.Select(p => new CommonIdNameInfo { Id = p.CourseId, Name = p.TermName }).ToBindableCollection();
        }
    }
}
