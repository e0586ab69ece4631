/*
 * Runs a course screen with a side menu and, under the synchronized-practice entry, a row of
 * sub-pages, hosting the chosen page as a child view model in Items. A side-menu click clears
 * Items and all side-menu flags before it opens a fresh page. A sub-page click clears only the
 * sub-page flags and replaces any existing child of the same type. Click-read opens on
 * initialization. Synchronized practice needs a positive AppConfigDataInfo.CourseId, opens that
 * course's local database and then lands on the recite-word sub-page; a book-selection message
 * reruns this path.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RenraVex.Tables;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ShaneControl.DataBase;
using RaldaVel;

namespace QuaveNex.ViewModels
{
    public class SolnoRoEnglishCourseViewModel : ViewModelBase, IHandle<SynchroPraciteMessageTran>
    {
        private string courseImage;

        private string courseName;

        private bool isSelectedSpeakPracite;

        private bool isSelectedSynchroTesting;

        private bool isSelectedListenPracite;

        private bool isSelectedReciteWord;

        /// <summary>
        /// Shows or hides the sub-page row; only SynchroPracticeClick sets it to true, and
        /// ClearSideMenuSelected resets it.
        /// </summary>
        private bool isShowSynchroPracticeSub;

        private bool isSelectedSynchroPractice;

        private bool isSelectedBoutiqueCourse;

        private bool isSelectedMoreResource;

        private bool isSelectedPictureBook;

        private bool isSelectedClickRead;

        public SolnoRoEnglishCourseViewModel()
        {
            // Because the subscription uses the publishing thread, HandleAsync runs on whichever
            // thread published the message.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        public string CourseImage
        {
            get { return courseImage; }
            set { Set(ref courseImage, value); }
        }

        public string CourseName
        {
            get { return courseName; }
            set { Set(ref courseName, value); }
        }

        public bool IsSelectedSpeakPracite
        {
            get { return isSelectedSpeakPracite; }
            set { Set(ref isSelectedSpeakPracite, value); }
        }

        public bool IsSelectedSynchroTesting
        {
            get { return isSelectedSynchroTesting; }
            set { Set(ref isSelectedSynchroTesting, value); }
        }

        public bool IsSelectedListenPracite
        {
            get { return isSelectedListenPracite; }
            set { Set(ref isSelectedListenPracite, value); }
        }

        public bool IsSelectedReciteWord
        {
            get { return isSelectedReciteWord; }
            set { Set(ref isSelectedReciteWord, value); }
        }

        public bool IsShowSynchroPracticeSub
        {
            get { return isShowSynchroPracticeSub; }
            set { Set(ref isShowSynchroPracticeSub, value); }
        }

        public bool IsSelectedSynchroPractice
        {
            get { return isSelectedSynchroPractice; }
            set { Set(ref isSelectedSynchroPractice, value); }
        }

        public bool IsSelectedBoutiqueCourse
        {
            get { return isSelectedBoutiqueCourse; }
            set { Set(ref isSelectedBoutiqueCourse, value); }
        }

        public bool IsSelectedMoreResource
        {
            get { return isSelectedMoreResource; }
            set { Set(ref isSelectedMoreResource, value); }
        }

        public bool IsSelectedPictureBook
        {
            get { return isSelectedPictureBook; }
            set { Set(ref isSelectedPictureBook, value); }
        }

        public bool IsSelectedClickRead
        {
            get { return isSelectedClickRead; }
            set { Set(ref isSelectedClickRead, value); }
        }

        /// <summary>
        /// Marking the routed mouse event handled stops it bubbling further up the visual tree; e
        /// is null when the method is called from code.
        /// </summary>
        public async Task SpeakPraciteClick(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ClearSubSelected();
            IsSelectedSpeakPracite = true;
            // SingleOrDefault throws if Items holds two children of this type, so the existing one
            // is removed before a new instance is opened; a null result is ignored by DeleteView.
            DeleteView(Items.SingleOrDefault(p => p is SpeakingTestUnitViewModel));
            await NavigationToView(new SpeakingTestUnitViewModel());
        }

        public async Task SynchroTestingClick(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ClearSubSelected();
            IsSelectedSynchroTesting = true;
            DeleteView(Items.SingleOrDefault(p => p is SynchroTestingUnitViewModel));
            await NavigationToView(new SynchroTestingUnitViewModel());
        }

        public async Task ListenPraciteClick(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ClearSubSelected();
            IsSelectedListenPracite = true;
            DeleteView(Items.SingleOrDefault(p => p is ListenPraciteUnitViewModel));
            await NavigationToView(new ListenPraciteUnitViewModel());
        }

        public async Task ReciteWordClick(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ClearSubSelected();
            IsSelectedReciteWord = true;
            // This is the default sub-page that SynchroPracticeClick opens, passing null for the
            // event args.
            DeleteView(Items.SingleOrDefault(p => p is ReciteWordsLevelViewModel));
            await NavigationToView(new ReciteWordsLevelViewModel());
        }

        public async Task SwitchCourse()
        {
            await EventAggregator.PublishOnUIThreadAsync(new MainMessageTran { MessageType = MainMessageType.SynchroTestingBookSelected });
        }

        /// <summary>
        /// With a CourseId of 0 or less, nothing is opened and only the book-selection message is
        /// published, after Items has already been cleared. Otherwise audio is closed first, the
        /// sub-page row is shown, and the course image and name are copied from AppConfigDataInfo.
        /// The course database is then opened and the recite-word page is opened last.
        /// </summary>
        public async Task SynchroPracticeClick()
        {
            Items.Clear();
            ClearSideMenuSelected();
            if (AppConfigDataInfo.CourseId > 0)
            {
                await EventAggregator.PublishOnUIThreadAsync(new MainMessageTran { MessageType = MainMessageType.CloseAudio });

                IsSelectedSynchroPractice = true;
                IsShowSynchroPracticeSub = true;

                await Task.Delay(300);
                CourseImage = AppConfigDataInfo.CourseImage;
                CourseName = AppConfigDataInfo.CourseName;

                // LoadCourseDB logs and swallows failures, so the recite-word page still opens
                // when the database could not be set up.
                await LoadCourseDB();

                await ReciteWordClick(null);
            }
            else
            {
                await EventAggregator.PublishOnUIThreadAsync(new MainMessageTran { MessageType = MainMessageType.SynchroTestingBookSelected });
            }
        }

        public async Task BoutiqueCourseClick()
        {
            Items.Clear();
            ClearSideMenuSelected();
            IsSelectedBoutiqueCourse = true;
            await NavigationToView(new BoutiqueCourseViewModel());
        }

        public async Task MoreResourceClick()
        {
            Items.Clear();
            ClearSideMenuSelected();
            IsSelectedMoreResource = true;
            await NavigationToView(new MagnanimityViewModel());
        }

        public async Task PictureBookClick()
        {
            Items.Clear();
            ClearSideMenuSelected();
            IsSelectedPictureBook = true;
            await NavigationToView(new EnglishPictureBookViewModel());
        }

        public async Task ClickReadClick()
        {
            Items.Clear();
            ClearSideMenuSelected();
            IsSelectedClickRead = true;
            await NavigationToView(new TextBookManagerViewModel { IsBookManager = true });
        }

        protected override Task OnInitialize()
        {
            return ClickReadClick();
        }

        /// <summary>
        /// Only messages with IsSelectBook true are handled, and a null message counts as false.
        /// The recite-word child is unsubscribed and removed before SynchroPracticeClick clears
        /// Items and opens a new recite-word page for the course now in AppConfigDataInfo.
        /// </summary>
        public async Task HandleAsync(SynchroPraciteMessageTran message, CancellationToken cancellationToken)
        {
            if (message?.IsSelectBook ?? false)
            {
                var removeVm = Items?.SingleOrDefault(p => p is ReciteWordsLevelViewModel);
                if (removeVm != null)
                {
                    EventAggregator.Unsubscribe(removeVm);
                    Items.Remove(removeVm);
                }

                await SynchroPracticeClick();
            }
        }

        /// <summary>
        /// Does nothing for null or for a screen that is not a ViewModelBase. Otherwise the child
        /// is unsubscribed from the aggregator before it is removed, so a discarded page stops
        /// receiving messages.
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
        /// Creates the per-course database in the Book folder beside the executable. Its name is
        /// made by passing CourseId's decimal string through Common.MD5EncryptString, so course 12
        /// uses the name made from "12". Table mappings for all ICourseTableMapping instances that
        /// IoC returns are then initialized. Any exception is logged with this view model's text
        /// and is not rethrown.
        /// </summary>
        private async Task LoadCourseDB()
        {
            try
            {
                CourseDBContext.Instance.CreateDataBase(Common.MD5EncryptString(AppConfigDataInfo.CourseId.ToString()), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Book"));
                await CourseDBContext.Instance.InitTableMapping<ICourseTableMapping>(IoC.GetAll<ICourseTableMapping>());
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"{this}___{ex.Message}");
            }
        }

        /// <summary>
        /// Resets only the sub-page flags and leaves the side-menu selection and the sub-page row
        /// as they are.
        /// </summary>
        private void ClearSubSelected()
        {
            IsSelectedReciteWord = false;
            IsSelectedSynchroTesting = false;
            IsSelectedListenPracite = false;
            IsSelectedSpeakPracite = false;
        }

        /// <summary>
        /// Resets all side-menu flags and hides the sub-page row but leaves the sub-page flags
        /// untouched; SynchroPracticeClick sets one again through ReciteWordClick.
        /// </summary>
        private void ClearSideMenuSelected()
        {
            IsSelectedClickRead = false;
            IsSelectedPictureBook = false;
            IsSelectedMoreResource = false;
            IsSelectedBoutiqueCourse = false;
            IsSelectedSynchroPractice = false;
            IsShowSynchroPracticeSub = false;
        }
    }
}
