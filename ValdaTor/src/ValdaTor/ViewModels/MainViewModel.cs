/*
 * Drives the main window's startup, menu navigation and download bookkeeping. OnInitialize
 * subscribes to the shared download manager's events, then opens the per-user database, rebuilding
 * it if opening fails. It copies the stored user row into AppConfigDataInfo, fetches the grade and
 * VIP status through UserService, unpacks the prompt audio into Temp and opens the English course.
 * Each menu handler resets the four selection flags, sets its own, removes any existing view model
 * of its type and navigates to a new instance. Download events update the article and program
 * rows, then go to a download or program-detail view model found through its window's name.
 */
using Autofac;
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using RaldaVel.Background;
using Newtonsoft.Json.Linq;
using Serilog;
using ShaneControl;
using ShaneControl.Common;
using ShaneControl.DataBase;
using ShaneControl.Service;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Resources;

namespace ValdaTor.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        #region 页面加载

        /// <summary>
        /// Set to true by OnInitialize and set back to false on each of the three paths where
        /// LoadBaseData finishes: grade still unknown, no stored user row, or normal completion.
        /// </summary>
        private bool isAppStarting;

        public bool IsAppStarting
        {
            get { return isAppStarting; }
            set { Set(ref isAppStarting, value); }
        }

        private bool isPlayAudio;

        /// <summary>
        /// The four flags behave like a radio group: ClearMenuSelected clears all of them, and each
        /// click handler then sets only its own.
        /// </summary>
        private bool isSelectedUser;

        private bool isSelectedChinese;

        private bool isSelectedMaths;

        private bool isSelectedEnglish;

        public bool IsPlayAudio
        {
            get { return isPlayAudio; }
            set { Set(ref isPlayAudio, value); }
        }

        public bool IsSelectedUser
        {
            get { return isSelectedUser; }
            set { Set(ref isSelectedUser, value); }
        }
        public bool IsSelectedChinese
        {
            get { return isSelectedChinese; }
            set { Set(ref isSelectedChinese, value); }
        }
        public bool IsSelectedMaths
        {
            get { return isSelectedMaths; }
            set { Set(ref isSelectedMaths, value); }
        }
        public bool IsSelectedEnglish
        {
            get { return isSelectedEnglish; }
            set { Set(ref isSelectedEnglish, value); }
        }

        /// <summary>
        /// 点击了正在播放的音频
        /// </summary>
        public void EnterCurrentPlayAudio()
        {
            // SingleOrDefault yields null when no window named CourseMediaView is open, and that
            // null falls through to the notice branch below.
            var cAudioWindow = Application.Current.Windows.OfType<Window>().SingleOrDefault(p => p.Name.EndsWith("View") && p.Name == "CourseMediaView");

            // Counts as playing only when that window's ViewModelBase has a CourseMediaViewModel
            // active; the main window is hidden rather than closed, so it stays available to show
            // again.
            if (cAudioWindow?.DataContext is ViewModelBase vm && vm.ActiveItem is CourseMediaViewModel)
            {
                cAudioWindow.Show();
                Application.Current.MainWindow.Hide();
            }
            else
            {
                NotifyInfo("当前没有播放文章哦！~");
            }
        }

        /// <summary>
        /// 进入个人中心
        /// </summary>
        /// <returns></returns>
        public async Task PersonalCenterClick()
        {
            ClearMenuSelected();
            IsSelectedUser = true;
            // Removing any existing PersonalCenterViewModel before navigating means each click
            // builds a fresh instance instead of reactivating the old one; when none exists,
            // DeleteView receives null.
            await DeleteView(Items.SingleOrDefault(p => p is PersonalCenterViewModel));
            await NavigationToView(new PersonalCenterViewModel());
        }

        /// <summary>
        /// 进入数学课程
        /// </summary>
        /// <returns></returns>
        public async Task MathsCourseClick()
        {
            ClearMenuSelected();
            IsSelectedMaths = true;
            await DeleteView(Items.SingleOrDefault(p => p is SolnoRoMathsCourseViewModel));
            await NavigationToView(new SolnoRoMathsCourseViewModel());
        }

        /// <summary>
        /// 进入语文课程
        /// </summary>
        /// <returns></returns>
        public async Task ChineseCourseClick()
        {
            ClearMenuSelected();
            IsSelectedChinese = true;
            await DeleteView(Items.SingleOrDefault(p => p is SolnoRoChineseCourseViewModel));
            await NavigationToView(new SolnoRoChineseCourseViewModel());
        }

        /// <summary>
        /// 进入英语课程
        /// </summary>
        /// <returns></returns>
        public async Task EnglishCourseClick()
        {
            ClearMenuSelected();
            IsSelectedEnglish = true;
            await DeleteView(Items.SingleOrDefault(p => p is SolnoRoEnglishCourseViewModel));
            await NavigationToView(new SolnoRoEnglishCourseViewModel());
        }

        #endregion 页面加载

        #region 下载相关

        /// <summary>
        /// 下载进度-文章
        /// 下载列表进度，课程列表中下载列表转换进度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadProgressChanged(object sender, UpDownProgressEventArgs e)
        {
            // Senders other than BackgroundFileItem are ignored.
            if (sender is BackgroundFileItem item)
            {
                // Progress goes to the DownloadManagerView window wherever it sits among the open
                // windows, unlike completion below, which looks only at the last view window.
                var dManager = Application.Current.Windows.OfType<Window>().SingleOrDefault(p => p.Name.EndsWith("View") && p.Name == "DownloadManagerView");

                if (dManager?.DataContext is ViewModelBase vm && vm.ActiveItem is DownloadManagerViewModel mItem)
                {
                    mItem.DownloadProgressed(item, e);
                }
            }
        }

        /// <summary>
        /// 下载完成-文章
        /// 下载列表-完成或失败，附带下载课程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ManagerDownloadCompleted(object sender, UpDownProgressEventArgs e)
        {
            if (sender is BackgroundFileItem item)
            {
                // The item's FileId serves as the article id, used both to find the
                // UserAritcleTable row and to fetch chapter data.
                int tId = Convert.ToInt32(item.FileId);
                var dItem = await RaldaVel.UserDBContext.Instance.GetEntityByWhere<UserAritcleTable>(p => p.ArticleId == tId);

                if (dItem != null)
                {
                    // A ProgressPercentage of -1 marks a failed download: the row is saved as
                    // Failed and the method returns before notifying any window.
                    if (e.ProgressPercentage == -1)
                    {
                        dItem.DownloadStatus = (int)DownloadStatus.Failed;
                        await RaldaVel.UserDBContext.Instance.UpdateEntity(dItem);
                        return;
                    }
                    else
                    {
                        // Chapter content is fetched only when the row has none yet; if
                        // GetChapterDataInfo returns null, the content stays null but the status
                        // below is still set to Downloaded.
                        if (string.IsNullOrEmpty(dItem.AritcleContent))
                        {
                            var cData = await GetChapterDataInfo(dItem.ArticleLevel, tId, dItem.ProgramId);

                            dItem.AritcleContent = cData == null ? null : ConvertToEncryString(cData, true, true);
                        }

                        dItem.DownloadStatus = (int)DownloadStatus.Downloaded;

                        await RaldaVel.UserDBContext.Instance.UpdateEntity(dItem);

                        var pItem = await RaldaVel.UserDBContext.Instance.GetEntityByWhere<UserProgramTable>(p => p.ProgramId == dItem.ProgramId);

                        if (pItem != null)
                        {
                            // Each successful completion event adds one to the program's article
                            // count.
                            pItem.ArticleNum += 1;

                            await RaldaVel.UserDBContext.Instance.UpdateEntity(pItem);
                        }
                    }
                }

                // Only the last open window whose name ends in "View" is checked, so a completion
                // arriving while another view is on top reaches neither handler. This step also
                // runs when no article row was found.
                var cWindow = Application.Current.Windows.OfType<Window>().LastOrDefault(p => p.Name.EndsWith("View"));

                if (cWindow?.Name == "DownloadManagerView")
                {
                    if (cWindow?.DataContext is ViewModelBase vm && vm.ActiveItem is DownloadManagerViewModel mItem)
                    {
                        mItem.DownloadCompleted(item, e);
                    }
                }
                if (cWindow?.Name == "ProgramDetailView")
                {
                    if (cWindow?.DataContext is ViewModelBase vm && vm.ActiveItem is ProgramDetailViewModel pItem)
                    {
                        pItem.DownloadCompleted(item, e);
                    }
                }
            }
        }

        #endregion 下载相关

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Handlers are detached only when the view model closes, so a plain deactivation keeps
            // download updates flowing into the database.
            if (close)
            {
                RaldaVel.Background.DownloadFileManager.Manager.DownloadProgressChanged -= DownloadProgressChanged;
                RaldaVel.Background.DownloadFileManager.Manager.DownloadCompleted -= ManagerDownloadCompleted;
            }
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        protected override async Task OnInitialize()
        {
            IsAppStarting = true;

            // LoadBaseData is awaited here, so IsAppStarting stays true for the whole startup
            // sequence.
            await LoadBaseData();
        }

        /// <summary>
        /// 重置菜单为未选中
        /// </summary>
        private void ClearMenuSelected()
        {
            IsSelectedUser = false;
            IsSelectedEnglish = false;
            IsSelectedMaths = false;
            IsSelectedChinese = false;
        }

        #region 数据加载

        /// <summary>
        /// 释放本地提示音频文件
        /// </summary>
        private async Task LoadLocalData()
        {
            // LoadBaseData creates this Temp directory before it calls this method.
            string tDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");

            ///申请语音本地文件持有

            if (!File.Exists(Path.Combine(tDir, "ew.mp3")))
            {
                // Each of the four prompt files is written only when missing, so existing files
                // are never overwritten; a resource that cannot be found is skipped silently.
                StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/Audio/examWrong.mp3", UriKind.RelativeOrAbsolute));

                if (sri != null)
                {
                    await CommonHelper.SaveStreamToFile(sri.Stream, Path.Combine(tDir, "ew.mp3"));
                }
            }

            if (!File.Exists(Path.Combine(tDir, "ta.mp3")))
            {
                StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/Audio/tryagain.mp3", UriKind.RelativeOrAbsolute));

                if (sri != null)
                {
                    await CommonHelper.SaveStreamToFile(sri.Stream, Path.Combine(tDir, "ta.mp3"));
                }
            }

            if (!File.Exists(Path.Combine(tDir, "er.mp3")))
            {
                StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/Audio/examRight.mp3", UriKind.RelativeOrAbsolute));

                if (sri != null)
                {
                    await CommonHelper.SaveStreamToFile(sri.Stream, Path.Combine(tDir, "er.mp3"));
                }
            }

            if (!File.Exists(Path.Combine(tDir, "el.mp3")))
            {
                StreamResourceInfo sri = Application.GetResourceStream(new Uri("pack://application:,,,/Audio/excellent.mp3", UriKind.RelativeOrAbsolute));

                if (sri != null)
                {
                    await CommonHelper.SaveStreamToFile(sri.Stream, Path.Combine(tDir, "el.mp3"));
                }
            }
        }

        /// <summary>
        /// 页面基础数据加载
        /// </summary>
        /// <returns></returns>
        private async Task LoadBaseData()
        {
            // Subscribed on every initialization; OnDeactivateAsync removes both handlers when the
            // view model closes.
            RaldaVel.Background.DownloadFileManager.Manager.DownloadProgressChanged += DownloadProgressChanged;
            RaldaVel.Background.DownloadFileManager.Manager.DownloadCompleted += ManagerDownloadCompleted;

            ///判断用户目录是否存在
            string userDir = Path.Combine(AppConfigDataInfo.BaseDirectory, string.Format("{0}", AppConfigDataInfo.UserId));

            if (!Directory.Exists(userDir))
            {
                Directory.CreateDirectory(userDir);
            }


            //baby用户信息
            string uFile = "";

            // The database file sits in a folder named after the user id, e.g. user 42 gives
            // BaseDirectory/42/BabyUserData.
            uFile = Path.Combine(userDir, "BabyUserData");

            ////初始化数据库
            try
            {
                //读取数据库
                RaldaVel.UserDBContext.Instance.CreateDataBase(uFile, "");

                // IoC supplies every registered IUserTableMapping, so all user tables are mapped
                // in one call.
                await RaldaVel.UserDBContext.Instance.InitTableMapping(Caliburn.Micro.IoC.GetAll<IUserTableMapping>());
            }
            catch (Exception)
            {
                //删除数据库重新创建
                await RaldaVel.UserDBContext.Instance.DropDataBase();
                // On any failure to open or map, the database is dropped and its file deleted
                // before recreating. The retry is not inside a try, so a second failure propagates
                // out of OnInitialize.
                if (File.Exists(uFile))
                {
                    File.Delete(uFile);
                }

                RaldaVel.UserDBContext.Instance.CreateDataBase(uFile, "");

                await RaldaVel.UserDBContext.Instance.InitTableMapping(Caliburn.Micro.IoC.GetAll<IUserTableMapping>());
            }

            //设置用户信息
            var uModel = await RaldaVel.UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);

            // Without a stored row for the current user id, startup goes to PrepareViewModel and
            // skips all the setup below.
            if (uModel != null)
            {
                AppConfigDataInfo.UserName = uModel.UserName;
                AppConfigDataInfo.UserHeadImage = uModel.UserHeadImage;

                // The token and key are kept encrypted in the row and decrypted here, so
                // UserService can attach them to later requests.
                AppConfigDataInfo.DataToken = QuaroDor.Common.DecryptString(0, uModel.UserToken);
                AppConfigDataInfo.DataDecryptKey = QuaroDor.Common.DecryptString(0, uModel.UserKey);

                UserService.ServiceInstance.SetRequestCorrelationParamter(AppConfigDataInfo.UserId, AppConfigDataInfo.DataDecryptKey, AppConfigDataInfo.DataToken);

                await Task.Delay(100);

                // A grade id of 0 or below counts as unknown and triggers a server lookup.
                if (uModel.UserGradeId <= 0)
                {
                    LoadingOperate("加载中");

                    var tItem = await DataHandle(() => UserService.ServiceInstance.GetLevelDataInfo(1), true);

                    // The loading text is cleared whether or not the request succeeded; if no data
                    // came back, the stored grade is kept and startup continues.
                    LoadingOperate("");

                    if (tItem?.Data != null)
                    {
                        // A call answered with 50004 renewed the key and token in the stored row, so the
                        // row is read again before it is written.
                        uModel = await RaldaVel.UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);

                        // A missing level becomes -1, which opens GradeViewModel and returns
                        // without saving. A level id of 0 is saved as 0, so the next startup,
                        // seeing 0 or below, asks the server again.
                        uModel.UserGradeId = tItem.Data.UserLevelInfo?.LevelId ?? -1;

                        if (uModel.UserGradeId < 0)
                        {
                            await NavigationToWindow(new GradeViewModel());

                            IsAppStarting = false;
                            return;
                        }

                        await RaldaVel.UserDBContext.Instance.UpdateEntity(uModel);
                    }
                }

                // Copying the row into AppConfigDataInfo makes the grade and selected books
                // visible to the course view models opened afterwards.
                AppConfigDataInfo.UserGradeId = uModel.UserGradeId;
                AppConfigDataInfo.CourseId = uModel.PracticeBookId;
                AppConfigDataInfo.CourseName = uModel.PracticeBookName;
                AppConfigDataInfo.CourseImage = uModel.PracticeBookImage;
                AppConfigDataInfo.MathsCourseId = uModel.MathsBookId;
                AppConfigDataInfo.MathsCourseName = uModel.MathsBookName;
                AppConfigDataInfo.MathsCourseImage = uModel.MathsBookImage;
                AppConfigDataInfo.MathsPressName = uModel.MathsPressName;
                AppConfigDataInfo.ChinesePressName = uModel.ChinesePressName;
                AppConfigDataInfo.ChineseCourseId = uModel.ChineseBookId;
                AppConfigDataInfo.ChineseCourseName = uModel.ChineseBookName;
                AppConfigDataInfo.ChineseCourseImage = uModel.ChineseBookImage;

                ///初始化播放器插件
                await MediaPlayerManager.ManagerInstance.InitlizePlayer();

                ///获取是否是VIP
                var vItem = await DataHandle(() => UserService.ServiceInstance.CheckIsVIP(), true);

                // When the VIP request fails or returns no data, the flag already stored in the
                // row is used.
                if (vItem?.Data != null)
                {
                    uModel = await RaldaVel.UserDBContext.Instance.GetEntityByWhere<UserInfoTable>(p => p.UserId == AppConfigDataInfo.UserId);

                    // Only is_vip equal to 1 counts as VIP; a missing value or any other number
                    // gives false. A missing end_time is stored as 0. The row is read again first,
                    // as in the grade step.
                    uModel.UserIsVIP = (vItem?.Data?["is_vip"]?.ToObject<int?>() == 1);

                    uModel.VIPTime = vItem?.Data?["end_time"]?.ToObject<long>() ?? 0;

                    await RaldaVel.UserDBContext.Instance.UpdateEntity(uModel);
                }

                AppConfigDataInfo.UserIsVIP = uModel.UserIsVIP;

                string tDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");

                if (!Directory.Exists(tDir))
                {
                    Directory.CreateDirectory(tDir);
                }

                // The review engine is created after Temp exists and before the prompt audio is
                // unpacked into it.
                AppConfigDataInfo.ReviewEngine = QuaroDor.Common.CreateEngine();

                //写入本地语音文件
                await LoadLocalData();

                IsAppStarting = false;

                // After startup finishes, the English course is the view the main window opens to.
                await EnglishCourseClick();
            }
            else
            {
                // The startup flag is cleared only after the prepare window has been navigated to.
                await NavigationToWindow(new PrepareViewModel());

                IsAppStarting = false;
            }
        }

        #endregion 数据加载
    }
}
