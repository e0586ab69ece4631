/*
 * A view model for choosing a maths textbook through three dependent levels: publisher, then
 * grade, then term course. On initialize it loads a publisher→grade→course tree from the course
 * service and either restores the ids saved under "MathsCourseData" or selects the first
 * publisher. The three Selected handlers keep pId, gId and bId consistent, clearing the lower
 * levels whenever a higher one changes. OkSelected requires a grade and a course, writes the
 * choice into the user row and AppConfigDataInfo, saves the ids for the next visit, publishes a
 * BookMessageTran and navigates back.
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
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 数学课本
    /// </summary>
    public class MathsCourseSelectionViewModel : ViewModelBase
    {
        public bool IsExistsBack { get; set; }

        /// <summary>
        /// Publisher tree from the service; it is assigned only when the response holds at least
        /// one publisher, and the Selected handlers look up pId and gId in it directly.
        /// </summary>
        List<MathsCoursePressInfo> mCourseList;

        /// <summary>
        /// pId, gId and bId use -1 to mean nothing chosen yet; OkSelected tests gId and bId for
        /// this before saving.
        /// </summary>
        private int pId = -1;

        private int gId = -1;

        private int bId = -1;

        /// <summary>
        /// pName, bName and bImage are the display values of the chosen course, copied into the
        /// user row and app config on OK.
        /// </summary>
        private string pName = "";

        private string bName = "";

        private string bImage = "";

        private bool isExistsData;
        /// <summary>
        /// Becomes true only after LoadCourseDataInfo has received at least one publisher.
        /// </summary>
        public bool IsExistsData
        {
            get { return isExistsData; }
            set { Set(ref isExistsData, value); }
        }

        /// <summary>
        /// 选项卡集合（教育阶段）
        /// </summary> 
        private BindableCollection<CommonIdNameInfo> termList;
        public BindableCollection<CommonIdNameInfo> TermList
        {
            get { return termList; }
            set { Set(ref termList, value); }
        }

        /// <summary>
        /// 年级集合
        /// </summary>
        private BindableCollection<CommonIdNameInfo> gradeList;
        public BindableCollection<CommonIdNameInfo> GradeList
        {
            get { return gradeList; }
            set { Set(ref gradeList, value); }
        }


        /// <summary>
        /// 出版社集合
        /// </summary>
        private BindableCollection<CommonIdNameInfo> pressList;
        public BindableCollection<CommonIdNameInfo> PressList
        {
            get { return pressList; }
            set { Set(ref pressList, value); }
        }

        /// <summary>
        /// 确定操作
        /// </summary>
        public async Task OkSelected()
        {
            // The grade is checked before the course because the course list comes from the chosen
            // grade.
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

            UserInfoTable userInfo =
               await DBExtension.GetEntityByWhere<UserInfoTable>(UserDBContext.Instance,
                        p => p.UserId == AppConfigDataInfo.UserId);
            // If no user row matches the current UserId, nothing is saved and the page stays open.
            if (userInfo != null)
            {
                // Each chained assignment writes the same value to the user row and to
                // AppConfigDataInfo, so both stay in step.
                AppConfigDataInfo.MathsCourseId = userInfo.MathsBookId = bId;
                AppConfigDataInfo.MathsCourseName = userInfo.MathsBookName = bName;
                AppConfigDataInfo.MathsCourseImage = userInfo.MathsBookImage = bImage;
                AppConfigDataInfo.MathsPressName = userInfo.MathsPressName = pName;

                await DBExtension.UpdateEntity<UserInfoTable>(UserDBContext.Instance, userInfo);

                // Only the ids are saved, under the same key LoadCourseDataInfo reads, so
                // reopening this page restores the selection.
                await SaveContentInfo(new JObject
                {
                    ["PressId"] = pId,
                    ["GradeId"] = gId,
                    ["BookId"] = bId,
                }, "MathsCourseData");

                await EventAggregator.PublishOnUIThreadAsync(new BookMessageTran
                {
                    BookSubjectType = 3,
                    IsSelectBook = true
                });

                // Clears the loading state set by LoadingOperate("设置中") before navigating back.
                LoadingOperate();

                await BackPageOperate();
            }
        }

        /// <summary>
        /// 选择教育阶段
        /// </summary>
        /// <param name="info"></param>
        public void SelectedTermInfo(CommonIdNameInfo info)
        {
            if (info != null)
            {
                // A course cannot be chosen before a grade, even when TermList already has items
                // from SelectedPressInfo.
                if (gId < 0)
                {
                    NotifyInfo("请先选择年级");
                    return;
                }

                TermList?.ForEach(p => p.IsSelected = false);
                info.IsSelected = true;
                // Walks publisher → grade → course by the current ids; SingleOrDefault throws if
                // two entries at one level share an id, and yields null for mCourse when any level
                // is missing.
                var mCourse = mCourseList.SingleOrDefault(p => p.PressId == pId)?.GradeList?.SingleOrDefault(p => p.GradeId == gId)?.
                        CourseList?.SingleOrDefault(p => p.CourseId == info.Id);
                pName = mCourseList.SingleOrDefault(p => p.PressId == pId).PressName;
                bId = info.Id;
                bName = mCourse?.CourseShortName;
                bImage = mCourse?.CourseImage;
            }
        }

        /// <summary>
        /// 选择年级
        /// </summary> 
        public void SelectedGradeInfo(CommonIdNameInfo info)
        {
            if (info != null)
            {
                // A new grade makes any earlier course invalid, so bId returns to -1 and OK fails
                // until a term is picked again.
                bId = -1;
                TermList?.Clear();

                GradeList?.ForEach(p => p.IsSelected = false);
                info.IsSelected = true;

                gId = info.Id;

                // The term list is rebuilt from this grade's courses, using CourseId as the id and
                // TermName as the label.
                TermList = mCourseList.SingleOrDefault(p => p.PressId == pId)?.GradeList?.SingleOrDefault(p => p.GradeId == info.Id)?.
                    CourseList?.Select(p => new CommonIdNameInfo
                    {
                        Id = p.CourseId,
                        Name = p.TermName,
                        Ico = p.CourseImage
                    }).ToBindableCollection();
            }
        }

        /// <summary>
        /// 选择出版社
        /// </summary>
        public void SelectedPressInfo(CommonIdNameInfo info)
        {
            if (info != null)
            {
                // Changing publisher invalidates both grade and course.
                gId = -1;
                bId = -1;

                TermList?.Clear();
                GradeList?.Clear();

                PressList?.ForEach(p => p.IsSelected = false);
                info.IsSelected = true;

                pId = info.Id;

                var mPress = mCourseList.SingleOrDefault(p => p.PressId == info.Id);

                GradeList = mPress?.GradeList?.Select(p => new CommonIdNameInfo
                {
                    Id = p.GradeId,
                    Name = p.GradeName
                }).ToBindableCollection();

                // The term list is filled from the publisher's first grade while gId stays -1, so
                // choosing a term still asks for a grade first.
                TermList = mPress?.GradeList?[0].CourseList?.Select(p => new CommonIdNameInfo
                {
                    Id = p.CourseId,
                    Name = p.TermName,
                    Ico = p.CourseImage
                }).ToBindableCollection();
            }
        }

        protected override Task OnInitialize()
        {
            // Runs the load through LoadingDataOperateInfo, which receives the started task.
            return LoadingDataOperateInfo(LoadCourseDataInfo());
        }

        private async Task LoadCourseDataInfo()
        {
            var response = await DataHandle(() => CourseService.ServiceInstance.GetMathsCourseDataInfo());

            // With null Data the lifted comparison is false, so nothing is filled and IsExistsData
            // stays false.
            if (response.Data?.Count > 0)
            {
                mCourseList = response.Data;

                var userInfoTable = await GetContentInfo<JObject>("MathsCourseData");
                if (userInfoTable != null)
                {
                    // The saved JSON holds the three ids written by OkSelected.
                    pId = userInfoTable["PressId"].ToObject<int>();
                    gId = userInfoTable["GradeId"].ToObject<int>();
                    bId = userInfoTable["BookId"].ToObject<int>();

                    // Restore the saved choice only when all three ids are positive and the saved
                    // press still exists. Otherwise fall through and select the first press as a
                    // fresh start.
                    if (pId > 0 && gId > 0 && bId > 0 && mCourseList.Any(p => p.PressId == pId))
                    {
                        // Example: saved ids 2, 5 and 9 mark publisher 2, list its grades with
                        // grade 5 marked, then list grade 5's courses with course 9 marked.
                        PressList = mCourseList.Select(p => new CommonIdNameInfo
                        {
                            Id = p.PressId,
                            Name = p.PressName,
                            IsSelected = p.PressId == pId
                        }).ToBindableCollection();

                        var mPress = mCourseList.SingleOrDefault(p => p.PressId == pId);

                        GradeList = mPress?.GradeList?.Select(p => new CommonIdNameInfo
                        {
                            Id = p.GradeId,
                            Name = p.GradeName,
                            IsSelected = p.GradeId == gId
                        }).ToBindableCollection();

                        var mGrade = mPress?.GradeList?.SingleOrDefault(p => p.GradeId == gId);
                        TermList = mGrade?.
                        CourseList?.Select(p => new CommonIdNameInfo
                        {
                            Id = p.CourseId,
                            Name = p.TermName,
                            Ico = p.CourseImage,
                            IsSelected = p.CourseId == bId
                        }).ToBindableCollection();

                        // Names and image are restored too, so pressing OK without changes writes
                        // the same values back.
                        pName = mPress.PressName;
                        bName = mGrade?.
                          CourseList?.SingleOrDefault(p => p.CourseId == bId)?.CourseShortName;
                        bImage = mGrade?.
                          CourseList?.SingleOrDefault(p => p.CourseId == bId)?.CourseImage;

                        IsExistsData = true;
                        return;
                    }
                }

                // Fresh start: publishers are listed unmarked, and SelectedPressInfo on the first
                // one marks it and fills GradeList and TermList.
                PressList = mCourseList.Select(p => new CommonIdNameInfo
                {
                    Id = p.PressId,
                    Name = p.PressName
                }).ToBindableCollection();

                SelectedPressInfo(PressList[0]);
                IsExistsData = true;
            }
        }
    }
}
