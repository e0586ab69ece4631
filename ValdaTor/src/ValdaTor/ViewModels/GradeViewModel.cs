/*
 * Lets the user pick a grade level. Initialization fetches the level list, maps it to bindable
 * grade entries and preselects the user's current level; starting study saves the selected grade
 * and opens the main view. CurrentGradeIndex ties the two steps together, indexing GradeList with
 * -1 meaning nothing is selected.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RaldaVel;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    public class GradeViewModel : ViewModelBase
    {
        private int currentGradeIndex;
        public int CurrentGradeIndex
        {
            get
            {
                return currentGradeIndex;
            }

            set
            {
                Set(ref currentGradeIndex, value);
            }
        }

        private BindableCollection<GradeLevelInfo> gradeList;
        public BindableCollection<GradeLevelInfo> GradeList
        {
            get
            {
                return gradeList;
            }

            set
            {
                Set(ref gradeList, value);
            }
        }

        private bool isEnableBack;
        public bool IsEnableBack
        {
            get
            {
                return isEnableBack;
            }

            set
            {
                Set(ref isEnableBack, value);
            }
        }

        public async Task StartStudy()
        {
            // -1 means no grade is selected, so nothing is saved or opened; otherwise the index
            // must point into GradeList as filled by LoadGradeList.
            if (CurrentGradeIndex > -1)
            {
                // The chosen grade's id is saved and awaited before navigation, so the save
                // finishes first.
                await UserService.ServiceInstance.SetUserLevelInfo(GradeList[CurrentGradeIndex].GradeId, 1);
                await NavigationToWindow(new MainViewModel(), false);
            }
        }

        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadGradeList(), "加载中");
        }

        private async Task LoadGradeList()
        {
            var type = 1;
            var response = await DataHandle(() => UserService.ServiceInstance.GetLevelDataInfo(type, true));
            // When no levels come back, GradeList and CurrentGradeIndex keep their previous
            // values.
            if (response.Data?.LevelList?.Count > 0)
            {
                GradeList = response.Data.LevelList.Select(p => new GradeLevelInfo
                {
                    GradeId = p.LevelId,
                    GradeName = p.LevelName
                }).ToBindableCollection();

                // Holds the position in GradeList of the user's level, or -1 when the user has
                // no level.
                var userLevel = response.Data.UserLevelInfo;
                // FindIndex also yields -1 when the user's LevelId matches no entry; e.g. with ids
                // [7, 8, 9] and user level 8, the index is 1.
                CurrentGradeIndex = userLevel == null ? -1 : GradeList.ToList().FindIndex(g => g.GradeId == userLevel.LevelId);
            }
        }
    }
}
