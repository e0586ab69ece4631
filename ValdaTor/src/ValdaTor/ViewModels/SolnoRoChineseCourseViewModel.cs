/*
 * Hosts the Chinese course section, switching child views between course reading and synchronized
 * tests, and opening the error book, reading works and course selection in separate windows. Each
 * side-menu action first clears both selection flags and removes every child view, unsubscribing
 * it from the event aggregator, then adds a fresh child. Course reading needs a configured Chinese
 * course id; without one it opens course selection instead. A book-selection message for the
 * Chinese subject reruns course reading, so choosing a book elsewhere refreshes this section.
 */
using Autofac;
using Caliburn.Micro;
using QuaveNex.ViewModels;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using Serilog;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ValdaTor.ViewModels
{
    public class SolnoRoChineseCourseViewModel : ViewModelBase, IHandle<BookMessageTran>
    {
        private bool isSelectedSyncTest;
        public bool IsSelectedSyncTest
        {
            get
            {
                return isSelectedSyncTest;
            }

            set
            {
                Set(ref isSelectedSyncTest, value);
            }
        }

        private bool isSelectedCourseRead;
        public bool IsSelectedCourseRead
        {
            get
            {
                return isSelectedCourseRead;
            }

            set
            {
                Set(ref isSelectedCourseRead, value);
            }
        }

        private bool isShowPress;
        public bool IsShowPress
        {
            get
            {
                return isShowPress;
            }

            set
            {
                Set(ref isShowPress, value);
            }
        }

        private string courseImage;
        public string CourseImage
        {
            get
            {
                return courseImage;
            }

            set
            {
                Set(ref courseImage, value);
            }
        }

        private string courseName;
        public string CourseName
        {
            get
            {
                return courseName;
            }

            set
            {
                Set(ref courseName, value);
            }
        }

        private string pressName;
        public string PressName
        {
            get
            {
                return pressName;
            }

            set
            {
                Set(ref pressName, value);
            }
        }

        private bool isShowChineseMenu;
        public bool IsShowChineseMenu
        {
            get
            {
                return isShowChineseMenu;
            }

            set
            {
                Set(ref isShowChineseMenu, value);
            }
        }

        /// <summary>
        /// Subscribes at construction so HandleAsync receives BookMessageTran messages on the
        /// publishing thread.
        /// </summary>
        public SolnoRoChineseCourseViewModel()
        {
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        public async Task ErrorTopicBookClick()
        {
            // Opens the error book with header index 1 preselected; maximized when the current
            // window is wider than 920.
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new TestingErrorBookViewModel 
                { 
                    SelectedHeaderIndex = 1,
                    IsNewWindow = true
                }, 
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            });
        }

        public async Task SyncTestClick()
        {
            ClearSideMenuSelected();
            IsSelectedSyncTest = true;
            // Items were emptied by ClearSideMenuSelected just above, so this lookup finds nothing
            // on this path.
            await DeleteView(Items.SingleOrDefault(p => p is ChineseSynchroTestUnitViewModel), true);
            await NavigationToView(new ChineseSynchroTestUnitViewModel(), true);
        }

        public async Task CourseReadWorksClick()
        {
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new ChineseCourseReadWorksViewModel
                {
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920,
            });
        }

        public async Task CourseReadClick()
        {
            ClearSideMenuSelected();
            // Media is closed before the branch, so it stops whether or not a course is
            // configured.
            await CloseMediaView();
            if (AppConfigDataInfo.ChineseCourseId > 0)
            {
                IsShowChineseMenu = true;
                IsSelectedCourseRead = true;
                PressName = AppConfigDataInfo.ChinesePressName;
                CourseName = AppConfigDataInfo.ChineseCourseName;
                CourseImage = AppConfigDataInfo.ChineseCourseImage;
                // True only when the configured course image is null or empty.
                IsShowPress = string.IsNullOrEmpty(AppConfigDataInfo.ChineseCourseImage);
                await DeleteView(Items.SingleOrDefault(p => p is ChineseCourseReadUnitViewModel), true);
                await NavigationToView(new ChineseCourseReadUnitViewModel(), true);
            }
            else
            {
                // Waits 50 ms before opening the course selection window.
                await Task.Delay(50);
                await SwitchCourse();
            }
        }

        /// <summary>
        /// isBackButton becomes IsExistsBack on the selection view; the calls in this class use the
        /// default false.
        /// </summary>
        public async Task SwitchCourse(bool isBackButton = false)
        {
            await NavigationToWindow(new OtherContentViewModel() 
            { 
                ShowViewModel = new ChineseCourseSelectionViewModel 
                {  
                    IsExistsBack = isBackButton, 
                    IsNewWindow = true 
                }, 
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            });
        }

        /// <summary>
        /// Opening the section goes straight to course reading, or to course selection when no
        /// course id is set.
        /// </summary>
        protected override Task OnInitialize()
        {
            return CourseReadClick();
        }

        public async Task HandleAsync(BookMessageTran message, CancellationToken cancellationToken)
        {
            // Null messages, messages for other subjects, and messages whose IsSelectBook is false
            // or null are ignored.
            if(message?.BookSubjectType == SolnoRoBaseBookType.ChineseType)
            {
                if (message?.IsSelectBook ?? false)
                {
                    await CourseReadClick();
                }
            }
        }

        /// <summary>
        /// Unsubscribes every child first and clears the collection afterward, so the collection is
        /// not changed while it is being walked.
        /// </summary>
        private void DeleteAllView()
        {
            Items.ForEach(vm =>
            {
                EventAggregator.Unsubscribe(vm);
            });

            Items.Clear();
        }

        /// <summary>
        /// Acts only on ViewModelBase instances; null or any other screen is ignored.
        /// </summary>
        private void DeleteView(IScreen vm)
        {
            if (vm is ViewModelBase)
            {
                EventAggregator.Unsubscribe(vm);
                Items.Remove(vm);
            }
        }

        /// <summary>
        /// Resets both side-menu flags and drops all child views, so each caller sets its own flag
        /// afterward.
        /// </summary>
        private void ClearSideMenuSelected()
        {
            IsSelectedCourseRead = false;
            IsSelectedSyncTest = false;
            DeleteAllView();
        }
    }
}
