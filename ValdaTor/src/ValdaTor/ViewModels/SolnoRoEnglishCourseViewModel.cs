/*
 * Hosts the English course section. A side menu offers click reading, picture books, more
 * resources, boutique courses and synchronized practice, and synchronized practice shows a
 * sub-menu of word recitation, listening, speaking, reading and synchronized tests. Side-menu and
 * sub-menu selections are tracked by two separate flag groups, each cleared by its own helper
 * before a choice sets its flag and replaces any existing child view of that type with a new one.
 * Synchronized practice needs a configured course id; it then opens that course's local database
 * and defaults to word recitation. A book-selection message for the English subject reruns
 * synchronized practice.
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
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ValdaTor.ViewModels
{
    public class SolnoRoEnglishCourseViewModel : ViewModelBase, IHandle<BookMessageTran>
    {
        /// <summary>
        /// Subscribes at construction so HandleAsync receives BookMessageTran messages on the
        /// publishing thread.
        /// </summary>
        public SolnoRoEnglishCourseViewModel()
        {
            EventAggregator.SubscribeOnPublishedThread(this);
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

        private bool isSelectedReadTesting;
        public bool IsSelectedReadTesting
        {
            get
            {
                return isSelectedReadTesting;
            }

            set
            {
                Set(ref isSelectedReadTesting, value);
            }
        }

        private bool isSelectedSpeakPracite;
        public bool IsSelectedSpeakPracite
        {
            get
            {
                return isSelectedSpeakPracite;
            }

            set
            {
                Set(ref isSelectedSpeakPracite, value);
            }
        }

        private bool isSelectedSynchroTesting;
        public bool IsSelectedSynchroTesting
        {
            get
            {
                return isSelectedSynchroTesting;
            }

            set
            {
                Set(ref isSelectedSynchroTesting, value);
            }
        }

        private bool isSelectedListenPracite;
        public bool IsSelectedListenPracite
        {
            get
            {
                return isSelectedListenPracite;
            }

            set
            {
                Set(ref isSelectedListenPracite, value);
            }
        }

        private bool isSelectedReciteWord;
        public bool IsSelectedReciteWord
        {
            get
            {
                return isSelectedReciteWord;
            }

            set
            {
                Set(ref isSelectedReciteWord, value);
            }
        }

        private bool isSelectedBoutiqueCourse;
        public bool IsSelectedBoutiqueCourse
        {
            get
            {
                return isSelectedBoutiqueCourse;
            }

            set
            {
                Set(ref isSelectedBoutiqueCourse, value);
            }
        }

        private bool isSelectedMoreResource;
        public bool IsSelectedMoreResource
        {
            get
            {
                return isSelectedMoreResource;
            }

            set
            {
                Set(ref isSelectedMoreResource, value);
            }
        }

        private bool isSelectedPictureBook;
        public bool IsSelectedPictureBook
        {
            get
            {
                return isSelectedPictureBook;
            }

            set
            {
                Set(ref isSelectedPictureBook, value);
            }
        }

        private bool isSelectedClickRead;
        public bool IsSelectedClickRead
        {
            get
            {
                return isSelectedClickRead;
            }

            set
            {
                Set(ref isSelectedClickRead, value);
            }
        }

        private bool isShowSynchroPracticeSub;
        public bool IsShowSynchroPracticeSub
        {
            get
            {
                return isShowSynchroPracticeSub;
            }

            set
            {
                Set(ref isShowSynchroPracticeSub, value);
            }
        }

        private bool isSelectedSynchroPractice;
        public bool IsSelectedSynchroPractice
        {
            get
            {
                return isSelectedSynchroPractice;
            }

            set
            {
                Set(ref isSelectedSynchroPractice, value);
            }
        }

        /// <summary>
        /// Marking the event handled stops the routed mouse event from bubbling to enclosing
        /// elements; a null argument, as passed from code, skips this. Only the sub-menu flags are
        /// cleared, so the synchronized practice side-menu selection stays on.
        /// </summary>
        public async Task ReadTestingClick(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ClearSubSelected();
            IsSelectedReadTesting = true;
            // Looks for an existing reading test view to remove before adding a new one;
            // SingleOrDefault gives null when none is present.
            await DeleteView(Items.SingleOrDefault(p => p is ReadTestingUnitViewModel));
            await NavigationToView(new ReadTestingUnitViewModel(), true);
        }

        public async Task SpeakPraciteClick(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ClearSubSelected();
            IsSelectedSpeakPracite = true;
            await DeleteView(Items.SingleOrDefault(p => p is SpeakingTestUnitViewModel));
            await NavigationToView(new SpeakingTestUnitViewModel(), true);
        }

        public async Task SynchroTestingClick(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ClearSubSelected();
            IsSelectedSynchroTesting = true;
            await DeleteView(Items.SingleOrDefault(p => p is SynchroTestingUnitViewModel));
            await NavigationToView(new SynchroTestingUnitViewModel(), true);
        }

        public async Task ListenPraciteClick(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ClearSubSelected();
            IsSelectedListenPracite = true;
            await DeleteView(Items.SingleOrDefault(p => p is ListenPraciteUnitViewModel));
            await NavigationToView(new ListenPraciteUnitViewModel(), true);
        }

        /// <summary>
        /// Also the default sub-page: SynchroPracticeClick calls this with null after loading the
        /// course database.
        /// </summary>
        public async Task ReciteWordClick(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            ClearSubSelected();
            IsSelectedReciteWord = true;
            await DeleteView(Items.SingleOrDefault(p => p is ReciteWordsLevelViewModel));
            await NavigationToView(new ReciteWordsLevelViewModel(), true);
        }

        public async Task SwitchCourse()
        {
            // Opens the textbook manager in its own window, maximized when the current window is
            // wider than 920, e.g. 1280 wide maximizes, 900 does not.
            await NavigationToWindow(new OtherContentViewModel() { ShowViewModel = new TextBookManagerViewModel { IsNewWindow = true }, IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920 });
        }

        /// <summary>
        /// Side-menu flags are cleared in both branches, so when the course id is 0 or less nothing
        /// stays selected while the textbook manager window opens.
        /// </summary>
        public async Task SynchroPracticeClick()
        {
            ClearSideMenuSelected();
            if (AppConfigDataInfo.CourseId > 0)
            {
                // Stops any playing media before switching to practice content.
                await CloseMediaView();
                IsSelectedSynchroPractice = true;
                IsShowSynchroPracticeSub = true;
                // Waits 300 ms after setting the sub-menu flags, before filling in course details
                // and loading data.
                await Task.Delay(300);
                CourseImage = AppConfigDataInfo.CourseImage;
                CourseName = AppConfigDataInfo.CourseName;
                // Runs before ReciteWordClick so the course database is set up when word
                // recitation opens; failures are logged inside, so recitation still opens.
                await LoadCourseDB();
                await ReciteWordClick(null);
            }
            else
            {
                await SwitchCourse();
            }
        }

        /// <summary>
        /// Side-menu pattern: clear every side-menu flag and IsShowSynchroPracticeSub, set this
        /// flag, then replace any existing boutique course view with a new one.
        /// </summary>
        public async Task BoutiqueCourseClick()
        {
            ClearSideMenuSelected();
            IsSelectedBoutiqueCourse = true;
            await DeleteView(Items.SingleOrDefault(p => p is BoutiqueCourseViewModel));
            await NavigationToView(new BoutiqueCourseViewModel(), true);
        }

        public async Task MoreResourceClick()
        {
            ClearSideMenuSelected();
            IsSelectedMoreResource = true;
            await DeleteView(Items.SingleOrDefault(p => p is MagnanimityViewModel));
            await NavigationToView(new MagnanimityViewModel(), true);
        }

        public async Task PictureBookClick()
        {
            ClearSideMenuSelected();
            IsSelectedPictureBook = true;
            await DeleteView(Items.SingleOrDefault(p => p is EnglishPictureBookViewModel));
            await NavigationToView(new EnglishPictureBookViewModel(), true);
        }

        /// <summary>
        /// Shows the textbook manager inside this section with IsBookManager set, unlike
        /// SwitchCourse, which opens it in its own window.
        /// </summary>
        public async Task ClickReadClick()
        {
            ClearSideMenuSelected();
            IsSelectedClickRead = true;
            await DeleteView(Items.SingleOrDefault(p => p is TextBookManagerViewModel));
            await NavigationToView(new TextBookManagerViewModel { IsBookManager = true }, true);
        }

        /// <summary>
        /// Click reading is the section's initial view.
        /// </summary>
        protected override Task OnInitialize()
        {
            return ClickReadClick();
        }

        public async Task HandleAsync(BookMessageTran message, CancellationToken cancellationToken)
        {
            // Null messages, messages for other subjects, and messages whose IsSelectBook is false
            // or null are ignored.
            if (message?.BookSubjectType == SolnoRoBaseBookType.EnglishType)
            {
                if (message?.IsSelectBook ?? false)
                {
                    await SynchroPracticeClick();
                }
            }
        }

        private async Task DeleteAllView()
        {
            foreach (var item in Items)
            {
                await DeleteView(item, true);
            }
        }

        /// <summary>
        /// Passes CreateDataBase the MD5 string of the course id's decimal text and a Book folder
        /// under the application base directory, then initializes table mappings from every
        /// ICourseTableMapping the IoC container returns.
        /// </summary>
        private async Task LoadCourseDB()
        {
            try
            {
                CourseDBContext.Instance.CreateDataBase(AppConfigDataInfo.CourseId.ToString().MD5EncryptString(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Book"));
                await CourseDBContext.Instance.InitTableMapping(IoC.GetAll<ICourseTableMapping>());
            }
            catch (Exception ex)
            {
                // The failure is logged with this view model and the exception message and is not
                // rethrown, so callers carry on.
                Logger.Error(ex, $"{this}___{ex.Message}");
            }
        }

        /// <summary>
        /// Clears only the sub-menu flags; side-menu flags and child views stay as they are.
        /// </summary>
        private void ClearSubSelected()
        {
            IsSelectedReciteWord = false;
            IsSelectedSynchroTesting = false;
            IsSelectedListenPracite = false;
            IsSelectedSpeakPracite = false;
            IsSelectedReadTesting = false;
        }

        /// <summary>
        /// Clears the side-menu flags and IsShowSynchroPracticeSub but leaves the sub-menu flags
        /// and child views; SynchroPracticeClick resets the sub-menu flags through ReciteWordClick.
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
