/*
 * Hosts the maths course area: side menu flags, the current textbook's press, name and image, and
 * a collection of child screens swapped in as the user picks a section. Initialization and each
 * maths book-selection message go through SynchroExplainClick. It empties the child screens and
 * then either loads the base explanation for the configured course or, when no course id is set,
 * opens the course selection window. Section handlers reset their selection flags, drop any
 * existing child of the same type and navigate to a fresh one. Child screens removed by
 * DeleteAllView are unsubscribed from the event aggregator first.
 */
using Caliburn.Micro;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl;
using ShaneControl.Common;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 学习系统
    /// </summary>
    public class SolnoRoMathsCourseViewModel :ViewModelBase,IHandle<BookMessageTran>
    {
        public SolnoRoMathsCourseViewModel()
        {
            // Subscribing lets HandleAsync receive BookMessageTran messages, handled on the thread
            // they are published on.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        private bool isSelectedSynchroPractice;

        /// <summary>
        /// 同步练习
        /// </summary>
        public bool IsSelectedSynchroPractice
        {
            get { return isSelectedSynchroPractice; }
            set { Set(ref isSelectedSynchroPractice, value); }
        }


        private bool isSelectedRaiseExplain;

        /// <summary>
        /// 提高讲解
        /// </summary>
        public bool IsSelectedRaiseExplain
        {
            get { return isSelectedRaiseExplain; }
            set { Set(ref isSelectedRaiseExplain, value); }
        }


        private bool isSelectedBaseExplain;

        /// <summary>
        /// 基础讲解
        /// </summary>
        public bool IsSelectedBaseExplain
        {
            get { return isSelectedBaseExplain; }
            set { Set(ref isSelectedBaseExplain, value); }
        }


        private bool isSelectedSynchroExplain;

        /// <summary>
        /// 同步讲解
        /// </summary>
        public bool IsSelectedSynchroExplain
        {
            get { return isSelectedSynchroExplain; }
            set { Set(ref isSelectedSynchroExplain, value); }
        }

        private bool isShowPress;

        /// <summary>
        /// 是否显示切换按钮
        /// </summary>
        public bool IsShowPress
        {
            get { return isShowPress; }
            set { Set(ref isShowPress, value); }
        }

        private string courseImage;

        /// <summary>
        /// 当前教材图
        /// </summary>
        public string CourseImage
        {
            get { return courseImage; }
            set { Set(ref courseImage, value); }
        }


        private string courseName;

        /// <summary>
        /// 教材名
        /// </summary>
        public string CourseName
        {
            get { return courseName; }
            set { Set(ref courseName, value); }
        }


        private string pressName;

        /// <summary>
        /// 当前出版社
        /// </summary>
        public string PressName
        {
            get { return pressName; }
            set { Set(ref pressName, value); }
        }

        private bool isShowMathsMenu;

        /// <summary>
        /// 数学详情菜单
        /// </summary>
        public bool IsShowMathsMenu
        {
            get { return isShowMathsMenu; }
            set { Set(ref isShowMathsMenu, value); }
        }


        /// <summary>
        /// 切换教材
        /// </summary>
        /// <param name="isBackButton">是否需要返回按钮</param>
        /// <returns></returns>
        public async Task SwitchCourse(bool isBackButton)
        {
            // The selection window opens maximized only when the current view is wider than 920;
            // with no current view the lifted comparison is false.
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new MathsCourseSelectionViewModel()
                {
                    IsExistsBack = isBackButton,
                    IsNewWindow = true
                },
                IsMaximize = CurrentView?.ActualWidth > 920,
            }, true);
        }

        public async Task ErrorTopicBookClick()
        {
            // Same sizing rule as SwitchCourse, but measured on the application's main window.
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new TestingErrorBookViewModel()
                {
                    SelectedHeaderIndex = 2,
                    IsNewWindow = true,
                },
                IsMaximize = System.Windows.Application.Current?.MainWindow?.ActualWidth > 920,
            }, true);
        }

        public async Task SynchroPracticeClick()
        {

            // Clearing the side menu also empties Items, so the practice unit becomes the only
            // child screen.
            ClearSideMenuSelected();
            IsSelectedSynchroPractice = true;
            // SingleOrDefault throws if Items holds more than one practice unit; removing before
            // adding keeps at most one.
            await DeleteView(Items.SingleOrDefault(p => p is MathsSynchroPracticeUnitViewModel), true);
            await NavigationToView(new MathsSynchroPracticeUnitViewModel(), true);
        }

        /// <summary>
        /// 提高讲解
        /// </summary>
        /// <returns></returns>
        public async Task ExplainRaiseCourseClick()
        {
            // Only the explain sub-tab flags are reset; the side menu selection and other child
            // screens stay as they are.
            ClearSubSelected();
            IsSelectedRaiseExplain = true;
            // The previous explain unit is removed first so that at most one
            // MathsSynchroExplainUnitViewModel exists, which this SingleOrDefault lookup relies
            // on.
            await DeleteView(Items.SingleOrDefault(p => p is MathsSynchroExplainUnitViewModel), true);
            await NavigationToView(new MathsSynchroExplainUnitViewModel()
            {
                CourseType = RenraVex.MathsCourseType.提高讲解
            }, true);
        }

        /// <summary>
        /// 基础讲解
        /// </summary>
        /// <returns></returns>
        public async Task ExplainBaseCourseClick()
        {
            ClearSubSelected();

            IsSelectedBaseExplain = true;
            await DeleteView(Items.SingleOrDefault(p => p is MathsSynchroExplainUnitViewModel), true);
            await NavigationToView(new MathsSynchroExplainUnitViewModel()
            {
                CourseType = RenraVex.MathsCourseType.基础讲解
            }, true);
        }

        /// <summary>
        /// 同步讲解
        /// </summary>
        /// <returns></returns>
        public async Task SynchroExplainClick()
        {
            // Resets both side menu flags and unsubscribes and removes every child screen before
            // the area is rebuilt.
            ClearSideMenuSelected();
         
            //销毁媒体播放器
            await CloseMediaView();
            // A course id above zero means a textbook is configured; zero or negative sends the
            // user to course selection instead.
            if (AppConfigDataInfo.MathsCourseId>0)
            {
                IsShowMathsMenu = true;

                IsSelectedSynchroExplain = true;

                PressName = AppConfigDataInfo.MathsPressName;
                CourseName = AppConfigDataInfo.MathsCourseName;
                CourseImage = AppConfigDataInfo.MathsCourseImage;
                // The press switch is shown only when no course image is stored, e.g. an empty
                // MathsCourseImage sets IsShowPress to true.
                IsShowPress = string.IsNullOrEmpty(AppConfigDataInfo.MathsCourseImage);
                // Base explanation is the sub-tab opened by default whenever the course area is
                // rebuilt.
                await ExplainBaseCourseClick();
            }
            else
            {
                // Opening the selection window waits 50 ms, and the window is opened without a
                // back button.
                await Task.Delay(50);
                await SwitchCourse(isBackButton: false);
            }
            
        }


        protected override Task OnInitialize()
        {
           // Initialization runs the same path as the side menu button, so the area opens on the
           // configured course or on course selection.
           return SynchroExplainClick();
        }


        public async Task HandleAsync(BookMessageTran message, CancellationToken cancellationToken)
        {
            // Only maths book messages with IsSelectBook set reload the area; a null message fails
            // both checks and is ignored.
            if (message?.BookSubjectType==(int)SelectSubjectType.Maths)
            {
                if (message?.IsSelectBook??false)
                {
                    await SynchroExplainClick();
                }
            }
        }

        #region 私有


        private void DeleteAllView()
        {
            // Each child is unsubscribed before the list is cleared so removed screens stop
            // receiving aggregated events.
            Items.ForEach(vm =>
            {
                //销毁以前的viewModel 的消息频道
                EventAggregator.Unsubscribe(vm);
            });
            Items.Clear();
        }

        private void DeleteView(IScreen vm)
        {
            if (vm is ViewModelBase viewModelBase)
            {
                //销毁viewModel 的消息频道
                EventAggregator.Unsubscribe(vm);
                Items.Remove(vm);
            }
        }

        private void ClearSubSelected()
        {
            // Resets only the two explain sub-tab flags, leaving Items untouched.
            IsSelectedBaseExplain = false;
            IsSelectedRaiseExplain = false;
        }

        private void ClearSideMenuSelected()
        {
            IsSelectedSynchroExplain = false;
            IsSelectedSynchroPractice = false;
            //销毁viewModel 的消息频道
            DeleteAllView();
        }
        #endregion




    }
}
